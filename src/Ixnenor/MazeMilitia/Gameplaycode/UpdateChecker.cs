using System;
using System.Threading.Tasks;
using com.ixnenor.mazemilitia;
using Firebase.RemoteConfig;
using torrelio.ui.mazemilitia;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class UpdateChecker : MonoBehaviour
    {
        public enum PlayerCustomizationCategory { Body, head, pant, gillie }
        public System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object>();
        public static UpdateChecker Instance;
        public bool remoteValueInitiliazed = false;
        public Action remoteValuesFetched;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public string UpdatedVersion
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("version_update");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "1.0";
                }
            }
        }

        public int MaxHealth
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("maxHealth");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 200;
                }
            }
        }

        public int RateusOn
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("rateusOn");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        public int ShieldTimer
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("shieldTimer");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 3;
                }
            }
        }

        public int XpPerKill1
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("xpPerKill1");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 40;
                }
            }
        }

        public int XpPerHeadShot
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("xpPerHeadshot");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 50;
                }
            }
        }

        public int RateAfter
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("rateAfter");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 6;
                }
            }
        }

        public int CognitoSyncTime
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("cognitoSyncTime");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 2880;
                }
            }
        }

        public string FeedPage1Links
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("feedPage1Links");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "#MazeMilitia Highlights|Have a walkthrough towards remarkable features of Maze Militia.|" +
                           "Grasp it!|https://www.game-site.example/highlights/|00";
                }
            }
        }

        public string FeedPage2Links
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("feedPage2Links");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "Play With Friends|Learn LAN and Online Multiplayer Connectivity.|Watch|" +
                           "https://www.youtube.com/watch?v=FrQ1noMhWPo|11";
                }
            }
        }

        public string FeedPage3Links
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("feedPage3Links");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "Tips and Strategies|Know tactical ideas to head towards victory.|Grab It!|" +
                           "https://www.game-site.example/tips-and-strategies/|00";
                }
            }
        }

        public string FeedPage4Links
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("feedPage4Links");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "Upcoming Dynamics|Discover the forthcoming innovative updates.|Know it!|" +
                           "https://www.game-site.example/upcoming-dynamics/|00";
                }
            }
        }

        public bool AdOnExit
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("adOnExit");
                    return (int) configValue.LongValue == 1;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool AdOnRoundSet
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("adOnRoundSet");
                    return (int) configValue.LongValue == 1;
                }
                catch
                {
                    return false;
                }
            }
        }

        public int QuickPlayMaxPlayers
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("quickMaxPlayers1");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 6;
                }
            }
        }

        public int QuickPlayRoundTime
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("quickPlayRoundTime");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 5;
                }
            }
        }

        public int DefaultRoundTime
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("defaultRoundTime");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 5;
                }
            }
        }

        public int RoundTimeOnline
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("roundTimeOnline");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 5;
                }
            }
        }

        public int RoundTimeOffline
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("roundTimeOffline");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 10;
                }
            }
        }

        public int DefaultMap
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("defaultMap");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 6;
                }
            }
        }

        public string QuickPlayMapSequence1
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("quickPlayMapSeq");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "1,2,3,4,5,6,7,8,9,10,11,12";
                }
            }
        }

        public string QuickPlayMapSequence
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("quickPlayMapSeq1");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "1,2,3,4,5,6,7,8,9,10,11,12";
                }
            }
        }

        public int MaxGrenade
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("maxGrenade");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 5;
                }
            }
        }

        public int MaxRemoter
        {
            get
            {
                return 8;
            }
        }

        public int MaxMedKit
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("maxMedKits");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 1;
                }
            }
        }

        public int MedKitHealth
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("medKitHealth");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 70;
                }
            }
        }

        public int InitCash
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("initCash");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        public int InitGold
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("initGold");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 0;
                }
            }
        }

        public int HideRoomBeforeSeconds
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("hideRoomBefore");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 30;
                }
            }
        }

        public int VideoWatchCountForSync
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("cognitoVideoSync");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 5;
                }
            }
        }

        public float HeadShotDamageMultiPlier
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("headShotEffect");
                    return (float) configValue.DoubleValue;
                }
                catch (Exception e)
                {
                    return 1.5f;
                }
            }
        }

        public int SpawnDistance
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("spawnDistance");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 5;
                }
            }
        }

        public bool DistributePlayersAllowed
        {
            get
            {
                return true;
            }
        }

        public bool UpdateRoundStatisticsAllowed
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("updateRoundStats");
                    return configValue.LongValue == 1;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }

        public bool ShowGlobalRank
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("globalRank");
                    return configValue.LongValue == 1;
                }
                catch
                {
                    return false;
                }
            }
        }

        public int MinRoomsToDistributePlayers
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("minRoomsToDistribute");
                    return (int) configValue.LongValue;
                }
                catch (Exception e)
                {
                    return 1;
                }
            }
        }

        public string KillRoundsRatioToDistributePlayers
        {
            get
            {
                try
                {
                    var configValue = FirebaseRemoteConfig.GetValue("killRatioToDistribute1");
                    return configValue.StringValue;
                }
                catch (Exception e)
                {
                    return "1-50,51-1000";
                }
            }
        }

        private void InitializeFirebaseRemoteConfig()
        {
            defaults.Add("version_update", "1.0");
            defaults.Add("cognitoSyncTime", "2880");
            defaults.Add("feedPage1Links",
                "#MazeMilitia Highlights|Have a walkthrough towards remarkable features of Maze Militia." +
                "|Grasp it!|https://www.game-site.example/highlights/|00");
            defaults.Add("feedPage2Links",
                "Play With Friends|Learn LAN and Online Multiplayer Connectivity.|Watch|https://www.youtube.com/" +
                "watch?v=FrQ1noMhWPo|11");
            defaults.Add("feedPage3Links",
                "Tips and Strategies|Know tactical ideas to head towards victory." +
                "|Grab It!|https://www.game-site.example/tips-and-strategies/|00");
            defaults.Add("feedPage4Links",
                "Upcoming Dynamics|Discover the forthcoming innovative updates." +
                "|Know it!|https://www.game-site.example/upcoming-dynamics/|00");
            defaults.Add("roundTimeOnline", "5");
            defaults.Add("roundTimeOffline", "10");
            defaults.Add("defaultRoundTime", "5");
            defaults.Add("quickPlayRoundTime", "5");
            defaults.Add("quickMaxPlayers", "8");
            defaults.Add("quickMaxPlayers1", "6");
            defaults.Add("defaultMap", "6");
            defaults.Add("quickPlayMapSeq", "1,2,3,4,5,6,7,8,9,10,11,12");
            defaults.Add("quickPlayMapSeq1", "1,2,3,4,5,6,7,8,9,10,11,12");
            defaults.Add("maxGrenade", "5");
            defaults.Add("maxRemoter", "3");
            defaults.Add("maxMedKits", "1");
            defaults.Add("medKitHealth", "70");
            defaults.Add("initCash", "100");
            defaults.Add("initGold", "20");
            defaults.Add("adOnExit", "0");
            defaults.Add("adOnRoundSet", "0");
            defaults.Add("hideRoomBefore", "30");
            defaults.Add("cognitoVideoSync", "5");
            defaults.Add("rateusOn", 0);
            defaults.Add("rateAfter", 6);
            defaults.Add("shieldTimer", 3);
            defaults.Add("xpPerKill1", 40);
            defaults.Add("maxHealth", 200);
            defaults.Add("xpPerHeadshot", 50);
            defaults.Add("headShotEffect", 1.5);
            defaults.Add("spawnDistance", 5);
            defaults.Add("minRoomsToDistribute", 1);
            defaults.Add("killRatioToDistribute", "1-3,4-1000");
            defaults.Add("killRatioToDistribute1", "1-50,51-1000");
            defaults.Add("distributePlayer", 0);
            defaults.Add("updateRoundStats", 0);
            defaults.Add("globalRank", 0);
            FirebaseRemoteConfig.SetDefaults(defaults);
            FetchData();
        }

        private void GetFirebaseRemoteValues()
        {
        }

        public void FetchData()
        {
            Task fetchTask =
                FirebaseRemoteConfig.FetchAsync(
                    new TimeSpan(1, 0, 0));
            fetchTask.ContinueWith(FetchComplete);
        }

        private void OnRemoteValuesFetched()
        {
            if (remoteValuesFetched != null)
            {
                remoteValuesFetched();
            }
        }

        void FetchComplete(Task fetchTask)
        {
            if (fetchTask.IsCanceled)
            {
                DebugHelper.Log("Fetch canceled.");
            }
            else if (fetchTask.IsFaulted)
            {
                DebugHelper.Log("Fetch encountered an error.");
            }
            else if (fetchTask.IsCompleted)
            {
                DebugHelper.Log("Fetch completed successfully!");
            }

            var info = FirebaseRemoteConfig.Info;
            switch (info.LastFetchStatus)
            {
                case LastFetchStatus.Success:
                    bool actived = FirebaseRemoteConfig.ActivateFetched();
                    OnRemoteValuesFetched();
                    DebugHelper.Log(string.Format("Remote data loaded and ready (last fetch time {0} and Actived {1}).",
                        info.FetchTime, actived));
                    break;
                case LastFetchStatus.Failure:
                    switch (info.LastFetchFailureReason)
                    {
                        case FetchFailureReason.Error:
                            DebugHelper.Log("Fetch failed for unknown reason");
                            break;
                        case FetchFailureReason.Throttled:
                            DebugHelper.Log("Fetch throttled until " + info.ThrottledEndTime);
                            break;
                    }

                    break;
                case LastFetchStatus.Pending:
                    DebugHelper.Log("Latest Fetch call still pending.");
                    break;
            }

            remoteValueInitiliazed = true;
        }

        public void GetRemoteData()
        {
            InitializeFirebaseRemoteConfig();
        }

        public void CheckForUpdatedVersion()
        {
            Timing.RunCoroutine(CheckingLatestVersion());
        }

        public bool IsLatestVersionAvailable()
        {
            float newVersion =
                (float) Convert.ToDouble(FirebaseRemoteConfig.GetValue("version_update").StringValue, System.Globalization.CultureInfo.InvariantCulture);
            if ((float) Convert.ToDouble(Application.version, System.Globalization.CultureInfo.InvariantCulture) < newVersion)
            {
                StartGameUI.Instance.noInternetPopup.SetTextMessageForUpdateAvilable(
                    I2.Loc.LocalizationManager.GetTranslation("UpdateVersion") + " " + newVersion
                );
                StartGameUI.Instance.noInternetPopup.gameObject.SetActive(true);
                return true;
            }

            return false;
        }

        private System.Collections.Generic.IEnumerator<float> CheckingLatestVersion()
        {
            while (!remoteValueInitiliazed)
            {
                yield return 0f;
                yield return 0f;
            }

            DebugHelper.Log("Remote Version :" + FirebaseRemoteConfig.GetValue("version_update").StringValue);

            float newVersion =
                (float) Convert.ToDouble(FirebaseRemoteConfig.GetValue("version_update").StringValue, System.Globalization.CultureInfo.InvariantCulture);

            DebugHelper.Log("Remote Version converted : " + newVersion + "CurrentVersion ---- " + Application.version);


            if ((float) Convert.ToDouble(Application.version, System.Globalization.CultureInfo.InvariantCulture) < newVersion)
            {
                StartGameUI.Instance.noInternetPopup.SetTextMessageForUpdateAvilable(
                    I2.Loc.LocalizationManager.GetTranslation("EnjoyVersion") + " " + newVersion
                );
                StartGameUI.Instance.noInternetPopup.gameObject.SetActive(true);
            }
            else
            {
                PrefabManager.Instance.LoadPlayerPrefab();

                if (PlayerPrefs.HasKey("isFBLogin") &&
                    PlayerPrefs.GetString("isFBLogin") == "success") {
                    MyFB.Instance.FbInit(true);
                }
                else {
#if !WMP
                    StartGameUI.Instance.EnableMainUI();
                    StartScreenUIManager.Instance.EnableLoadingScreen(false);
#endif
                }
            }
        }
    }
}
