/*
 * Counts integer values per actor and key in one shared instance, keeps a second map of locked
 * entries, and keeps a map of damage income between actors. Increment adds to a counter unless
 * that actor and key are locked. IncrementAndLock writes a locked entry that blocks later updates
 * to the same key. Get reads the counter map first and falls back to the locked map only when the
 * actor has no counters at all. Clear empties all three maps.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Analytics
{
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

        /// <summary>
        /// Damage booked per target, then per emitter that dealt it.
        /// </summary>
        private readonly Dictionary<byte, Dictionary<byte, int>> incomes =
            new Dictionary<byte, Dictionary<byte, int>>();

        private Tracker()
        {
        }

        public void Increment(byte identity, int key, int value = 1)
        {
            // A locked key ignores any further increments.
            if (Locked(identity, key))
            {
                return;
            }

            // The first increment for an actor creates its map seeded with the value.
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
                // Accumulates: Increment(3, 1, 500) followed by Increment(3, 1, 200) leaves 700.
                stateMap[key] = stateMap[key] + value;
            }
            else
            {
                keys[identity][key] = value;
            }
        }

        public void IncrementAndLock(byte identity, int key, int value = 1)
        {
            if (Locked(identity, key))
            {
                return;
            }

            // Replaces the actor's whole locked map with this single entry, so an earlier lock on
            // a different key for the same actor is dropped.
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

        public int Get(byte identity, int key)
        {
            // If the actor has any counters, the locked map is not consulted, even when the key
            // exists only there.
            var immuneMap = keys.GetSafe(identity) ?? locked.GetSafe(identity);
            return immuneMap != null && immuneMap.ContainsKey(key) ? immuneMap[key] : 0;
        }

        /// <summary>
        /// Books value as income the emitter earned from the target.
        /// </summary>
        public void IncrementIncome(byte target, byte emitter, int value)
        {
            if (!incomes.ContainsKey(target))
            {
                incomes[target] = new Dictionary<byte, int>();
            }

            // Repeated bookings add up: 40 and then 60 give 100.
            incomes[target][emitter] = incomes[target].GetSafe(emitter) + value;
        }

        /// <summary>
        /// What the emitter earned from the target so far; 0 when nothing was booked.
        /// </summary>
        public int GetIncome(byte target, byte emitter)
        {
            return incomes.GetSafe(target).GetSafe(emitter);
        }

        public void Clear()
        {
            keys.Clear();
            locked.Clear();
            incomes.Clear();
        }

        /// <summary>
        /// Merges both maps into a new outer dictionary that shares the inner maps. Add throws if
        /// an actor appears in both keys and locked.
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
