/*
 * Drives the inventory "doll" panel: it shows the actor's equipped slots (throwable, trap,
 * consumable and two weapons) and a shared pop-up with unequip and drop buttons. Render records
 * the actor and fills each slot's icon, count and level from its doll entries. Each slot button
 * moves and toggles the pop-up through ShiftSelectLayout and publishes an InventoryDollEvent. The
 * pop-up's buttons look up the slot it was last opened for and publish that item's id. The
 * Selected flag, set by Select, tints slot backgrounds, blocks the pop-up and travels with every
 * action event.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    using Actor = ObvaRix.Mars.Engine.Models.World.Actor;
    public class InventoryDollBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Layout codes used by Select, and as the first weapon's DollType; the other slots are
        /// matched on the raw DollType values 5, 6, 7 and 8 in the handlers and in Render.
        /// </summary>
        public const int DollNoneLayout = 0;
        public const int DollWeaponLayout = 1;
        public const int DollThrowableLayout = 2;
        public const int DollConsumableLayout = 3;
        public const int DollTrapLayout = 4;

        /// <summary>
        /// Hex colour strings parsed with RichUnity.TryParseColor in Select to tint slot
        /// backgrounds.
        /// </summary>
        private const string NormalOutlineColor = "#FFFFFF32";
        private const string SelectedOutlineColor = "#FFBA00";

        [SerializeField] private Image throwableBackgroundLayout;
        [SerializeField] private Image trapBackgroundLayout;
        [SerializeField] private Image consumableBackgroundLayout;
        [SerializeField] private Image weaponBackgroundLayout;
        [SerializeField] private Image weapon2BackgroundLayout;

        [SerializeField] [Header("Slots Icon")]
        private Image throwableImage;

        [SerializeField] private Image consumableImage;
        [SerializeField] private Image trapImage;
        [SerializeField] private Image weaponImage;
        [SerializeField] private Image weapon2Image;
        [SerializeField] [Header("Slots Text")]
        private Text throwableCountText;

        [SerializeField] private Text consumableCountText;
        [SerializeField] private Text trapCountText;
        [SerializeField] private Text projectilesCountText;
        [SerializeField] private Text projectilesCount2Text;
        [SerializeField] [Header("Slots Level")]
        private Text slot1LevelText;

        [SerializeField] private Text slot2LevelText;
        [SerializeField] private GameObject slot1LevelObject;
        [SerializeField] private GameObject slot2LevelObject;
        [SerializeField] [Header("Slots Button")]
        private Button throwableButton;

        [SerializeField] private Button consumableButton;
        [SerializeField] private Button trapButton;
        [SerializeField] private Button weaponButton;
        [SerializeField] private Button weapon2Button;

        [SerializeField] [Header("Default Slots Sprite")]
        private Sprite throwDefaultSprite;

        [SerializeField] private Sprite consumableDefaultSprite;
        [SerializeField] private Sprite trapDefaultSprite;
        [SerializeField] private Sprite itemDefaultSprite;

        [SerializeField] [Header("Other")] private GameObject selectLayout;
        [SerializeField] private Button selectUnequipButton;
        [SerializeField] private Button selectDropButton;

        /// <summary>
        /// These are exposed only as IObservable through the listener properties; actionSubject
        /// carries slot code plus Selected, and the other two carry an item id.
        /// </summary>
        private readonly ISubject<InventoryDollEvent> actionSubject = new Subject<InventoryDollEvent>();
        private readonly ISubject<string> unequipSubject = new Subject<string>();
        private readonly ISubject<string> dropSubject = new Subject<string>();

        /// <summary>
        /// Set only by Render; the click handlers dereference it, so Render must run before any
        /// slot or pop-up button is clicked.
        /// </summary>
        private Actor currentActor;
        /// <summary>
        /// Slot the pop-up was last opened for; the unequip and drop handlers look up the doll
        /// entry with this DollType, and it changes only when ShiftSelectLayout passes its guards.
        /// </summary>
        private byte currentSelectLayout = DollWeaponLayout;
        
        [UsedImplicitly]
        void Awake()
        {
            // If the remembered slot has no entry or no item, the click does nothing: no sound,
            // and the pop-up stays open.
            selectUnequipButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    var doll = currentActor.Doll?.FirstOrDefault(i => i.DollType == currentSelectLayout);
                    if (doll != null && null != doll.Item)
                    {
                        SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                        
                        // The pop-up is hidden before the id is published.
                        new[] {selectLayout}.NotActive();
                        
                        unequipSubject.OnNext(doll.Item.Id);
                    }
                });
            
            // Same lookup and hiding as unequip; only the subject that receives the id differs.
            selectDropButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    var doll = currentActor.Doll?.FirstOrDefault(i => i.DollType == currentSelectLayout);
                    if (doll != null && null != doll.Item)
                    {
                        SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                        
                        new[] {selectLayout}.NotActive();
                        
                        dropSubject.OnNext(doll.Item.Id);
                    }
                });
            
            // Throwable, trap and consumable pass isTop true, so the pop-up hangs from the top
            // edge; both weapons use the bottom. The event is published even when
            // ShiftSelectLayout returned early, for example for an empty slot.
            throwableButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    ShiftSelectLayout(throwableButton.gameObject, 5, true);
                    actionSubject.OnNext(new InventoryDollEvent(5, Selected));
                
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
            
            trapButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    ShiftSelectLayout(trapButton.gameObject, 7, true);
                    actionSubject.OnNext(new InventoryDollEvent(7, Selected));
                
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
            
            consumableButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    ShiftSelectLayout(consumableButton.gameObject, 6, true);
                    actionSubject.OnNext(new InventoryDollEvent(6, Selected));
                
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
            
            weaponButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    // DollWeaponLayout (1) doubles as the DollType of the first weapon slot.
                    ShiftSelectLayout(weaponButton.gameObject, DollWeaponLayout);
                    actionSubject.OnNext(new InventoryDollEvent(DollWeaponLayout, Selected));
                
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
            
            weapon2Button.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    ShiftSelectLayout(weapon2Button.gameObject, 8);
                    actionSubject.OnNext(new InventoryDollEvent(8, Selected));
                
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
        }

        [UsedImplicitly]
        void Start()
        {
            ShiftSelectLayout(throwableButton.gameObject, DollNoneLayout);
        }

        [UsedImplicitly]
        void OnEnable()
        {
            // Hides the pop-up each time the panel is enabled, so it does not reappear where it
            // was left.
            new[] {selectLayout}.NotActive();
        }

        public void Render(Actor actor)
        {
            // Resetting first means a slot that is missing from actor.Doll, holds no item or has
            // no definition keeps its default sprite and a hidden count.
            Empty();

            // Stored before the null check, so the handlers still have an actor when it has no
            // doll.
            currentActor = actor;
            
            var db = SimpleStorage.Instance.Db;
            var itemStorage = ItemsStorageBehaviour.Instance;

            if (actor.Doll == null)
            {
                return;
            }

            foreach (var item in actor.Doll)
            {
                Image image = null;
                Text itemCountText = null;
                Text levelText = null;
                GameObject levelLayout = null;

                // Mapping: 5 throwable, 7 trap, 6 consumable, 1 first weapon, 8 second weapon.
                // Only weapon slots get a level badge, and any other DollType leaves image null
                // and is skipped.
                if (item.DollType == 5)
                {
                    image = throwableImage;
                    itemCountText = throwableCountText;
                }
                else if (item.DollType == 7)
                {
                    image = trapImage;
                    itemCountText = trapCountText;
                }
                else if (item.DollType == 6)
                {
                    image = consumableImage;
                    itemCountText = consumableCountText;
                }
                else if (item.DollType == DollWeaponLayout)
                {
                    image = weaponImage;
                    itemCountText = projectilesCountText;
                    levelText = slot1LevelText;
                    levelLayout = slot1LevelObject;
                }
                else if (item.DollType == 8)
                {
                    image = weapon2Image;
                    itemCountText = projectilesCount2Text;
                    levelText = slot2LevelText;
                    levelLayout = slot2LevelObject;
                }

                if (null != image && item.Item != null)
                {
                    // Enabled as soon as the slot has an item, before the definition is looked up.
                    new MonoBehaviour[] {itemCountText}.Active();

                    Item it = item.Item;
                    var mItem = db.FindItemDef(item.Item);
                
                    if (mItem != null)
                    {
                    
                        // levelLayout is non-null only for weapon slots. A definition with Level 3
                        // shows "3", and Level 0 hides the badge.
                        if (null != levelLayout && mItem.Level != 0)
                        {
                            levelLayout.SetActive(true);
                            levelText.text = mItem.Level.ToString();
                        }
                        else if (null != levelLayout)
                        {
                            levelLayout.SetActive(false);
                        }
                        
                        image.sprite = itemStorage.IconByDefId(mItem.Id);
                        // Stackable items show their total stack size across actor.Inventory;
                        // other items show this instance's CurrentClipSize.
                        itemCountText.text = it.Stackable(db)
                            ? db.CurrentItemStackSize(mItem, actor.Inventory).ToString()
                            : item.Item.CurrentClipSize.ToString();
                    }

                }
            }
        }

        public void Empty()
        {
            // Hides all counts and both level badges and restores the default sprites; both weapon
            // slots share itemDefaultSprite.
            new MonoBehaviour[]
            {
                throwableCountText, trapCountText, consumableCountText, projectilesCountText, projectilesCount2Text
            }.NotActive();
            new GameObject[] {slot1LevelObject, slot2LevelObject}.NotActive();

            weaponImage.sprite = weapon2Image.sprite = itemDefaultSprite;
            consumableImage.sprite = consumableDefaultSprite;
            throwableImage.sprite = throwDefaultSprite;
            trapImage.sprite = trapDefaultSprite;
        }

        /// <summary>
        /// Records Selected, which ShiftSelectLayout checks to block the pop-up and which every
        /// slot click sends in its event, then tints the backgrounds picked by layout.
        /// </summary>
        public void Select(bool isSelected, int layout = DollNoneLayout)
        {
            Selected = isSelected;
            
            // Any layout not matched below, DollNoneLayout included, targets this default set of
            // four, which leaves out the trap background.
            var images = new[] {throwableBackgroundLayout, consumableBackgroundLayout, weaponBackgroundLayout, weapon2BackgroundLayout}.ToList();
            
            if (layout == DollThrowableLayout)
            {
                images = new[] {throwableBackgroundLayout}.ToList();
            }
            else if (layout == DollConsumableLayout)
            {
                images = new[] {consumableBackgroundLayout}.ToList();
            }
            else if (layout == DollWeaponLayout)
            {
                // The weapon layout covers both weapon backgrounds at once.
                images = new[] {weaponBackgroundLayout, weapon2BackgroundLayout}.ToList();
            }
            else if (layout == DollTrapLayout)
            {
                images = new[] {trapBackgroundLayout}.ToList();
            }
            
            // layout only narrows which backgrounds get the selected colour; deselecting resets
            // the whole default set of four whatever layout is passed.
            if (isSelected)
            {
                images.ForEach(image => { image.color = RichUnity.TryParseColor(SelectedOutlineColor); });
            }
            else
            {
                var otherImages = new[] {throwableBackgroundLayout, consumableBackgroundLayout, weaponBackgroundLayout, weapon2BackgroundLayout}.ToList();
                otherImages.ForEach(image => { image.color = RichUnity.TryParseColor(NormalOutlineColor); });
            }
        }

        public bool Selected { get; private set; }

        /// <summary>
        /// Places and toggles the shared pop-up next to a slot button; it does nothing while
        /// Selected is true, when the slot has no entry or item, or for one specific item id.
        /// </summary>
        private void ShiftSelectLayout(GameObject anchorObject, byte layout = DollNoneLayout, bool isTop = false)
        {
            var doll = currentActor.Doll?.FirstOrDefault(i => i.DollType == layout);
            
            if(Selected || doll == null || doll.Item == null)
            {
                return;
            }

            // This item id never opens the pop-up.
            if (doll.Item.Id == "__wx_mlee")
            {
                return;
            }
                
            var anchorObjectRectTransform = anchorObject.GetComponent<RectTransform>();
            
            var selectLayoutRectTransform = selectLayout.GetComponent<RectTransform>();
                
            // With isTop the pop-up's anchors and pivot sit at y 1 and it is offset −180, so it
            // hangs below the top edge; otherwise they sit at y 0 with +180. Its x follows the
            // button's local x.
            var isTopPos = isTop ? 1 : 0;
            var isTopOffset = isTop ? -180 : 180;
                
            selectLayoutRectTransform.anchorMin = new Vector2(selectLayoutRectTransform.anchorMin.x, isTopPos);
            selectLayoutRectTransform.anchorMax = new Vector2(selectLayoutRectTransform.anchorMax.x, isTopPos);
            selectLayoutRectTransform.pivot = new Vector2(selectLayoutRectTransform.pivot.x, isTopPos);
            selectLayoutRectTransform.anchoredPosition = new Vector2(anchorObjectRectTransform.localPosition.x, isTopOffset);
                
            // A second click on the same slot closes the pop-up; a click on another slot moves it
            // and keeps it open.
            if (selectLayout.activeSelf && currentSelectLayout == layout)
            {
                new[] {selectLayout}.NotActive();
            }
            else
            {
                new[] {selectLayout}.Active();
            }

            currentSelectLayout = layout;
        }

        /// <summary>
        /// Payload of ActionListener: Doll is the slot code (1, 5, 6, 7 or 8) and Selected is the
        /// panel's flag at the moment of the click.
        /// </summary>
        public class InventoryDollEvent
        {
            public InventoryDollEvent(byte doll, bool selected)
            {
                Doll = doll;
                Selected = selected;
            }
            
            public byte Doll { get; private set; }
            public bool Selected { get; private set; }
        }
        
        public IObservable<InventoryDollEvent> ActionListener
        {
            get { return actionSubject; }
        }

        public IObservable<string> UnequipListener
        {
            get { return unequipSubject; }
        }

        public IObservable<string> DropListener
        {
            get { return dropSubject; }
        }
    }
}
