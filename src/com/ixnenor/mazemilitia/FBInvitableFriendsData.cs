using System;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The Facebook friends the player can invite (with their picture addresses), cached in a file
    /// of the data folder.
    /// </summary>
    [Serializable]
    public class FBInvitableFriendsData : FBFriendsCache<FBInvitableFriendsData>
    {
        protected override string FileName
        {
            get { return "fbInvitableFriends.json"; }
        }

        public static bool isFileExists()
        {
            return FileExists();
        }
    }
}
