/*
 * Keeps one shared record of eliminations per match and answers questions about placement, kill
 * counts, killers and lifetimes from it. Refresh starts a match by emptying the history and
 * storing the start time and the actor map. Track appends each elimination stamped with the
 * current time. The query methods scan that list, so they see only kills tracked since the last
 * Refresh.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using RichTime = ObvaRix.Mars.Engine.Utils.Time;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Kills
    {
        private static Kills instance;
        private long startsAt;
        private Dictionary<byte, Actor> currentActors;

        public static Kills Instance
        {
            get { return instance ?? (instance = new Kills()); }
        }

        private readonly List<KillDef> history = new List<KillDef>();

        private Kills()
        {
        }

        /// <summary>
        /// Sets the actor map that PositionOf and ActorsCount count against, so call it before
        /// asking for positions.
        /// </summary>
        public void Refresh(long at, Dictionary<byte, Actor> actors)
        {
            history.Clear();
            startsAt = at;
            currentActors = actors;
        }

        public void Track(byte killer, byte target)
        {
            history.Add(new KillDef(killer, target, RichTime.UnixTime()));
        }

        /// <summary>
        /// Sorts kills by time and places an actor by when it fell. With 10 actors, the first
        /// eliminated (index 0) gets 10. An actor never eliminated gets the actor count minus the
        /// kills tracked, so with 9 kills the survivor gets 1.
        /// </summary>
        public int PositionOf(byte identity)
        {
            var list = history.OrderBy(def => def.At).ToList();
            int index = list.FindIndex(def => def.Target == identity);
            return index == -1 ?
                currentActors.CountSafe() - list.CountSafe() :
                currentActors.CountSafe() - index;
        }

        public int KillsOf(byte identity)
        {
            return history.Count(def => def.Killer == identity);
        }

        public byte KillerOf(byte identity)
        {
            var kill = history.FirstOrDefault(def => def.Target == identity);
            // Returns 0 when no kill of this target was tracked.
            var killer = kill == null ? 0 : kill.Killer;
            return (byte) killer;
        }

        public long LifeTimeOf(byte identity)
        {
            var kill = history.FirstOrDefault(def => def.Target == identity);
            // Uses the first tracked kill of the target. An actor still alive is measured up to
            // now.
            long finishedAt = kill?.At ?? RichTime.UnixTime();
            return finishedAt - startsAt;
        }

        public int ActorsCount => currentActors.CountSafe();

        private class KillDef
        {
            public KillDef(byte killer, byte target, long at)
            {
                Killer = killer;
                Target = target;
                At = at;
            }

            public byte Killer { get; private set; }

            public byte Target { get; private set; }

            public long At { get; private set; }
        }
    }
}
