/*
 * A weapon-type filter button. Selecting it writes its WeaponType into the
 * WeaponTypeCardFilterBehaviourBehaviour on its parent, colours itself as selected and colours
 * every other live button as unselected. In Awake the All button keeps only its title, while other
 * buttons keep an icon and a "new" marker. For buttons with the marker, each card list update
 * re-subscribes to every card's UpdatedNewStatus. The marker then shows while any new card falls
 * under this weapon type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using Object = UnityEngine.Object;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using UniRx;

namespace ObvaRix.Mars.Scenes.Menu.Slots.Filters
{
    public class FilterButtonBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private WeaponType weaponType;
        [SerializeField] private Color selectedColor;
        [SerializeField] private Color unselectedColor;
        [SerializeField] private Text title;
        [SerializeField] private Image image;
        [SerializeField] private Image iconImage;
        [SerializeField] private Color selectedIconColor;
        [SerializeField] private Color unselectedIconColor;
        [SerializeField] private GameObject newObject;
        /// <summary>
        /// Looked up on the direct parent in Awake; Selected needs it to exist there.
        /// </summary>
        private WeaponTypeCardFilterBehaviourBehaviour cardFilterBehaviourBehaviour;
        /// <summary>
        /// Shared by every instance in every filter group, so selecting one button deselects all
        /// the others.
        /// </summary>
        private static readonly List<FilterButtonBehaviour> Buttons = new List<FilterButtonBehaviour>();
        private readonly List<System.IDisposable> eventsSubscription = new List<System.IDisposable>();
        

        private void Awake()
        {
            if (!Buttons.Contains(this))
            {
                Buttons.Add(this);
            }

            cardFilterBehaviourBehaviour = gameObject.transform.parent.gameObject.GetComponent<WeaponTypeCardFilterBehaviourBehaviour>();
            
            // Destroy takes effect at frame end, so the fields are also nulled to make later null
            // checks see the removal at once.
            if (weaponType == WeaponType.All)
            {
                Object.Destroy(newObject);
                newObject = null;
                
                Object.Destroy(iconImage.gameObject);
                iconImage = null;
            }
            else
            {
                Object.Destroy(title.gameObject);
                title = null;
                
                iconImage.sprite = MenuItemStorageBehaviour.Instance.GetWeaponTypeIcon(weaponType);
            }
        }

        private void Start()
        {
            // Only non-All buttons still have the marker, so only they listen for card updates.
            if (newObject != null)
            {
                Init(x => x.Cards, x => x.Cards, BlueprintsUpdated);
            }
        }

        private void BlueprintsUpdated(IEnumerable<BlueprintDef> cardDefs)
        {
            if (newObject == null)
            {
                return;
            }
            
            // Subscriptions for the previous card list are dropped first, so old cards stop
            // triggering updates.
            RemoveSubscriptions();
            if (cardDefs != null)
            {
                foreach (var item in cardDefs)
                {
                    var localCard = item;
                    // A change in any card's UpdatedNewStatus rechecks the marker.
                    eventsSubscription.Add(Observable
                        .FromEvent(
                            x => localCard.UpdatedNewStatus += x,
                            x => localCard.UpdatedNewStatus -= x)
                        .Subscribe(x => NewsUpdated())
                        .AddTo(this));
                }
            }

            NewsUpdated();
        }

        private void NewsUpdated()
        {
            if(newObject == null)
                return;
            
            // HasFlag is true when every bit of the card's weapon type is also set in this
            // button's weaponType, so a combined type matches each of its parts.
            var enabled = Data.Cards != null && Data.Cards.Any(x => x.IsNewCard && weaponType.HasFlag(x.Token.Type.GetWeaponType()));
            newObject.SetActive(enabled);
        }

        private void OnDestroy()
        {
            // Unregisters so the static list holds no destroyed buttons.
            Buttons.Remove(this);
            RemoveSubscriptions();
        }

        private void RemoveSubscriptions()
        {
            foreach (var item in eventsSubscription)
            {
                if (item != null)
                {
                    item.Dispose();
                }
            }
                
            eventsSubscription.Clear();
        }

        [UsedImplicitly]
        public void Selected()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            // The filter's setter closes info slots and raises FilterUpdated, which redraws the
            // cards.
            cardFilterBehaviourBehaviour.FilterType = weaponType;
            
            UpdatedSelected(true);
            
            foreach (var item in Buttons.Where(x => x != this))
            {
                item.UpdatedSelected(false);
            }
        }

        private void UpdatedSelected(bool select)
        {
            if (image != null)
            {
                image.color = select ? selectedColor : unselectedColor;
            }

            if (iconImage != null)
            {
                iconImage.color = select ? selectedIconColor : unselectedIconColor;
            }

            if (title != null)
            {
                // The title reuses the icon colours.
                title.color = select ? selectedIconColor : unselectedIconColor;
            }
        }
    }
}
