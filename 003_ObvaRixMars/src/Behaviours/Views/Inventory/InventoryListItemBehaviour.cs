/*
 * Shows one inventory row, or an empty slot, with rarity, icon, name, type, count and level, plus
 * use and drop buttons that appear when the row is pressed. Start localises the button labels and
 * wires the row, use and drop clicks; use and drop publish the id stored by Render. PressItem
 * makes the rows act as an accordion: pressing one row closes every sibling row under the same
 * parent. Render and Empty set the isEmpty flag, which keeps the buttons hidden and the click
 * sound silent for empty slots.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.ExtensionMethods;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;
using _ = ObvaRix.Mars.Util._;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    using Actor = ObvaRix.Mars.Engine.Models.World.Actor;
    public class InventoryListItemBehaviour : MonoBehaviour
    {
        [SerializeField] private Button actionButton;
        [SerializeField] private Button dropButton;
        [SerializeField] private Image rarityIcon;
        [SerializeField] private Image iconImage;
        [SerializeField] private Image outlineImage;
        [SerializeField] private Text noticeText;
        [SerializeField] private Text typeText;
        [SerializeField] private Text projectilesCountText;
        [SerializeField] private Image projectilesCountImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Image levelLayout;

        [SerializeField] [Header("Localization")]
        private Text useButtonText;

        [SerializeField] private Text dropButtonText;

        /// <summary>
        /// Exposed through ActionListener and DropListener; both carry currentItemId, which Render
        /// sets.
        /// </summary>
        private readonly ISubject<string> actionSubject = new Subject<string>();
        private readonly ISubject<string> dropSubject = new Subject<string>();
        private Button itemButton;

        private string currentItemId;
        /// <summary>
        /// isPress marks a row that is open; sibling rows clear it in PressItem. isEmpty is set by
        /// Empty and cleared by Render.
        /// </summary>
        private bool isPress;
        private bool isEmpty;

        [UsedImplicitly]
        void Start()
        {
            useButtonText.text = @_.GetString("Use").ToUpper();
            dropButtonText.text = @_.GetString("Drop").ToUpper();

            // The row itself is the button that opens or closes the actions.
            itemButton = GetComponent<Button>();

            itemButton.onClick.AsObservable()
                .Subscribe(_ => { PressItem(); });

            actionButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                    actionSubject.OnNext(currentItemId);
                });

            dropButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                    dropSubject.OnNext(currentItemId);
                });
        }

        public void Render(Actor actor, Item item)
        {
            new MonoBehaviour[] {rarityIcon, typeText, projectilesCountText}.Active();
            // A fresh render starts closed, with no action buttons and no outline.
            new MonoBehaviour[] {actionButton, dropButton, outlineImage}.NotActive();

            var db = SimpleStorage.Instance.Db;
            var itemStorage = ItemsStorageBehaviour.Instance;

            var mItem = db.FindItemDef(item);

            // mItem is used without a null check, so the item must have a definition.
            RarityToken mItemRarity = MetaSettings.Settings.RarityTokens.GetToken(mItem.RootId).Rarity;

            currentItemId = item.Id;

            rarityIcon.sprite = itemStorage.IconByDefRarity(mItemRarity);

            // The count icon is shown only for non-stackable items, whose count is the clip size.
            if (item.Stackable(db))
            {
                new MonoBehaviour[] {projectilesCountImage}.NotActive();
            }
            else
            {
                new MonoBehaviour[] {projectilesCountImage}.Active();
            }
            
            // Stackable items show their total stack across actor.Inventory; others show this
            // instance's CurrentClipSize.
            projectilesCountText.text = item.Stackable(db)
                ? db.CurrentItemStackSize(mItem, actor.Inventory).ToString()
                : item.CurrentClipSize.ToString();

            iconImage.sprite = itemStorage.IconByDefId(mItem.Id);

            noticeText.text = ItemsNamesStorage.GetItemName(mItem.RootId).ToUpper();
            typeText.text = ItemsNamesStorage.GetTypeName(mItem.AudioClip).ToUpper();
            
            var level = mItem.Level;

            // A level of 0 hides the badge; for example, level 2 shows "2".
            if (level != 0)
            {
                new MonoBehaviour[] {levelLayout}.Active();
                levelText.text = level.ToString();
            }
            else
            {
                new MonoBehaviour[] {levelLayout}.NotActive();
            }
            
            // The outline is turned on only for a weapon that IsEmptyWeapon reports as empty.
            isEmpty = false;
            if (item.IsEmptyWeapon(db))
            {
                new MonoBehaviour[] {outlineImage}.Active();
            }
        }

        public void Empty()
        {
            // Name text stays visible and shows the localised "Empty slot" label; the icon sprite
            // is not cleared.
            new MonoBehaviour[]
            {
                actionButton, dropButton, rarityIcon, outlineImage, levelLayout, typeText, projectilesCountText
            }.NotActive();

            noticeText.text = _.GetString("Empty slot").ToUpper();
            isEmpty = true;
        }

        private void PressItem()
        {
            // Closes every sibling under the same parent, each of which is expected to carry this
            // component.
            var childrens = RichTransform.GetChildren(transform.parent);
            foreach (var children in childrens)
            {
                if (children != gameObject)
                {
                    var behaviour = children.GetComponent<InventoryListItemBehaviour>();

                    behaviour.isPress = false;
                    new MonoBehaviour[] {behaviour.actionButton, behaviour.dropButton}.NotActive();
                }
            }

            // Pressing an open row closes it. An empty row toggles isPress but never shows its
            // buttons or plays the sound.
            isPress = !isPress;

            if (isPress && !isEmpty)
            {
                new MonoBehaviour[] {actionButton, dropButton}.Active();
            }
            else
            {
                new MonoBehaviour[] {actionButton, dropButton}.NotActive();
            }

            if (!isEmpty)
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
            }
        }

        public IObservable<string> ActionListener
        {
            get { return actionSubject; }
        }

        public IObservable<string> DropListener
        {
            get { return dropSubject; }
        }
    }
}
