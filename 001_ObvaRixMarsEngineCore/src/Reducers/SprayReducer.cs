using System;
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// Runs the spray states: 1 starts a fixed one second timer, 2 interrupts it, and 3 (sent by the
    /// timer) draws the spray into the world.
    /// </summary>
    public class SprayReducer : Reducer<SprayAction>
    {
        private static readonly TimeSpan SprayDelay = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// At most one pending spray timer per actor; any new action for that actor cancels it.
        /// </summary>
        private readonly Dictionary<byte, IDisposable> sprayDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, SprayAction action)
        {
            var trigger = current.GetTrigger<SprayTrigger>();
            var actor = current.World.FindActor(action.Identity);
            if (actor == null) return;

            if (sprayDisposables.ContainsKey(action.Identity))
            {
                sprayDisposables[action.Identity].Dispose();
                sprayDisposables.Remove(action.Identity);
            }

            if (1 == action.State)
            {
                sprayDisposables[action.Identity] = Engine.Timer(SprayDelay, () =>
                {
                    current.Dispatch(new SprayAction(action.Identity, 3, action.Position));
                });
            }
            else if (3 == action.State)
            {
                if (current.World.Sprays == null) current.World.Sprays = new List<SprayDraw>();
                current.World.Sprays.Add(new SprayDraw(Randoms.RandomStringSimple(8), action.Identity, action.Position));
            }
            else if (2 != action.State)
            {
                return;
            }

            trigger.Next(new SprayTrigger.SprayTriggerArgs(action.Identity, action.State, action.Position));
        }
    }
}
