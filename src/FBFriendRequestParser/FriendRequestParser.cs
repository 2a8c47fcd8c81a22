using System.Collections.Generic;

namespace FBFriendRequestParser
{
    /// <summary>
    /// The Graph answer to "me?fields=friends.fields(id,name)", read with Json.NET:
    /// {"friends":{"data":[{"id":..,"name":..}],"summary":{..}},"id":..}. The parts start empty,
    /// so an answer without friends reads as an empty list.
    /// </summary>
    public class FriendRequestParser
    {
        public string id;
        public FriendList friends = new FriendList();
    }

    public class FriendList
    {
        public List<FriendEntry> data = new List<FriendEntry>();
    }

    public class FriendEntry
    {
        public string id;
        public string name;
    }
}
