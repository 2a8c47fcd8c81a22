using System.Collections.Generic;

namespace FBInvitableFriendParser
{
    /// <summary>
    /// The Graph answer to "me?fields=invitable_friends.limit(50000).fields(id,name,picture.fields(url))",
    /// read with Json.NET: {"invitable_friends":{"data":[{"id":..,"name":..,"picture":{"data":{"url":..}}}]},"id":..}.
    /// The parts start empty, so missing ones read as an empty list or an empty address.
    /// </summary>
    public class InvitableFriendRequestParser
    {
        public string id;
        public InvitableFriendList invitable_friends = new InvitableFriendList();
    }

    public class InvitableFriendList
    {
        public List<InvitableFriendEntry> data = new List<InvitableFriendEntry>();
    }

    public class InvitableFriendEntry
    {
        public string id;
        public string name;
        public InvitableFriendPicture picture = new InvitableFriendPicture();
    }

    public class InvitableFriendPicture
    {
        public InvitableFriendPictureData data = new InvitableFriendPictureData();
    }

    public class InvitableFriendPictureData
    {
        public string url = string.Empty;
    }
}
