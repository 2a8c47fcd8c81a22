using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Reads and writes the custom properties of the current Photon room. The keys are the ones
    /// NetworkManager gives a new room: "RT" is the round time in seconds, "RP" the number of
    /// rounds played (0 when the room is made).
    /// </summary>
    public static class PhotonPropertiesHelper
    {
        private const string RoundTimeKey = "RT";
        private const string RoundsPlayedKey = "RP";

        /// <summary>
        /// Stores the time left in the round, in seconds, e.g. 90 for 1 min 30 s. Outside a room
        /// nothing is stored.
        /// </summary>
        public static void SetRoundTimeProperty(int seconds)
        {
            SetProperty(RoundTimeKey, seconds);
        }

        /// <summary>
        /// Stores the rounds played in this room. Outside a room nothing is stored.
        /// </summary>
        public static void SetNoOfRoundsPlayedProperty(int rounds)
        {
            SetProperty(RoundsPlayedKey, rounds);
        }

        private static void SetProperty(string key, int value)
        {
            if (!PhotonNetwork.inRoom)
            {
                return;
            }
            Hashtable properties = new Hashtable();
            properties.Add(key, value);
            PhotonNetwork.room.SetCustomProperties(properties);
        }

        /// <summary>
        /// The rounds played in this room; 0 outside a room or when the room has no such
        /// property.
        /// </summary>
        public static int GetNoOfRoundsPlayedProperty()
        {
            if (!PhotonNetwork.inRoom)
            {
                return 0;
            }
            object roundsPlayed = PhotonNetwork.room.CustomProperties[RoundsPlayedKey];
            return roundsPlayed is int ? (int)roundsPlayed : 0;
        }
    }
}
