/*
 * Runs a fixed one-second disarm as Started, Progressed and Disarmed states. Started arms a timer
 * that dispatches Disarmed with the same identity and Id, and every state publishes a
 * DisarmTrigger notification without changing the actor. A per-identity handle map is shared
 * between calls, and each action for an identity first disposes the handle held for it.
 */
using System;
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Notifications;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class DisarmReducer : Reducer<DisarmAction>
    {
        private static readonly TimeSpan DisarmDelay = TimeSpan.FromMilliseconds(1000);
        private readonly Dictionary<byte, IDisposable> disarmDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, DisarmAction action)
        {
            var trigger = current.GetTrigger<DisarmTrigger>();
            var actor = current.World.FindActor(action.Identity);
            if (actor == null)
            {
                return;
            }

            // Because the Disarmed action from the timer also passes here, it clears its own
            // entry; a second Started before the delay ends replaces the first handle.
            if (disarmDisposables.ContainsKey(action.Identity))
            {
                disarmDisposables[action.Identity].Dispose();
                disarmDisposables.Remove(action.Identity);
            }

            if (DisarmAction.StatesStarted == action.State)
            {
                disarmDisposables[action.Identity] = Engine.Timer(DisarmDelay, () =>
                {
                    current.Dispatch(new DisarmAction(action.Identity, DisarmAction.StatesDisarmed, action.Id));
                });
                trigger.Next(new DisarmTrigger.DisarmTriggerArgs(action.Identity, action.State, action.Id));
            }
            else if (DisarmAction.StatesProgressed == action.State)
            {
                trigger.Next(new DisarmTrigger.DisarmTriggerArgs(action.Identity, action.State, action.Id));
            }
            else if (DisarmAction.StatesDisarmed == action.State)
            {
                trigger.Next(new DisarmTrigger.DisarmTriggerArgs(action.Identity, action.State, action.Id));
            }
        }
    }
}
