/*
 * Decides when the match ends, emits the result and then sets Off so the engine stops stepping it.
 * The first Step only computes the deadline. Later Steps check, in order, for a timeout, for at
 * most one survivor, and for two survivors on one team in a co-op hive.
 */
using System.Linq;
using UniRx;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using static ObvaRix.Mars.Engine.Models.World.ActorExtensions;
using static ObvaRix.Mars.Engine.Models.World.WorldExtensions;
using static ObvaRix.Mars.Engine.Models.HiveExtensions;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class EndTrigger : Trigger<byte>
    {
        /// <summary>
        /// Deadline on the Time.UnixTime() scale; 0 means not yet computed.
        /// </summary>
        private long endsAt;

        public override void Step(Engine engine)
        {
            if (endsAt == 0)
            {
                var startsAt = engine.World.StartsAt();
                var stage = engine.World.Hive.Stages.OrderBy(s => s.EndsAfter).Last();

                // Uses the stage with the largest EndsAfter, scaled by 1000: startsAt 1,000,000
                // and a longest EndsAfter of 300 give 1,300,000. An empty Stages makes Last throw.
                endsAt = startsAt + stage.EndsAfter * 1000;
            }
            else
            {
                var actors = engine.World.Actors.ToList();

                if (Time.UnixTime() >= endsAt)
                {
                    // A timeout emits 0, the same value emitted below when no actor is alive.
                    Subject.OnNext(0);
                    Off = true;
                } else if (actors.Count(actor => !actor.Dead()) <= 1)
                {
                    Actor last = engine.World.Actors.FirstOrDefault(actor => !actor.Dead());
                    byte identity = last?.Identity ?? 0;

                    Subject.OnNext(identity);
                    Off = true;
                }else if (actors.Count(actor => !actor.Dead()) == 2)
                {
                    var hive = engine.Db.Hive;

                    if (!hive.IsCoop())
                    {
                        return;
                    }

                    var aliveActors = actors.Where(actor => !actor.Dead()).ToList();
                    // Maps the surviving world actors to hive actors by identity so their Team
                    // values can be compared.
                    var teamActors = hive.Actors.Where(actor => aliveActors.Any(a => a.Identity == actor.Identity)).ToList();

                    if (teamActors.CountSafe() == 2 && teamActors[0].Team == teamActors[1].Team)
                    {
                        // Both winners are emitted. Outside co-op, two survivors never end the
                        // match here.
                        Subject.OnNext(teamActors[0].Identity);
                        Subject.OnNext(teamActors[1].Identity);
                        
                        Off = true;
                    }
                }
            }
        }
    }
}
