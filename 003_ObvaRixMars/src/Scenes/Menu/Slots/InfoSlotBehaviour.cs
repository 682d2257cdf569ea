/*
 * A card's info panel. All live panels sit in a static list, so enabling one hides every other
 * one, and CloseAllInfoSlot can hide them all. IsUsing switches between showing a remove button
 * and a select button.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class InfoSlotBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake and emptied in OnDestroy.
        /// </summary>
        private static readonly List<InfoSlotBehaviour> Slots = new List<InfoSlotBehaviour>();

        [SerializeField] private GameObject selectButton;
        [SerializeField] private GameObject removeButton;
        /// <summary>
        /// The nearest BaseCardBehaviour on this object or a parent; OnEnable reads it, so one must
        /// exist.
        /// </summary>
        private BaseCardBehaviour cardBehaviour;
        
        private bool isUsing;

        public bool IsUsing
        {
            get { return isUsing; }
            set
            {
                isUsing = value;
                UpdateConfigurationButtons();
            }
        }

        private void Awake()
        {
            if (!Slots.Contains(this))
            {
                Slots.Add(this);
            }

            cardBehaviour = GetComponentInParent<BaseCardBehaviour>();
        }

        private void OnDestroy()
        {
            if (Slots.Contains(this))
            {
                Slots.Remove(this);
            }
        }

        private void Start()
        {
            UpdateConfigurationButtons();
        }

        private void OnEnable()
        {
            // A card without a blueprint opens its panel silently.
            if (cardBehaviour.Blueprint != null)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick); 
            }
            
            // Deactivating the others does not change Slots, so the loop is not disturbed.
            foreach (var item in Slots)
            {
                if (item != this)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        [UsedImplicitly]
        public void UpdateConfigurationButtons()
        {
            // Both buttons must be assigned, otherwise nothing changes.
            if (removeButton != null && selectButton != null)
            {
                removeButton.SetActive(IsUsing);
                selectButton.SetActive(!IsUsing);
            }
        }

        public static void CloseAllInfoSlot()
        {
            foreach (var item in Slots)
            {
                // Only panels that are open get closed, each with a click sound.
                if (item.gameObject.activeSelf)
                {
                    item.gameObject.SetActive(false);
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick); 
                }
            }
        }
    }
}
