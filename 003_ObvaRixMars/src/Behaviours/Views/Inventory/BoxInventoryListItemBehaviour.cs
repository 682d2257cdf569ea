/*
 * Renders one item cell in a drop-box inventory list and reports clicks on it. Render looks up the
 * item's definition in the shared database and fills in the level badge, the clip count or the
 * empty-weapon outline, the name, type, icon and rarity icon. It also stores the box id and the
 * item for later clicks. The button subscription made in Awake sends those stored ids through
 * ActionListener and plays a click sound, so Render must have run before the first click.
 */
using System;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World.ExtensionMethods;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class BoxInventoryListItemBehaviour : MonoBehaviour
    {
        [SerializeField] private Button layoutButton;
        [SerializeField] private Image rarityIcon;
        [SerializeField] private Image iconImage;
        [SerializeField] private Text projectilesCountText;
        [SerializeField] private Image outlineImage;
        [SerializeField] private Text noticeText;
        [SerializeField] private Text typeText;
        [SerializeField] private Image projectilesCountImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Image levelLayout;
        /// <summary>
        /// Set by Render and read by the click handler at click time, so a click always reports the
        /// most recently rendered box.
        /// </summary>
        private string currentDropBoxId;

        private Item currentItem;
        /// <summary>
        /// Awake pushes one event per click into this subject, and ActionListener exposes it only
        /// as an observable.
        /// </summary>
        private readonly ISubject<BoxInventoryListArgs> actionSubject = new Subject<BoxInventoryListArgs>();
        
        /// <summary>
        /// Click payload that pairs the drop box id with the id of the item shown in the cell.
        /// </summary>
        public class BoxInventoryListArgs
        {
            public const string UnboxedId = "__wx_unboxed";

            public BoxInventoryListArgs(string dropBoxId, string itemId)
            {
                DropBoxId= dropBoxId;
                ItemId = itemId;
            }

            public string DropBoxId { get; private set; }

            public string ItemId { get; private set; }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // The handler reads the fields when the click happens, not when it subscribes, so
            // re-rendering the cell changes what later clicks report.
            layoutButton.onClick.AsObservable().Subscribe(_ =>
            {
                actionSubject.OnNext(new BoxInventoryListArgs(currentDropBoxId, currentItem.Id));
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
            });
        }

        public void Render(string dropBoxId, Item item)
        {
            // Visibility is reset first so a reused cell does not keep the outline or hidden texts
            // from the previous item.
            GameObjects.Active(typeText, projectilesCountText);
            GameObjects.NotActive(outlineImage);

            var itemsStorageBehaviour = ItemsStorageBehaviour.Instance;
            var db = SimpleStorage.Instance.Db;
            var itemDef = db.FindItemDef(item);
            // With no definition the method stops here, leaving texts, icons and the stored ids as
            // the previous render set them.
            if (itemDef == null)
                return;

            var level = itemDef.Level;
            // The badge is hidden for level 0, but the text is still written.
            levelLayout.gameObject.SetActive(level != 0);
            levelText.text = level.ToString();

            // Only a non-empty weapon shows a clip count, and only when its kind is "weapon". An
            // empty weapon gets the outline instead.
            if (!item.IsEmptyWeapon(db))
            {
                projectilesCountText.text = item.CurrentClipSize.ToString();
                if (itemDef.Kind == "weapon")
                    GameObjects.Active(projectilesCountText);
                else
                    GameObjects.NotActive(projectilesCountText);
                
                GameObjects.NotActive(outlineImage);
            }
            else
            {
                GameObjects.Active(outlineImage);
                GameObjects.NotActive(projectilesCountText);
            }

            noticeText.text = ItemsNamesStorage.GetItemName(itemDef.RootId).ToUpper();
            typeText.text = ItemsNamesStorage.GetTypeName(itemDef.AudioClip).ToUpper();

            currentDropBoxId = dropBoxId;
            currentItem = item;

            iconImage.sprite = itemsStorageBehaviour.IconByDefId(itemDef.RootId);

            TokenModelDef token = MetaSettings.Settings.RarityTokens.GetToken(itemDef.RootId);
            // With no rarity token the rarity sprite is not replaced and keeps whatever it showed
            // before.
            if (token != null)
            {
                rarityIcon.sprite = itemsStorageBehaviour.IconByDefRarity(token.Rarity);
            }
        }

        public IObservable<BoxInventoryListArgs> ActionListener => actionSubject;

    }
}
