using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// A zone stage, in whole seconds after the start: the circle holds from StartsAfter, shrinks
    /// toward the next stage's circle from ShrinksAfter and reaches it at EndsAfter. Outside the
    /// circle actors lose Damage health every DamageDelay seconds.
    /// </summary>
    public class Stage : IJsonSerializable
    {
        [UsedImplicitly]
        private Stage()
        {
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("starts_after")]
        public long StartsAfter { get; private set; }

        [JsonProperty("shrinks_after")]
        public long ShrinksAfter { get; private set; }

        [JsonProperty("ends_after")]
        public long EndsAfter { get; private set; }

        [JsonProperty("damage")]
        public int Damage { get; private set; }

        [JsonProperty("damage_delay")]
        public float DamageDelay { get; private set; }

        [JsonProperty("center")]
        public Position Center { get; private set; }

        [JsonProperty("radius")]
        public float Radius { get; private set; }

        public bool Shrinks(World.World world, long currentMillis)
        {
            var t = world.TimeShift(currentMillis) / 1000L;
            return t >= ShrinksAfter && t <= EndsAfter;
        }

        /// <summary>
        /// Shrink progress from 0 at ShrinksAfter to 1 at EndsAfter; 1 outside the shrink phase.
        /// </summary>
        public float CalculateScale(World.World world, long currentMillis)
        {
            var shift = world.TimeShift(currentMillis);
            var from = ShrinksAfter * 1000L;
            var to = EndsAfter * 1000L;
            if (shift < from || shift > to || to == from)
            {
                return 1f;
            }

            return Math.Min((float) (shift - from) / (to - from), 1f);
        }
    }

    public class ZoneLayout
    {
        public ZoneLayout(Position center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; private set; }

        public float Radius { get; private set; }
    }

    public static class ZoneDefines
    {
        /// <summary>
        /// The stage's own circle, the same at every moment.
        /// </summary>
        public static ZoneLayout Layout(Stage stage, World.World world, long currentMillis)
        {
            return new ZoneLayout(stage.Center, stage.Radius);
        }
    }
}
