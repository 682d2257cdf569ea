/*
 * Shows a badge with the number of new cards that are not already in slots, and hides the badge
 * when that number is zero or less. Each time a new card collection arrives, the per-card
 * subscriptions to UpdatedNewStatus are rebuilt, so a status change on any current card triggers a
 * recount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
    public class CountCardReflectorBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BlueprintDef>>
    {
        [SerializeField] private Text counText;
        [SerializeField] private SlotsColectionReflectorBehaviour slots;
        
        /// <summary>
        /// Holds one subscription per card from the latest collection. They are disposed and
        /// cleared before resubscribing, so cards that have been replaced no longer trigger
        /// recounts.
        /// </summary>
        private List<IDisposable> eventSubscriptions = new List<IDisposable>();

        private void Start()
        {
            Init(x => x.Cards, x => x.Cards); 
        }

        protected override void UpdatedPropertyValue(IEnumerable<BlueprintDef> value)
        {
            foreach (var eventSubscription in eventSubscriptions)
            {
                eventSubscription?.Dispose();
            }
            eventSubscriptions.Clear();

            if (Data.Cards != null)
            {
                foreach (var blueprintDef in value)
                {
                    var localCard = blueprintDef;
                    // AddTo(this) also ties each subscription to this component's lifetime, so it
                    // ends when the object is destroyed even if no new collection arrives.
                    eventSubscriptions.Add(Observable.FromEvent(action => localCard.UpdatedNewStatus += action,
                            action => localCard.UpdatedNewStatus -= action)
                        .Subscribe(_ => UpdateValue())
                        .AddTo(this));
                }
            }

            UpdateValue();
        }

        private void UpdateValue()
        {
            var count = 0;
            if (Data.Cards != null)
            {
                count = Data.Cards.Count(x => x.IsNewCard);
            }

            if (slots != null)
            {
                // Example: with 5 new cards in Data, 2 of which are also new in slot blueprints,
                // the badge shows 3. If the slots hold more new cards than Data, the count goes
                // negative and the badge hides.
                count -= slots.SlotBlueprints.Count(x => x.IsNewCard);
            }

            counText.text = Strings.GetFormatedNumber(count);
            gameObject.SetActive(count > 0);
        }
    }
}
