using Firebase.Analytics;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The game's analytics events. Each one is handed to Firebase Analytics; the name of the
    /// method names the event, and the item, screen or language it is about goes with it as a
    /// parameter.
    /// </summary>
    public static class Analytics
    {
        private const string InGameItemClickEvent = "InGameItemClick";
        private const string DashboardScreenItemClickEvent = "DashboardScreenItemClick";
        private const string RespawnScreenItemClickEvent = "RespawnScreenItemClick";
        private const string FeedItemClickEvent = "FeedItemClick";
        private const string LanguageSelectionEvent = "LanguageSelection";
        private const string LanguageCodeParameter = "language_code";

        /// <summary>
        /// An event with no values, e.g. "FreeCrate" or "Dbonus_LU".
        /// </summary>
        public static void LogEvent(string eventName)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }

        /// <summary>
        /// An event with one number, e.g. ("LevelUpgrade", "levelNo", 5).
        /// </summary>
        public static void LogEventWithParam(string eventName, string parameterName, int parameterValue)
        {
            FirebaseAnalytics.LogEvent(eventName, new Parameter(parameterName, parameterValue));
        }

        /// <summary>
        /// A screen the player opened, e.g. "MainMenu" or "Scoreboard".
        /// </summary>
        public static void LogScreenView(string screenName)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventScreenView,
                new Parameter(FirebaseAnalytics.ParameterScreenName, screenName));
        }

        /// <summary>
        /// A button pressed during a match, e.g. "MedKit" or a weapon name.
        /// </summary>
        public static void LogInGameItemClick(string itemName)
        {
            LogItemClick(InGameItemClickEvent, itemName);
        }

        /// <summary>
        /// A button pressed on the main menu dashboard, e.g. "CrateButton".
        /// </summary>
        public static void LogDashboardScreenItemClick(string itemName)
        {
            LogItemClick(DashboardScreenItemClickEvent, itemName);
        }

        /// <summary>
        /// A purchase button pressed on the respawn screen, e.g. "GrenadeBuy".
        /// </summary>
        public static void LogRespawnScreenItemClick(string itemName)
        {
            LogItemClick(RespawnScreenItemClickEvent, itemName);
        }

        /// <summary>
        /// An entry pressed in the news feed, e.g. "FacebookPage".
        /// </summary>
        public static void LogFeedItemClick(string itemName)
        {
            LogItemClick(FeedItemClickEvent, itemName);
        }

        /// <summary>
        /// Registered on LocalizationManager.onLocalizeEventWithCode, so every language change is
        /// logged with the code of the language set.
        /// </summary>
        public static void LogLanguageSelection(string languageCode)
        {
            FirebaseAnalytics.LogEvent(LanguageSelectionEvent, new Parameter(LanguageCodeParameter, languageCode));
        }

        private static void LogItemClick(string eventName, string itemName)
        {
            FirebaseAnalytics.LogEvent(eventName, new Parameter(FirebaseAnalytics.ParameterItemName, itemName));
        }
    }
}
