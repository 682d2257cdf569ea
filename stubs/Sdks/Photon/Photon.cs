// Stand-in for Photon's common types (ExitGames.Client.Photon): Hashtable and EventData.
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>A dictionary whose indexer gives null for a missing key; foreach yields DictionaryEntry.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        public new IEnumerator GetEnumerator()
        {
            foreach (var pair in (IEnumerable<KeyValuePair<object, object>>) this)
            {
                yield return new DictionaryEntry(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>An event that another client of the room raised (or a join/leave of the room).</summary>
    public class EventData
    {
        public byte Code { get; set; }

        /// <summary>The content that the raising client passed.</summary>
        public object CustomData { get; set; }

        /// <summary>The actor number of the client that raised it.</summary>
        public int Sender { get; set; }
    }
}
