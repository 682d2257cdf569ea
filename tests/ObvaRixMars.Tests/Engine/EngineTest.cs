using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Xunit;
using UnityPlayer;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;
using MatchAction = ObvaRix.Mars.Engine.Core.Actions.Action;
using MatchEngine = ObvaRix.Mars.Engine.Core.Engine;

namespace ObvaRix.Mars.Tests.Engine
{
    /// <summary>
    /// The player loop is one per process: its tests run alone, one after another.
    /// </summary>
    [CollectionDefinition("PlayerLoop", DisableParallelization = true)]
    public class PlayerLoopCollection
    {
    }

    /// <summary>
    /// An engine on the fixture match, with actor 1 at the origin and actor 2 three units away, its
    /// timers on the player loop. Kills are tracked from the kill trigger, as the host does.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly Hive Hive = Fixtures.Hive();
        protected World World;
        protected MatchEngine Engine;

        protected EngineTest()
        {
            PlayerLoop.Reset();
            Tracker.Instance.Clear();
        }

        /// <summary>
        /// The match started that many seconds ago (a negative value: starts in).
        /// </summary>
        protected void Start(double startedSecondsAgo = 1, bool loopTriggers = false)
        {
            Engine?.Dispose();
            World = WorldDefines.Inflate(Hive, Fixtures.Settings(), Time.UnixTime() - Hive.DelayTime - (long) (startedSecondsAgo * 1000));
            MoveTo(2, 3);
            Kills.Instance.Refresh(World.StartsAt(), World.Actors.ToDictionary(a => a.Identity));
            Engine = new MatchEngine(new Db(Hive, World.SettingsDef), World, Tracker.Instance, Kills.Instance, loopTriggers);
            Engine.GetTrigger<KillTrigger>().Listener.Subscribe(kill => Kills.Instance.Track(kill.Killer, kill.Target));
        }

        protected Actor Actor(byte identity)
        {
            return World.FindActor(identity);
        }

        protected void MoveTo(byte identity, float x)
        {
            Actor(identity).Orientation = new Position(x, 0, 0).AsOrientation();
        }

        protected void Dispatch(params MatchAction[] actions)
        {
            foreach (var action in actions)
            {
                Engine.Dispatch(action);
            }
        }

        protected static List<T> Listen<T>(IObservable<T> listener)
        {
            var heard = new List<T>();
            listener.Subscribe(heard.Add);
            return heard;
        }

        /// <summary>
        /// Runs the player loop for that much game time.
        /// </summary>
        protected static void Step(double seconds)
        {
            PlayerLoop.StepFor(TimeSpan.FromSeconds(seconds), 0.05f);
        }

        /// <summary>
        /// Runs the player loop until the condition holds, for what waits on the wall clock (the
        /// start, trap detonation).
        /// </summary>
        protected static void StepUntil(Func<bool> condition)
        {
            PlayerLoop.RunUntil(condition, TimeSpan.FromSeconds(5), 0.05f);
        }

        public void Dispose()
        {
            Engine?.Dispose();
            PlayerLoop.Reset();
        }
    }
}
