/*
 * Extension methods over World that look up actors, items and boxes, and work out timing from
 * CreatedAt plus the hive's DelayTime. The timing methods pick the current and neighbouring spawn
 * waves or stages. Occlude builds a reduced World holding only what lies in range of an origin.
 * Every timing method goes through StartsAt, so when ShiftReady rewrites CreatedAt, every derived
 * time moves with it. Occlude takes its filters from an OccludeArgs value and passes the actors it
 * kept to OccludeEffects, so effects follow the actor filtering. Nearby lists the identities of
 * actors near a given actor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World.Actors;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World
{
    /// <summary>
    /// Filter inputs for Occlude. Distance limits actors, while ItemsDistance limits items, boxes,
    /// traps and sprays. The Identity actor is kept unconditionally. The AllyIdentity actor passes
    /// the distance test at any range. ActivePlayers, when not null, further restricts the actors
    /// that are kept.
    /// </summary>
    public struct OccludeArgs
    {
        /// <summary>
        /// Chaining to this() zero-initialises the struct, so its auto-properties can be assigned
        /// in the constructor body as older C# versions require.
        /// </summary>
        public OccludeArgs(Position origin,
            float distance,
            float itemsDistance,
            byte identity,
            byte allyIdentity,
            List<byte> activePlayers,
            long currentMillis) : this()
        {
            Origin = origin;
            Distance = distance;
            ItemsDistance = itemsDistance;
            Identity = identity;
            AllyIdentity = allyIdentity;
            ActivePlayers = activePlayers;
            CurrentMillis = currentMillis;
        }

        public Position Origin { get; private set; }

        public float Distance { get; private set; }

        public float ItemsDistance { get; private set; }

        public byte Identity { get; private set; }

        public byte AllyIdentity { get; private set; }

        public List<byte> ActivePlayers { get;private set; }

        public long CurrentMillis { get; private set; }
    }
    
    public static class WorldExtensions
    {
        [CanBeNull]
        public static Actor FindActor([NotNull] this World world, byte identity)
            => world.Actors.IsNullOrEmpty() ? null : world.Actors.FirstOrDefault(a => a.Identity == identity);

        /// <summary>
        /// Through the ?. operator, a null Items list gives null, just as no match does; FindBox
        /// behaves the same way for Boxes.
        /// </summary>
        [CanBeNull]
        public static Item FindItem([NotNull] this World world, string id)
            => world.Items?.FirstOrDefault(i => i.Id == id);

        [CanBeNull]
        public static DropBox FindBox([NotNull] this World world, string dropBoxId)
            => world.Boxes?.FirstOrDefault(b => b.Id == dropBoxId);
        
        /// <summary>
        /// StartsAfter and TimeShift both clamp at zero, so before the start TimeShift is 0, and
        /// after the start StartsAfter is 0.
        /// </summary>
        public static long StartsAt(this World world) => world.CreatedAt + world.Hive.DelayTime;
        
        public static long StartsAfter(this World world, long currentMillis) =>
            Math.Max(world.StartsAt() - currentMillis, 0);

        public static long TimeShift(this World world, long currentMillis) =>
            Math.Max(currentMillis - world.StartsAt(), 0);

        /// <summary>
        /// Reschedules the start to readyDelay after currentMillis. For example, with CreatedAt
        /// 10000, DelayTime 5000, currentMillis 12000 and readyDelay 1000: startsAfter is 3000,
        /// CreatedAt becomes 8000, and StartsAt becomes 13000. Once the world has started,
        /// startsAfter is 0, so the start simply moves later by readyDelay.
        /// </summary>
        public static void ShiftReady(this World world, int readyDelay, long currentMillis)
        {
            var startsAfter = world.StartsAfter(currentMillis);
            var newCreatedAt = world.CreatedAt - startsAfter + readyDelay;
            world.CreatedAt = newCreatedAt;
        }

        [CanBeNull]
        public static Wave ActiveWave(this World world, long currentMillis)
        {
            // Integer division truncates, so a TimeShift of 4999 gives t = 4 and a wave whose
            // StartsAfter is 5 is not yet active.
            var t = world.TimeShift(currentMillis) / 1000L;
            // Takes the last wave, in StartsAfter order, whose StartsAfter is at most t, which is
            // the latest wave that has already begun. Before the first wave this is null. Waves
            // have no end time, so each stays active until the next one starts.
            var filtered = world.Hive.SpawnWaves
                .OrderBy(w => w.StartsAfter)
                .LastOrDefault(w => w.StartsAfter <= t);
            return filtered;
        }

        [CanBeNull]
        public static Stage ActiveStage(this World world, long currentMillis)
        {
            var t = world.TimeShift(currentMillis) / 1000L;
            var ordered = world.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
            // Unlike waves, a stage needs t to fall within StartsAfter..EndsAfter inclusive, so
            // gaps between stages give null. Where stages overlap, the one with the earliest start
            // wins.
            var filtered = ordered.FirstOrDefault(s => s.StartsAfter <= t && s.EndsAfter >= t);
            return filtered;
        }

        [CanBeNull]
        public static Wave NextWave(this World world, long currentMillis)
        {
            // With no active wave, such as before the first wave starts, this returns null rather
            // than the first wave. It also returns null when the active wave is the last one.
            var current = world.ActiveWave(currentMillis);
            if (current != null)
            {
                var waves = world.Hive.SpawnWaves.OrderBy(w => w.StartsAfter).ToList();
                var index = waves.FindIndex(w => w.Id == current.Id);
                if (-1 != index)
                {
                    var nextIndex = index + 1;
                    if (waves.Count - 1 >= nextIndex)
                    {
                        return waves[nextIndex];
                    }
                }
            }

            return null;
        }

        [CanBeNull]
        public static Stage NextStageDef(this World world, long currentMillis, Stage currentOpt = null)
        {
            // currentOpt lets a caller pass a stage it already has, which skips the time lookup.
            // Its Id must match one in Hive.Stages, or the result is null.
            var current = currentOpt ?? world.ActiveStage(currentMillis);
            if (current != null)
            {
                var stages = world.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
                var index = stages.FindIndex(w => w.Id == current.Id);
                if (-1 != index)
                {
                    var nextIndex = index + 1;
                    if (stages.Count - 1 >= nextIndex)
                    {
                        return stages[nextIndex];
                    }
                }
            }

            return null;
        }

        [CanBeNull]
        public static Stage PreviousStageDef(this World world, long currentMillis, Stage currentOpt = null)
        {
            var current = currentOpt ?? world.ActiveStage(currentMillis);
            if (current != null)
            {
                var stages = world.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
                var index = stages.FindIndex(w => w.Id == current.Id);
                if (-1 != index)
                {
                    var previousIndex = index - 1;
                    // The first stage has no previous stage, so an index of 0 gives null.
                    if (previousIndex >= 0 && stages.Count - 1 >= previousIndex)
                    {
                        return stages[previousIndex];
                    }
                }
            }

            return null;
        }

        public static World Occlude(this World world, OccludeArgs args)
        {
            // Null collections become empty lists, and ToList copies the sequences, so the filters
            // below work on new lists rather than the source World's own lists.
            List<Actor> localActors = world.Actors?.ToList() ?? new List<Actor>();
            List<WorldItem> localItems = world.Items?.ToList() ?? new List<WorldItem>();
            List<DropBox> localBoxes = world.Boxes?.ToList() ?? new List<DropBox>();
            List<TrapHook> localTraps = world.Traps?.ToList() ?? new List<TrapHook>();
            List<SprayDraw> localSprays = world.Sprays?.ToList() ?? new List<SprayDraw>();

            List<Actor> occludedActors = localActors
                .Where(actor =>
                {
                    // The viewer's own actor passes before any other check, even when it is dead
                    // or has no Orientation.
                    if (actor != null && actor.Identity == args.Identity)
                    {
                        return true;
                    }

                    // Every other actor needs an Orientation and must not be Dead(); a dead actor
                    // is dropped whatever its distance.
                    if (actor != null && actor.Orientation != null && !actor.Dead())
                    {
                        var position = actor.Orientation.Position;
                        // The ally passes at any range. For example, with Distance 10, an ally at
                        // distance 50 is kept while a non-ally at 50 is not.
                        var distanced = Position.Distance(args.Origin, position) <= args.Distance ||
                                        actor.Identity == args.AllyIdentity;
                        // A non-null ActivePlayers list also removes actors that are not in it,
                        // including the ally. The viewer is unaffected because it already returned
                        // true above.
                        if (args.ActivePlayers != null)
                        {
                            return distanced && args.ActivePlayers.Contains(actor.Identity);
                        }

                        return distanced;
                    }

                    return false;
                }).ToList();

            List<WorldItem> occludedItems = localItems
                .NotNull()
                .Where(item =>
                {
                    var position = item.Orientation.Position;
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance;
                }).ToList();

            List<DropBox> occludedBoxes = localBoxes
                .NotNull()
                .Where(box =>
                {
                    var position = box.Orientation.Position;
                    // A box within range is still left out when IsEmpty() holds.
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance &&
                           !box.IsEmpty();
                })
                .ToList();

            List<TrapHook> occludedTraps = localTraps
                .NotNull()
                .Where(trap =>
                {
                    var position = trap.Position;
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance;
                })
                .ToList();
                
            List<SprayDraw> occludedSprays = localSprays
                .NotNull()
                .Where(spray =>
                {
                    var position = spray.Position;
                    return Position.Distance(args.Origin, position) <= args.ItemsDistance;
                })
                .ToList();
                    

            // Only these six collections are set on the returned World; other state of the source
            // world is not copied across.
            return new World
            {
                Actors = occludedActors,
                Items = occludedItems,
                Boxes = occludedBoxes,
                Traps = occludedTraps,
                Effects = world.OccludeEffects(occludedActors, args.CurrentMillis),
                Sprays = occludedSprays
            };
        }

        private static List<Effect> OccludeEffects(this World world, List<Actor> actors,
            long currentMillis)
        {
            List<Effect> result = new List<Effect>();
            List<Effect> localEffects = world.Effects?.ToList() ?? new List<Effect>();
            localEffects.ForEach(e =>
            {
                // Each effect also needs a definition with the same Id in SettingsDef.Effects, or
                // it is dropped.
                if (actors.Any(a => a.Identity == e.Identity))
                {
                    var effectDef = world.SettingsDef.Effects.FirstOrDefault(def => def.Id == e.Id);
                    if (effectDef != null)
                    {
                        // Copy receives the time remaining. For example, CreatedAt 1000, Duration
                        // 500 and currentMillis 1300 give 200. An expired effect is copied with 0
                        // rather than removed.
                        var until = e.CreatedAt + effectDef.Duration;
                        result.Add(e.Copy(Math.Max(until - currentMillis, 0)));
                    }
                }
            });

            return result;
        }

        public static List<byte> Nearby([NotNull] this World world, byte identity, float distance)
        {
            var result = new List<byte>();
            // Returns an empty list when the actor is missing or has no Orientation. The search
            // does not exclude the actor itself.
            var self = world.Actors.FirstOrDefault(a => a.Identity == identity);
            if (self != null && self.Orientation != null)
            {
                var origin = self.Orientation.Position;
                result = world.Actors
                    .Where(actor =>
                    {
                        if (actor != null && actor.Orientation != null)
                        {
                            var position = actor.Orientation.Position;
                            return Position.Distance(origin, position) <= distance;
                        }

                        return false;
                    })
                    .Select(actor => actor.Identity)
                    .ToList();
            }

            return result;
        }
    }
}
