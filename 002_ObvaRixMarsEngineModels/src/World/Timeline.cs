/*
 * TimelineDefines builds a Timeline from a World at a given time: the world's start offset, the
 * milliseconds until the next stage boundary in Slice, and actor counts. The boundary chosen
 * depends on whether a stage is active and, if one is, whether it is already shrinking.
 */
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World {
    [ProtoContract]
    public class Timeline : ICompactSerializable, IJsonSerializable {
        [UsedImplicitly]
        public Timeline() { }

        [ProtoMember(1)]
        [JsonProperty("starts_after")]
        public long StartsAfter { get; set; }

        [ProtoMember(2)]
        [JsonProperty("slice")]
        public long Slice { get; set; }

        [ProtoMember(3)]
        [JsonProperty("actors")]
        public byte Actors { get; set; }

        [ProtoMember(4)]
        [JsonProperty("actors_alive")]
        public byte ActorsAlive { get; set; }

        [ProtoMember(5)]
        [JsonProperty("actors_killed")]
        public byte ActorsKilled { get; set; }
    }

    public static class TimelineDefines {
        /// <summary>
        /// Stage offsets are multiplied by 1000 and added to the world start, so they are read as
        /// seconds against millisecond clocks.
        /// </summary>
        public static Timeline NewInstance(World world, byte aliveCount, byte killsCount, long currentMillis) {
            var activeStage = world.ActiveStage(currentMillis);
            var worldStartTime = world.StartsAt();
            long timeToNextColorChange;
            if (activeStage == null) {
                // With no active stage, the earliest stage by StartsAfter is the target, and
                // Stages must not be empty or First throws. Example: world start 10000, first
                // stage at 30 seconds and now 25000 give Slice 40000 - 25000 = 15000.
                var sortedStages = world.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
                var firstStage = sortedStages.First();
                var nearestStartTime = worldStartTime + firstStage.StartsAfter * 1000;
                timeToNextColorChange = nearestStartTime - currentMillis;
            } else {
                // A shrinking stage counts down to its end; otherwise the count runs to when it
                // starts shrinking.
                if (activeStage.Shrinks(world, currentMillis)) {
                    var nearestStartTime = worldStartTime + activeStage.EndsAfter * 1000;
                    timeToNextColorChange = nearestStartTime - currentMillis;
                } else {
                    var nearestStartTime = worldStartTime + activeStage.ShrinksAfter * 1000;
                    timeToNextColorChange = nearestStartTime - currentMillis;
                }
            }

            // The byte cast keeps the low 8 bits of the actor count, so counts above 255 wrap
            // around.
            return new Timeline {
                StartsAfter = world.StartsAfter(currentMillis),
                Slice = timeToNextColorChange,
                Actors = (byte)world.Actors.CountSafe(),
                ActorsAlive = aliveCount,
                ActorsKilled = killsCount
            };
        }
    }
}
