using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// The popup that offers to skip a box's opening time: for its cost in hard, or, when an ad is
    /// ready, for an ad that takes part of the time off.
    /// </summary>
    public class SkipPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private Text costText;

        [Header("Buttons")]
        [SerializeField]
        private Button hardButton;

        [SerializeField]
        private Button adButton;

        [SerializeField]
        private Button[] closePopupButtons;

        private BoxDef box;

        private int cost;

        /// <summary>
        /// The box whose ad is being watched; any ad's end clears it, so only this popup's ad skips.
        /// </summary>
        private BoxDef adBox;

        private void Awake()
        {
            UnityAdsBehaviour.Instance.ShowListener.Subscribe(watched =>
            {
                if (watched && adBox != null)
                {
                    MetaManager.Instance.SkipBoxViaAdAsync(adBox).Subscribe(_ => { }, WxLogger.Err);
                }

                adBox = null;
            }).AddTo(this);
            hardButton.OnClickAsObservable().Subscribe(_ => SkipByHard()).AddTo(this);
            adButton.OnClickAsObservable().Subscribe(_ => SkipViaAd()).AddTo(this);
            foreach (var button in closePopupButtons)
            {
                button.OnClickAsObservable().Subscribe(_ => Close()).AddTo(this);
            }
        }

        public void Skip(BoxDef value)
        {
            box = value;
            Open();
            adButton.gameObject.SetActive(UnityAdsBehaviour.Instance.Ready);
            MetaManager.Instance.GetSkipCostAsync(value).Subscribe(x =>
            {
                cost = x.Cost;
                costText.text = Strings.GetFormatedNumber(x.Cost);
            }, WxLogger.Err).AddTo(this);
        }

        /// <summary>
        /// Without enough hard the need-more-currency popup takes this one's place.
        /// </summary>
        private void SkipByHard()
        {
            if (MetaManager.Instance.MetaData.Hard < cost)
            {
                RootMenuNavigationBehaviour.Instance.NavigateToShopViaPopup(ProductType.Inapp);
                return;
            }

            MetaManager.Instance.SkipBoxByHardAsync(box).Subscribe(_ => { }, WxLogger.Err);
            Close();
        }

        private void SkipViaAd()
        {
            adBox = box;
            UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.BoxOpenning);
            Close();
        }
    }
}
