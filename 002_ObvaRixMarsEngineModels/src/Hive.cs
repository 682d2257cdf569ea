using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// A match as the meta server hands it out: its actors, ground items per wave and zone stages.
    /// Times are whole seconds after the start, except DelayTime, the milliseconds from creation
    /// to the start.
    /// </summary>
    public class Hive : IJsonSerializable
    {
        [UsedImplicitly]
        private Hive()
        {
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("instance")]
        [CanBeNull]
        public HiveInstance Instance { get; private set; }

        [JsonProperty("coop")]
        public bool Coop { get; private set; }

        [JsonProperty("delay_time")]
        public long DelayTime { get; private set; }

        [JsonProperty("actors")]
        public List<HiveActor> Actors { get; private set; }

        [JsonProperty("stages")]
        public List<Stage> Stages { get; private set; }

        [JsonProperty("spawn_waves")]
        public List<Wave> SpawnWaves { get; private set; }

        /// <summary>
        /// Ground items by wave id; the first entry is the items the world starts with.
        /// </summary>
        [JsonProperty("items")]
        public Dictionary<string, List<HiveItem>> Items { get; private set; }
    }

    public static class HiveExtensions
    {
        public static bool IsCoop(this Hive hive)
        {
            return hive.Coop;
        }

        /// <summary>
        /// The other actor of the same team; null outside coop.
        /// </summary>
        [CanBeNull]
        public static HiveActor FindAlly(this Hive hive, byte identity)
        {
            var self = hive.Actors.Find(a => a.Identity == identity);
            return !hive.IsCoop() || self == null
                ? null
                : hive.Actors.Find(a => a.Identity != identity && a.Team == self.Team);
        }

        /// <summary>
        /// Whether identity is on the same team as other in a coop match; an actor is not its own
        /// ally.
        /// </summary>
        public static bool IsAlly(this Hive hive, byte other, byte identity)
        {
            var ally = hive.FindAlly(other);
            return ally != null && ally.Identity == identity;
        }
    }
}
