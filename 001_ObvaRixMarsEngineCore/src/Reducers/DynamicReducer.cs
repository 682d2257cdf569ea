/*
 * When the actor named in a dynamic action exists, every configured dynamic rule generates items
 * around the action's position. Generation uses a fixed radius and the income the tracker reports
 * for that actor. The items are added to the world's item list and published through the dynamic
 * trigger. A missing actor produces nothing and fires no trigger.
 */
namespace ObvaRix.Mars.Engine.Core.Reducers
{
    using System.Collections.Generic;
    using System.Linq;

    using Disposables;

    using JetBrains.Annotations;

    using Models.Commons;
    using Models.Packets;
    using Models.Settings;
    using Models.World;

    using UniRx;

    using Core.Actions;
    using Core.Triggers;

    public class DynamicReducer : Reducer<DynamicAction>
    {
        /// <summary>
        /// The same radius is passed to every rule's Generate call, so changing it widens or
        /// narrows the spread for all rules together.
        /// </summary>
        private const float Radius = 3.6f;

        public override void Reduce(Engine current, DynamicAction action)
        {

            var dynamicEditorTrigger = current.GetTrigger<DynamicTrigger>();

            var actor = current.World.FindActor(action.Identity);
            if (null != actor)
            {
                var level = current.Kills.KillerOf(actor.Identity);
                var income = current.Tracker.GetIncome(actor.Identity, level);

                var dynamicRules = current.Db.SettingsDef.DynamicRules;

                var origin = action.Position;

                // ToList runs the rules once, so the items added to the world are the same
                // instances sent in the trigger and the lazy query is not enumerated twice.
                var outcome = dynamicRules.Rules.SelectMany(r => r.Generate(origin, Radius, income, current.Log)).ToList();

                // If the world has no item list, the items are not stored, but the trigger still
                // reports them.
                if (null != current.World.Items)
                {
                    current.World.Items.AddRange(outcome);
                }

                dynamicEditorTrigger.Next(new DynamicTrigger.DynamicTriggerArgs(action.Identity, outcome));
            }
        }        
    }
}
