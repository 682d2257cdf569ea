/*
 * Resolves an explosion caused by a thrown item or a placed trap. It finds the item definition
 * through the trap hook matching the emit id, or directly by emit id, then drops allied targets
 * and publishes the explode trigger. It then uses up the source, either removing the throwable
 * from the bomber's buffer or removing the trap from the world. The first effect's value is then
 * dealt as damage to each remaining target, credited to the bomber in the tracker, and each new
 * death fires a kill trigger.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class ExplodeReducer : Reducer<ExplodeAction>
    {
        /// <summary>
        /// Victim ids already reported as killed. Nothing shown clears this list, so each id is
        /// reported at most once for this reducer instance's lifetime.
        /// </summary>
        private readonly List<byte> killLockIdentities = new List<byte>();

        public override void Reduce(Engine current, ExplodeAction action)
        {
            var trapsStore = current.World.Traps ?? new List<TrapHook>();
            var trapHook = trapsStore.FirstOrDefault(t => t.Id == action.EmitId);

            var bomber = current.World.FindActor(action.Identity);
            // The trap hook is checked first: for traps the emit id names the hook, otherwise it
            // names the item definition.
            var itemDef = null == trapHook ? current.Db.FindItemDef(action.EmitId) : current.Db.FindItemDef(trapHook.ItemId);

            var processable = null != itemDef && null != bomber;

            // The action is ignored without a known bomber and definition.
            if (!processable) return;

            ReduceImpl(current, action, itemDef);
        }

        private void ReduceImpl(Engine current, ExplodeAction action, ItemDef itemDef)
        {
            // Only the first listed effect is used, so the definition needs at least one effect.
            var effect = current.World.SettingsDef.FindEffect(itemDef.Effects.First());
            var value = (int)effect.Value;            

            var trapMode = "trap" == itemDef.Kind;

            var hive = current.Db.Hive;
            // Allies are removed before the trigger, so the trigger and the damage loop see the
            // same target list.
            var targets = action.Targets.Where(t => !hive.IsAlly(action.Identity, t)).ToList();

            var args = new ExplodeTrigger.ExplodeTriggerArgs(action.Identity, action.EmitId, action.Position, targets, value, trapMode);
            var explodeTrigger = current.GetTrigger<ExplodeTrigger>();

            // The trigger fires before the source is used up and before any damage is dealt.
            explodeTrigger.Next(args);

            Item usedThrowable = null;
            if ("throwable" == itemDef.Kind)
            {
                var bomber = current.World.FindActor(action.Identity);
                var bomberInventory = bomber.ThrowableBuffer ?? new List<Item>();

                usedThrowable = bomberInventory.FirstOrDefault(i => i.Id == action.EmitId);
                bomberInventory.RemoveAll(i => i.Id == action.EmitId);
            }
            else if ("trap" == itemDef.Kind)
            {
                var traps = current.World.Traps ?? new List<TrapHook>();

                var trap = traps.First(t => t.Id == action.EmitId);
                // Kill credit gets a new Item carrying only the trap's item id.
                usedThrowable = new Item { Id = trap.ItemId };

                traps.RemoveAll(t => t.Id == action.EmitId);
            }

            foreach (var t in targets)
            {
                var actor = current.World.FindActor(t);
                if (null == actor) continue;

                var damage = (int)effect.Value;
                actor.Damage(damage);
                current.Tracker.Increment(action.Identity, TrackerColumns.ItemDamage, damage);
                current.Tracker.IncrementIncome(t, action.Identity, damage);

                // A target that is already dead but was reported before is damaged and tracked
                // again, but not credited with a second kill.
                if (actor.Dead() && !killLockIdentities.Contains(t))
                {
                    killLockIdentities.Add(t);

                    current.Tracker.Increment(action.Identity, TrackerColumns.Kill, 1);

                    var killTrigger = current.GetTrigger<KillTrigger>();
                    killTrigger.Next(new KillTrigger.KillTriggerArgs(action.Identity, t, usedThrowable));
                }
            }
        }
    }
}
