using System.Collections.Generic;

namespace FBFriendRequestParser
{
    /// <summary>
    /// The Graph answer to "me?fields=friends.fields(id,name)", read with Json.NET:
    /// {"friends":{"data":[{"id":..,"name":..}],"summary":{..}},"id":..}. The parts start empty,
    /// so an answer without friends reads as an empty list. The invitable friends' answer reads
    /// its list with the same parts.
    /// </summary>
    public class FriendRequestParser
    {
        public string id;
        public FriendList<FriendEntry> friends = new FriendList<FriendEntry>();
    }

    public class FriendList<T>
    {
        public List<T> data = new List<T>();
    }

    public class FriendEntry
    {
        public string id;
        public string name;
    }
}
