using System;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The player's Facebook friends, cached in a file of the data folder; NetworkManager reads it
    /// to ask Photon for the friends' status.
    /// </summary>
    [Serializable]
    public class FBFriendsData : FBFriendsCache<FBFriendsData>
    {
        protected override string FileName
        {
            get { return "fbFriends.json"; }
        }

        public static bool IsFileExists()
        {
            return FileExists();
        }
    }
}
