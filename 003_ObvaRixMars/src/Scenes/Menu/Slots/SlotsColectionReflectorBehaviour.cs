/*
 * Mirrors the meta card collection into a fixed row of slot behaviours, and as a filter flags
 * which blueprints currently sit in a slot. Awake subscribes to each slot's CardChanged so that
 * any slot change raises FilterUpdated, and Start binds to MetaData.Cards through Init and then
 * raises it once. When the card list refreshes, UpdatedPropertyValue swaps each occupied slot's
 * blueprint for the new instance with the same token type. Selection is single: SelectSlot stores
 * the chosen slot, raises SelectedSlotChanged and clears the Selected flag on every other slot,
 * while WaitForSelect marks all slots until ClearWaitingState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Linq.Expressions;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    #region BehavioursType
    public class SlotsColectionReflectorBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BlueprintDef>>, IFilter<BlueprintDef>
    {
        /// <summary>
        /// Filled from the child SlotBehaviours when the component is reset in the editor; every
        /// subscription, selection and refresh loop walks this array.
        /// </summary>
        [SerializeField]
        private SlotBehaviour[] slots = null;
        /// <summary>
        /// A click on any of these resets the main menu's selected state; the array may be left
        /// null.
        /// </summary>
        [SerializeField]
        private Button[] unselectedSlotButtons = null;
        private SlotBehaviour selectedSlot = null;

        /// <summary>
        /// Raised on every slot card change and once in Start, so consumers can re-run Filtering
        /// against the current slot contents.
        /// </summary>
        public event Action FilterUpdated;

        #region Properties
        public event Action<SlotBehaviour> SelectedSlotChanged;

        /// <summary>
        /// Deferred LINQ, so each enumeration reflects the slots at that moment; empty slots are
        /// skipped.
        /// </summary>
        public IEnumerable<BlueprintDef> SlotBlueprints
        {
            get
            {
                var blueprintDefs = this.slots.Where(x => x.Blueprint != null).Select(x => x.Blueprint);
                return blueprintDefs;
            }
        }

        public SlotBehaviour SelectedSlot
        {
            get { return this.selectedSlot; }
            // Raises SelectedSlotChanged on every assignment, even when the value is unchanged or
            // null.
            private set
            {
                this.selectedSlot = value;

                if (this.SelectedSlotChanged != null)
                {
                    this.SelectedSlotChanged(this.selectedSlot);
                }
            }
        }
        #endregion

        private void Reset()
        {
            this.slots = GetComponentsInChildren<SlotBehaviour>();
        }

        private void Awake()
        {
            foreach (var slotBehaviour in this.slots)
            {
                // Local copy so each add/remove handler pair refers to its own slot.
                var localslot = slotBehaviour;
                // AddTo(this) ties the subscription to this component, so it is disposed when the
                // GameObject is destroyed.
                Observable
                    .FromEvent<BaseCardBehaviour>(x => localslot.CardChanged += x, x => localslot.CardChanged -= x)
                    .Subscribe(this.UpdateCard)
                    .AddTo(this);
            }

            if (this.unselectedSlotButtons != null)
            {
                foreach (var unselectedSlotButton in this.unselectedSlotButtons)
                {
                    unselectedSlotButton
                        .OnClickAsObservable()
                        .Subscribe(_ => MainMenuBehaviour.Instance.ResetSelectedState())
                        .AddTo(this);
                }
            }
        }

        private void Start()
        {
            Init((Expression<Func<MetaData, IEnumerable<BlueprintDef>>>)(x => x.Cards), x => x.Cards);
            // Raises FilterUpdated once so listeners see the initial slot contents before any slot
            // changes.
            UpdateCard(null);
        }

        /// <summary>
        /// Passing null deselects: no click sound, SelectedSlotChanged fires with null, and
        /// UnSelectedOthersSlot then clears every slot because none equals the null selection.
        /// </summary>
        public void SelectSlot(SlotBehaviour slot)
        {
            if (slot != null)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            }
            
            this.SelectedSlot = slot;
            if (this.SelectedSlot != null)
            {
               this.SelectedSlot.Selected = true;
               // Selecting a slot closes any open info slots.
               InfoSlotBehaviour.CloseAllInfoSlot();
            }

            UnSelectedOthersSlot();
        }

        /// <summary>
        /// Marks every slot as selected, a waiting state kept until ClearWaitingState or a
        /// SelectSlot call clears the other slots.
        /// </summary>
        public void WaitForSelect()
        {
            foreach (var item in slots)
            {
                item.Selected = true;
            }
        }

        public void ClearWaitingState()
        {
            foreach (var item in slots)
            {
                item.Selected = false;
            }
            // After clearing the flags, deselect so SelectedSlotChanged reports null.
            SelectSlot(null);
        }

        /// <summary>
        /// Empties the first occupied slot whose blueprint has the card's token type; nothing
        /// happens if none matches. cardDef is dereferenced, so it must not be null.
        /// </summary>
        public void ClearCard(BlueprintDef cardDef)
        {
            var choseSlot =
                this.slots.Where(x => x.Blueprint != null).FirstOrDefault(x => x.Blueprint.Token.Type == cardDef.Token.Type);

            if (choseSlot != null)
            {
                choseSlot.Clean();
            }
        }


        /// <summary>
        /// The slot snapshot is taken when Filtering is called, but the Select is lazy: IsUsing is
        /// written on each blueprint only as the result is enumerated, and again on each
        /// enumeration. Contains uses default equality, so an object in a slot is matched by
        /// reference unless BlueprintDef overrides Equals.
        /// </summary>
        public IEnumerable<BlueprintDef> Filtering(IEnumerable<BlueprintDef> collection)
        {
            var slotsArr = SlotBlueprints.ToArray();
            return collection.Select(x =>
            {
                x.IsUsing = slotsArr.Contains(x);
                return x;
            });
        }


        #region Events
        private void UnSelectedOthersSlot()
        {
            foreach (var slot in slots.Where(x => x != this.selectedSlot))
            {
                slot.Selected = false;
            }
        }

        private void UpdateCard(BaseCardBehaviour baseCardBehaviour)
        {
            if (FilterUpdated != null)
            {
                FilterUpdated();
            }
        }
        #endregion

        /// <summary>
        /// Only occupied slots are refreshed, each with the new instance of its token type; if the
        /// new list lacks that type, FirstOrDefault yields null and the slot is given
        /// SetCard(null). A null list is ignored.
        /// </summary>
        protected override void UpdatedPropertyValue(IEnumerable<BlueprintDef> value)
        {
            if (value != null)
            {
                var needTokens = SlotBlueprints.Select(x => x.Token.Type).ToArray();
                var blueprintDefs = value.Where(x => needTokens.Contains(x.Token.Type)).ToArray();
                foreach (var slot in this.slots.Where(x => x.Blueprint != null))
                {
                    var newCard = blueprintDefs.FirstOrDefault(x => x.Token.Type == slot.Blueprint.Token.Type);
                    slot.SetCard(newCard);
                }
            }
        }
    }
    #endregion
}
