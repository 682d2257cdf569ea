/*
 * A card slot in a slot collection; it can be empty or hold a blueprint. Clicking it either asks
 * the collection to select it or opens the card's info. Setting a card toggles the empty and
 * filled views and clears the collection's selection.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class SlotBehaviour : CardBehaviour
    {
        [Header("SlotBehaviour")]
        [SerializeField] private GameObject emptyStatObject;
        [SerializeField] private GameObject noEmptyStatObject;
        [SerializeField] private GameObject selectedState;
        /// <summary>
        /// Must be assigned, because clicks and every SetCard call go through it.
        /// </summary>
        [SerializeField] private SlotsColectionReflectorBehaviour slotsColection;

        private bool IsEmpty => Blueprint == null;

        private bool selected;
        public bool Selected
        {
            get { return selected; }
            set
            {
                // The selection view is toggled only when the value changes.
                if (selected != value)
                {
                    UpdateSelcetedState(value);
                }

                selected = value;
            }
        }
        
        [UsedImplicitly]
        public void ClickOnSlot()
        {
            // An empty slot, or one whose selection view is showing, is handed to the collection;
            // a filled, unselected slot calls VisibleInfo instead.
            if (IsEmpty)
            {
                slotsColection.SelectSlot(this);
            }
            else if (selectedState != null && selectedState.activeSelf)
            {
                slotsColection.SelectSlot(this);
            }
            else
            {
                VisibleInfo();
            }
        }

        private void UpdateSelcetedState(bool value)
        {
            selectedState.SetActive(value);
        }

        public override void SetCard(BlueprintDef blueprintInfo = null)
        {
            var notEmpty = blueprintInfo != null;
            emptyStatObject.SetActive(!notEmpty);
            noEmptyStatObject.SetActive(notEmpty);
            base.SetCard(blueprintInfo);
            // Runs on every SetCard, so any selection in the collection is cleared.
            slotsColection.SelectSlot(null);
        }

        [UsedImplicitly]
        public void Clean()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick); 
            
            // Called with no argument, the card is null, which empties the slot.
            SetCard();
        }
    }
}
