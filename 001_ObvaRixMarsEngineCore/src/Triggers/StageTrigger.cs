/*
 * Game-stage and trap triggers are stepped by the engine and publish events through an Rx subject
 * held in Trigger<T>. Stepping triggers read the world clock each step: stage and wave triggers
 * announce when the active entry changes, the start trigger fires when the start time passes, and
 * the surface trigger tracks actors near traps and dispatches explosions. Direct triggers do
 * nothing when stepped; their events come only from calls to Next. StageTrigger also pushes zone
 * geometry and damage results into the engine's SqueezeTrigger and KillTrigger on each step after
 * its first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using UniRx;
using Stage = ObvaRix.Mars.Engine.Models.Stage;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    /// <summary>
    /// Announces stage starts and shrinks, and applies the shrinking-zone damage to actors outside
    /// the circle.
    /// </summary>
    public class StageTrigger : Trigger<StageTrigger.StageTriggerArgs>
    {
        public class StageTriggerArgs
        {
            /// <summary>
            /// Values carried in State to tell a stage start from a shrink.
            /// </summary>
            public const int StateStart = 1;
            public const int StateShrink = 2;

            public StageTriggerArgs(int state, Stage stage)
            {
                State = state;
                Stage = stage;
            }

            public int State { get; private set; }
            public Stage Stage { get; private set; }
        }

        /// <summary>
        /// Built lazily on the first Step, which does nothing else.
        /// </summary>
        private List<Stage> stages;
        private Stage current;
        /// <summary>
        /// Id of the stage whose shrink was already announced, so each stage shrinks once.
        /// </summary>
        private string currentShrinksId;
        /// <summary>
        /// Millisecond time of the last damaging squeeze; starting at 0 lets the first squeeze deal
        /// damage.
        /// </summary>
        private long lastSqueezeAt;

	    public override void Step(Engine engine)
	    {
		    if (stages == null)
		    {
			    // Sorted by StartsAfter so FirstOrDefault picks the earliest-starting stage when
			    // windows overlap.
			    stages = engine.World.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
		    }
		    else
		    {
			    var t = engine.World.TimeShift(engine.CurrentMillis()) / 1000;
				// Null when t falls between stage windows; current then keeps the previous stage,
				// which still drives Squeeze.
				var next = stages.FirstOrDefault(s => s.StartsAfter <= t && s.EndsAfter >= t);

                // Checked before the start check, so a shrink refers to the stage active before
                // this step. With ShrinksAfter 60, the event fires on the first step with t at
                // least 60 and never again for that stage.
                if (current != null && currentShrinksId != current.Id && t >= current.ShrinksAfter)
                {
                    currentShrinksId = current.Id;
                    
                    Subject.OnNext(new StageTriggerArgs(StageTriggerArgs.StateShrink, current)); 
                }
                
                // Fires only when the covering stage's id changes, not on every step.
                if (next != null && (current == null || current.Id != next.Id))
                {
                    current = next;
                    
                    Subject.OnNext(new StageTriggerArgs(StageTriggerArgs.StateStart, current));
                }

                if (current != null)
                {
                    Squeeze(engine, current);
                }
            }
	    }

        /// <summary>
        /// Derives the zone circle by lerping the current stage's layout toward the next stage's
        /// layout by the stage scale, then damages actors outside it at most once per DamageDelay.
        /// </summary>
        private void Squeeze(Engine engine, Stage currentStage)
        {
            var squeezeTrigger = engine.GetTrigger<SqueezeTrigger>();
            var killTrigger = engine.GetTrigger<KillTrigger>();

            var next = engine.World.NextStageDef(engine.CurrentMillis(), currentStage);
            var current = ZoneDefines.Layout(currentStage, engine.World, engine.CurrentMillis());
            var desired = next != null
                ? ZoneDefines.Layout(next, engine.World, engine.CurrentMillis())
                : null;

            var scale = currentStage.CalculateScale(engine.World, engine.CurrentMillis());
            // A scale within 0.0001 of 1 is treated as 0, so a scale of 1.00005 gives the current
            // layout, while 0.4 is used as is.
            var perc = Math.Abs(scale - 1) < 0.0001 ? 0 : scale;

            // With no next stage, the center stays at the current layout's center while the radius
            // still lerps toward 0.
            var desiredRadius = desired != null ? desired.Radius : 0;
            var desiredCenter = desired != null ? desired.Center : null;

            var radius = MathExtensions.Lerp(current.Radius, desiredRadius, perc);
            var center = desiredCenter != null ? Position.Lerp(current.Center, desiredCenter, perc) : current.Center;
            var damage = (int)currentStage.Damage;

            // True while DamageDelay seconds have not passed since the last damage. With
            // lastSqueezeAt 10000 and a delay of 2, damage resumes when the clock reaches 12000.
            var delaySinceThrottle = lastSqueezeAt + ((long)currentStage.DamageDelay * 1000) > engine.CurrentMillis();

            if (!delaySinceThrottle)
            {
                lastSqueezeAt = engine.CurrentMillis();
                var alive = engine.World.Actors;
                var living =
                    alive.Where(actor => !actor.Dead())
                        .ToList();
                // Damage is a side effect inside Select; ToList forces it, so each living actor
                // outside the radius is hit once per damaging step.
                var hurt = living
                    .Where(actor => Position.Distance(actor.Orientation.Position, center) > radius)
                    .Select(actor =>
                    {
                        actor.Damage(damage, true);

                        if (actor.Health <= 0)
                        {
                            killTrigger.Next(new KillTrigger.KillTriggerArgs(
                                54,
                                actor.Identity, null));
                        }

                        return actor.Identity;
                    }).ToList();

                // Zero when nobody was outside the circle.
                var hurtDamage = hurt.IsNullOrEmpty() ? 0 : damage;

                squeezeTrigger.Next(new Models.Packets.Squeeze(center, radius, desiredCenter, desiredRadius, hurt, hurtDamage));
            }
            else
            {
                // Throttled steps still publish the circle, with no victims, so listeners see it
                // move on every step.
                squeezeTrigger.Next(new Models.Packets.Squeeze(center, radius, desiredCenter, desiredRadius, null, 0));
            }
        }
    }

    public class StartTrigger : Trigger<Unit>
    {
	    public override void Step(Engine engine)
	    {
		    // Fires once the world's StartsAfter value for the current time reaches zero or below,
		    // then sets Off.
		    if (engine.World.StartsAfter(engine.CurrentMillis()) <= 0)
		    {
			    Subject.OnNext(Unit.Default);
			    Off = true;
		    }
	    }
    }

    /// <summary>
    /// An actor identity with the millisecond time it entered a trap's range.
    /// </summary>
    internal struct Target
    {
        public Target(byte identity, long at) : this()
        {
            Identity = identity;
            At = at;
        }

        public byte Identity { get; private set; }
        public long At { get; private set; }
    }

    public class SurfaceTrigger : Trigger<string>
    {
        /// <summary>
        /// Per trap id, the actors currently in range with their entry times; it persists across
        /// steps.
        /// </summary>
        private readonly Dictionary<string, List<Target>> inRangeTargets = new Dictionary<string, List<Target>>();

	    public override void Step(Engine engine)
	    {
	        if (engine.World.Traps != null && engine.World.Actors != null)
	        {
	            var actors = engine.World.Actors.ToList();

	            var traps = engine.World.Traps.ToList();

	            // Drops entries for traps that no longer exist in the world.
	            inRangeTargets.Keys.ToList().ForEach(trapId =>
	            {
	                if (traps.All(t => t.Id != trapId))
	                {
                        inRangeTargets.Remove(trapId);
	                }
	            });

	            traps.ForEach(trap =>
	            {
                    if (!inRangeTargets.ContainsKey(trap.Id))
                    {
                        inRangeTargets[trap.Id] = new List<Target>();
                    }

                    var currentTargets = inRangeTargets[trap.Id];

                    // A trap whose item definition is not found keeps an empty entry and never
                    // explodes.
                    var itemDef = engine.Db.FindItemDef(trap.ItemId);

	                if (itemDef != null)
	                {
	                    // The emitter and its ally are never targets; with no ally found, identity
	                    // 0 is excluded instead.
	                    var allyIdentity = engine.Db.Hive.FindAlly(trap.Emitter)?.Identity ?? 0;

	                    var targets = new List<byte>();

                        actors.Where(a => a.Identity != trap.Emitter && a.Identity != allyIdentity && !a.Dead())
                       .ToList()
                       .ForEach(actor =>
                       {
                           var isInRange = Position.Distance(trap.Position, actor.Orientation.Position) <= itemDef.TriggerRadius;

                           // Entering only records the time, so no actor is a target on the step
                           // it enters, even with a zero delay.
                           if (isInRange && currentTargets.All(t => t.Identity != actor.Identity))
                           {
                               currentTargets.Add(new Target(actor.Identity, engine.CurrentMillis()));
                           }
                           else if (!isInRange && currentTargets.Any(t => t.Identity == actor.Identity))
                           {
                               // Leaving clears the entry, so re-entering restarts the timer.
                               currentTargets.RemoveAll(t => t.Identity == actor.Identity);
                           }
                           else if (isInRange && currentTargets.Any(t => t.Identity == actor.Identity))
                           {
                               var detonationMillis = TimeSpan.FromSeconds(itemDef.DetonationDelay).TotalMilliseconds;

                               var enterAt = currentTargets.First(t => t.Identity == actor.Identity).At;

                               // With DetonationDelay 1.5 and entry at 20000, the actor becomes a
                               // target from 21500 on.
                               var isTouched = engine.CurrentMillis() >= (enterAt + detonationMillis);

                               if (isTouched)
                               {
                                   targets.Add(actor.Identity);
                               }
                           }
                       });

                        if (targets.Count > 0)
                        {
                            // One explode action per trap per step, carrying all due targets; this
                            // step does not clear their entries.
                            engine.Dispatch(new Actions.ExplodeAction(trap.Emitter, trap.Id, trap.Position, targets.ToArray()));
                        }
                    }
	            });		
	        }
	    }
    }

    /// <summary>
    /// Payload for take results, pushed through Next.
    /// </summary>
    public class TakeTrigger : DirectTrigger<TakeTrigger.TakeTriggerArgs>
    {
        public class TakeTriggerArgs
        {
            public TakeTriggerArgs(byte result, byte identity, string itemId, string dropBoxId, [CanBeNull] Models.Settings.DynamicItemDef itemDef)
            {
                Result = result;
                Identity = identity;
                ItemId = itemId;
                DropBoxId = dropBoxId;
                ItemDef = itemDef;
            }

            public byte Result { get; private set; }
            public byte Identity { get; private set; }
            [CanBeNull]
            public string ItemId { get; private set; }
            public string DropBoxId { get; private set; }
            public Models.Settings.DynamicItemDef ItemDef { get; private set; }
        }
    }

    /// <summary>
    /// Payload for throw results, pushed through Next.
    /// </summary>
    public class ThrowTrigger : DirectTrigger<ThrowTrigger.ThrowTriggerArgs>
    {
        public class ThrowTriggerArgs
        {
            public ThrowTriggerArgs(bool success, byte identity, string itemId, Position position)
            {
                Success = success;
                Identity = identity;
                ItemId = itemId;
                Position = position;
            }

            public bool Success { get; private set; }
            public byte Identity { get; private set; }
            public string ItemId { get; private set; }
            public Position Position { get; private set; }
        }
    }
    
    /// <summary>
    /// Payload for trap state changes, pushed through Next.
    /// </summary>
    public class TrapTrigger : DirectTrigger<TrapTrigger.TrapTriggerArgs>
    {
        public class TrapTriggerArgs
        {
            public TrapTriggerArgs(byte identity, byte state, string itemId, Position position)
            {
                Identity = identity;
                State = state;
                ItemId = itemId;
                Position = position;
            }

            public byte Identity { get; private set; }
            public byte State { get; private set; }
            public string ItemId { get; private set; }
            public Position Position { get; private set; }
        }
    }

    public abstract class Trigger<T> : ITrigger
    {
        private readonly ISubject<T> subject = new Subject<T>();

        public abstract void Step(Engine engine);

        /// <summary>
        /// Exposed only as an observable, so subscribers cannot push events.
        /// </summary>
        public IObservable<T> Listener => subject;
        protected ISubject<T> Subject => subject;

        public virtual bool Off { get; protected set; }
    }

    /// <summary>
    /// Base for event-only triggers; Step does nothing and Off is always true.
    /// </summary>
    public abstract class DirectTrigger<T> : Trigger<T>
    {
        public override void Step(Engine engine) { }

        public override bool Off => true;

        public void Next(T args)
        {
            // The Rx Subject delivers to subscribers synchronously, inside the caller's call.
            Subject.OnNext(args);
        }
    }
    
    /// <summary>
    /// Announces each spawn wave once it becomes the latest started wave.
    /// </summary>
    public class WaveTrigger : Trigger<Wave>
    {
        private List<Wave> waves;
        private Wave current;

	    public override void Step(Engine engine)
	    {
		    if (waves == null)
		    {
			    waves = engine.World.Hive.SpawnWaves.OrderBy(w => w.StartsAfter).ToList();
		    }
		    else
		    {
			    var t = engine.World.TimeShift(engine.CurrentMillis()) / 1000;
				// Waves have no end, so the latest started wave wins. With StartsAfter 0, 30 and
				// 90 at t = 45, the wave at 30 is chosen.
				var next = waves.LastOrDefault(w => w.StartsAfter <= t);

				if (next != null && (current == null || current.Id != next.Id))
				{
					current = next;
					
					Subject.OnNext(current);
				}
			}
	    }
    }
}
