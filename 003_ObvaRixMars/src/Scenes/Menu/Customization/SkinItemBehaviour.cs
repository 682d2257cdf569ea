/*
 * Shows one selectable skin tile in the customization menu and writes the picked skin into the
 * Data member inherited from MetaReflectorBehaviour. Every live tile joins a static list on Awake
 * and leaves it on OnDestroy, so marking one tile selected clears the flag on every other tile.
 * Selection is single across all registered tiles, whatever their skin type. SetSkin fills the
 * tile's sprite and gold icon, then re-checks every registered tile against Data. After that
 * check, a tile is selected when its skin's value for its own type equals the value stored in
 * Data. ClickOnSkin writes Data directly and marks its own tile selected.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
    public class SkinItemBehaviour : MetaReflectorBehaviour
    {
        /// <summary>
        /// The selected background is white at 0.24 alpha, double the 0.12 used when unselected.
        /// </summary>
        private static readonly Color SelectedColor = new Color(1, 1, 1, 0.24f);
        private static readonly Color UnselectedColor = new Color(1, 1, 1, 0.12f);

        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image skinImage;
        [SerializeField] private Image goldIconImage;
        [SerializeField] private Image selectedImage;

        private bool selected;

        /// <summary>
        /// Assigning this property always restyles the tile. Assigning true also walks the registry
        /// and sets false on the others, which restyle themselves without cascading further.
        /// </summary>
        private bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                UpdateSelected();
            }
        }

        private SkinDef skin;
        /// <summary>
        /// This list is shared by every instance and is the only link between tiles. An entry is
        /// removed only when its tile's OnDestroy runs.
        /// </summary>
        private static readonly List<SkinItemBehaviour> SkinsItems = new List<SkinItemBehaviour>();

        private void Awake()
        {
            // The Contains guard keeps a tile from being listed twice, so the walks below visit it
            // once.
            if (!SkinsItems.Contains(this))
            {
                SkinsItems.Add(this);
            }
        }

        private void OnDestroy()
        {
            if (SkinsItems.Contains(this))
            {
                SkinsItems.Remove(this);
            }
        }

        [UsedImplicitly]
        public void ClickOnSkin()
        {
            // Only the slot matching skin.Type is written, and only when that slot holds a value.
            // A Head skin with no HeadSkin still becomes selected below, but Data is left
            // unchanged.
            switch (skin.Type)
            {
                case SkinType.Head:
                    if (skin.HeadSkin.HasValue)
                    {
                        Data.Head = skin.HeadSkin.Value;
                    }

                    break;
                case SkinType.Legs:
                    if (skin.LegsSkin.HasValue)
                    {
                        Data.Legs = skin.LegsSkin.Value;
                    }

                    break;
                case SkinType.Body:
                    if (skin.BodySkin.HasValue)
                    {
                        Data.Body = skin.BodySkin.Value;
                    }

                    break;
                case SkinType.Spray:
                    if (skin.SpraySkin.HasValue)
                    {
                        Data.Spray = skin.SpraySkin.Value;
                    }

                    break;
            }

            // Selection comes after Data is written, and it deselects tiles of every type, not
            // only tiles of the same type.
            Selected = true;

            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
        }

        /// <summary>
        /// The collection passes null to clear a reused tile. In that case the sprite and gold icon
        /// keep their old values, and only the selection is recomputed, which ends false.
        /// </summary>
        public void SetSkin(SkinDef skinValue)
        {
            skin = skinValue;
            if (skin != null)
            {
                switch (skin.Type)
                {
                    case SkinType.Head:
                        skinImage.sprite = MenuItemStorageBehaviour.Instance.GetSkinTypeIcon(skin.HeadSkin);
                        break;
                    case SkinType.Legs:
                        skinImage.sprite = MenuItemStorageBehaviour.Instance.GetSkinTypeIcon(skin.LegsSkin);
                        break;
                    case SkinType.Body:
                        skinImage.sprite = MenuItemStorageBehaviour.Instance.GetSkinTypeIcon(skin.BodySkin);
                        break;
                    case SkinType.Spray:
                        skinImage.sprite = MenuItemStorageBehaviour.Instance.GetSkinTypeIcon(skin.SpraySkin);
                        break;
                }

                // The gold icon is shown exactly when the skin cannot be used yet.
                goldIconImage.gameObject.SetActive(!skin.CanUse);
            }
            // This re-checks every registered tile, not just this one. Filling n tiles one after
            // another therefore runs about n×n checks.
            AllSyncValueUpdate();
        }

        private void UpdateSelected()
        {
            if (Selected)
            {
                UnSelectedOthers();
            }
            UpdateStyle();
        }

        private void UnSelectedOthers()
        {
            foreach (var skinItem in SkinsItems)
            {
                if (skinItem != this)
                {
                    skinItem.Selected = false;
                }
            }
        }

        private void UpdateStyle()
        {
            backgroundImage.color = Selected ? SelectedColor : UnselectedColor;
            selectedImage.gameObject.SetActive(Selected);
        }

        private static void AllSyncValueUpdate()
        {
            foreach (var skinItem in SkinsItems)
            {
                SyncValueUpdate(skinItem);
            }
        }

        /// <summary>
        /// Selection is derived from Data rather than kept per tile. Example: a Legs tile with
        /// LegsSkin 3 is selected while Data.Legs is 3, and becomes unselected once Data.Legs is 5.
        /// The HasValue checks stop a tile whose slot is empty from ever counting as a match.
        /// </summary>
        private static void SyncValueUpdate(SkinItemBehaviour item)
        {
            if (item.skin == null)
            {
                item.Selected = false;
                return;
            }

            if (item.skin.Type == SkinType.Head && (item.Data.Head == item.skin.HeadSkin && item.skin.HeadSkin.HasValue))
            {
                item.Selected = true;
                return;
            }

            if (item.skin.Type == SkinType.Legs && (item.Data.Legs == item.skin.LegsSkin && item.skin.LegsSkin.HasValue))
            {
                item.Selected = true;
                return;
            }

            if (item.skin.Type == SkinType.Body && (item.Data.Body == item.skin.BodySkin && item.skin.BodySkin.HasValue))
            {
                item.Selected = true;
                return;
            }

            if (item.skin.Type == SkinType.Spray &&
                (item.Data.Spray == item.skin.SpraySkin && item.skin.SpraySkin.HasValue))
            {
                item.Selected = true;
                return;
            }

            item.Selected = false;
        }
    }
}
