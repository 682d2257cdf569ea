/*
 * Stores which card sits in each slot as a list of item ids in player preferences and restores the
 * slots from that list. Every slot CardChanged rewrites SlotsIds from all slots, and updatingSlot
 * is set during that write so that a callback into UpdatedPropertyValue caused by it does not
 * reload the slots just written. When the ids arrive otherwise, each id is looked up in the meta
 * card list and the cards are set back into the slots by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    #region BehavioursType
    public class SlotsPlayerPreferencesBehaviour : PlayerPreferencesPropertyReflectorBehaviour<IEnumerable<string>>
    {

        [SerializeField]
        private SlotBehaviour[] slots = null;

        private bool updatingSlot = false;

        private void Reset()
        {
            this.slots = GetComponentsInChildren<SlotBehaviour>();
        }

        private void Start()
        {
            Init((Expression<Func<PlayerPreferences, IEnumerable<string>>>)(x => x.SlotsIds), x => x.SlotsIds);
        }

        private void Awake()
        {
            foreach (var slotBehaviour in this.slots)
            {
                var localslot = slotBehaviour;
                Observable
                    .FromEvent<BaseCardBehaviour>(x => localslot.CardChanged += x, x => localslot.CardChanged -= x)
                    .Subscribe(this.UpdateCard)
                    .AddTo(this);
            }
        }

        private void UpdateCard(BaseCardBehaviour card)
        {
            this.updatingSlot = true;
            // One entry per slot in slot order, null for an empty slot, so positions line up with
            // the restore loop below.
            Data.SlotsIds = this.slots.Select(x => x.Blueprint != null ? x.Blueprint.Item.Id : null).ToArray();
            this.updatingSlot = false;
        }


        protected override void UpdatedPropertyValue(IEnumerable<string> value)
        {
            if (!this.updatingSlot && value != null)
            {
                BlueprintDef[] firstSlots = null;
                if (MetaManager.Instance != null && MetaManager.Instance.MetaData != null)
                {
                    // Reuses the stored value when it is already an array instead of copying it.
                    var slotsIds = value as string[] ?? value.ToArray();
                    // A null id, or one with no matching card, yields null at that position.
                    firstSlots = slotsIds.Select(
                        itemId => itemId != null
                            ? MetaManager.Instance.MetaData.Cards.FirstOrDefault(
                                card => card.Item.Id.Equals(itemId))
                            : null).ToArray();
                }

                // Without meta data the result is an all-null array of slot count, which empties
                // every slot.
                firstSlots = firstSlots ?? new BlueprintDef[slots.Length];
                for (int i = 0; i < firstSlots.Length; i++)
                {
                    slots[i].SetCard(firstSlots[i]);
                    if (firstSlots[i] != null)
                    {
                        // Restored cards are marked as in use so filters treat them as occupied.
                        firstSlots[i].IsUsing = true;
                    }
                }
            }
        }

        #endregion
    }
}
