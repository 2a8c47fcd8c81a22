using System;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// A Facebook friend kept in the local friends caches (FBFriendsData, FBInvitableFriendsData).
    /// FPriority is the local ordering value, kept across refreshes of the list.
    /// </summary>
    [Serializable]
    public class Friend
    {
        public string FId;
        public string FName;
        public string FPicURL;
        public int FPriority;
    }
}
