// Stand-in for Photon PUN 1 (ExitGames.Client.Photon.Hashtable: the property table of rooms, players and events).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        /// A missing key reads as null, as Photon's table does.
        public new object this[object key]
        {
            // A null key reads as null here; Photon's table passes it to TryGetValue, which throws
            // on a null key.
            get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)this) yield return new DictionaryEntry(kv.Key, kv.Value);
        }
        public object Clone()
        {
            var h = new Hashtable();
            foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)this) h[kv.Key] = kv.Value;
            return h;
        }
        public override string ToString()
        {
            return "{" + string.Join(", ", ((Dictionary<object, object>)this).Select(kv => "(" + kv.Key.GetType().Name + ")" + kv.Key + "=(" + (kv.Value == null ? "null" : kv.Value.GetType().Name) + ")" + kv.Value)) + "}";
        }
    }
}
