using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tracking
{
    /// <summary>
    /// Per-player counters keyed by identity then by key. Locked counters take one value and then
    /// ignore further updates.
    /// </summary>
    public class Tracker
    {
        private static Tracker instance;

        public static Tracker Instance
        {
            get { return instance ?? (instance = new Tracker()); }
        }

        private readonly Dictionary<byte, Dictionary<int, int>> keys =
            new Dictionary<byte, Dictionary<int, int>>();

        private readonly Dictionary<byte, Dictionary<int, int>> locked =
            new Dictionary<byte, Dictionary<int, int>>();

        private Tracker()
        {
        }

        /// <summary>
        /// Ignored once that key is locked for the identity. A new identity starts with this value
        /// as its first count.
        /// </summary>
        public void Increment(byte identity, int key, int value = 1)
        {
            if (Locked(identity, key))
            {
                return;
            }

            if (!keys.ContainsKey(identity))
            {
                keys[identity] = new Dictionary<int, int>
                {
                    {key, value}
                };
                return;
            }

            var immuneMap = keys[identity];
            if (immuneMap.ContainsKey(key))
            {
                var stateMap = keys[identity];
                stateMap[key] = stateMap[key] + value;
            }
            else
            {
                keys[identity][key] = value;
            }
        }

        /// <summary>
        /// Replaces the identity's whole locked map, so any earlier locked key of that identity is
        /// forgotten.
        /// </summary>
        public void IncrementAndLock(byte identity, int key, int value = 1)
        {
            if (Locked(identity, key))
            {
                return;
            }

            locked[identity] = new Dictionary<int, int>
            {
                {key, value}
            };
        }

        public bool Locked(byte identity, int key)
        {
            if (locked.ContainsKey(identity))
            {
                var dict = locked[identity];
                if (dict != null && dict.ContainsKey(key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Identities present in keys are read only from keys, so their locked values stay hidden.
        /// Missing values read as 0.
        /// </summary>
        public int Get(byte identity, int key)
        {
            var immuneMap = keys.GetSafe(identity) ?? locked.GetSafe(identity);
            return immuneMap != null && immuneMap.ContainsKey(key) ? immuneMap[key] : 0;
        }

        public void Clear()
        {
            keys.Clear();
            locked.Clear();
        }

        /// <summary>
        /// Throws on Add when an identity is in both maps. The inner dictionaries are shared, not
        /// copied.
        /// </summary>
        public Dictionary<byte, Dictionary<int, int>> Values
        {
            get
            {
                var values = new Dictionary<byte, Dictionary<int, int>>();
                keys.ToList().ForEach(pair => { values.Add(pair.Key, pair.Value);});
                locked.ToList().ForEach(pair => { values.Add(pair.Key, pair.Value);});
                return values;
            }
        }
    }
}
