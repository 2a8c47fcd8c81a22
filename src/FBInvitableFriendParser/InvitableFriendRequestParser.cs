using FBFriendRequestParser;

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
        public FriendList<InvitableFriendEntry> invitable_friends = new FriendList<InvitableFriendEntry>();
    }

    public class InvitableFriendEntry : FriendEntry
    {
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
