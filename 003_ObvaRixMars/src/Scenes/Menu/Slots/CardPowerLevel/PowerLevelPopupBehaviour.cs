/*
 * Popup that explains how many collection points each card rarity gives. Close buttons are wired
 * once in Awake. Every Open first rewrites the texts from the current meta settings and then opens
 * through the navigation base class. The inspector-assigned RarityInfo entries bind each rarity to
 * a title and an info label.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerLevelPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Button[] closeButtons;
        [SerializeField] private List<RarityInfo> rarityInfos = new List<RarityInfo>();

        void Awake()
        {
            foreach (var close in closeButtons)
            {
                // Any number of close buttons can be listed; each one closes this popup, and the
                // subscription ends with the component.
                close.OnClickAsObservable().Subscribe(_ => { Close(); }).AddTo(this);
            }
        }

        public override void Open()
        {
            // Texts are refreshed before opening, so they use the point values from the settings
            // at that moment.
            UpdateText();
            base.Open();
        }

        private void UpdateText()
        {
            var common = MetaSettings.Settings.CommonSettings.CommonCardPower;
            var uncommon = MetaSettings.Settings.CommonSettings.UncommonCardPower;
            var rare = MetaSettings.Settings.CommonSettings.RareCardPower;

            // Only entries with Common, Uncommon or Rare are filled; an entry with any other
            // rarity keeps its existing text.
            foreach (var rarityInfo in rarityInfos)
            {
                if (rarityInfo.Rarity == RarityToken.Common)
                {
                    rarityInfo.TitleText.text = @_.GetString("Common").ToUpper();
                    rarityInfo.InfoText.text = string.Format("- <color='#FFBE27'>{0}</color> {1}", Mars.Settings.Strings.GetFormatedNumber(common), @_.GetString("Collection points").ToUpper());
                }
                else if (rarityInfo.Rarity == RarityToken.Uncommon)
                {
                    rarityInfo.TitleText.text = @_.GetString("Uncommon").ToUpper();
                    rarityInfo.InfoText.text = string.Format("- <color='#FFBE27'>{0}</color> {1}", Mars.Settings.Strings.GetFormatedNumber(uncommon), @_.GetString("Collection points").ToUpper());
                }
                else if (rarityInfo.Rarity == RarityToken.Rare)
                {
                    rarityInfo.TitleText.text = @_.GetString("Rare").ToUpper();
                    rarityInfo.InfoText.text = string.Format("- <color='#FFBE27'>{0}</color> {1}", Mars.Settings.Strings.GetFormatedNumber(rare), @_.GetString("Collection points").ToUpper());
                }
            }
        }

        [Serializable]
        public class RarityInfo
        {
            [SerializeField] private Text titleText;
            [SerializeField] private Text infoText;
            [SerializeField] private RarityToken rarity;

            public Text TitleText { get { return titleText; } }
            public Text InfoText { get { return infoText; } }
            public RarityToken Rarity { get { return rarity; } }
        }
    }
}
