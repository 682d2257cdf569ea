/*
 * Displays one shop product and handles its purchase. Assigning CurrentItem refreshes the badges,
 * title, icon and price. The price first shows a local label, then the store's price once it
 * arrives for real-money products. BuyItem picks a path from the product type, its currency and
 * the player's hard-currency balance. The paths are a chest confirmation popup, a
 * need-more-currency popup leading to the in-app section, a direct purchase, or a generic
 * are-you-sure popup. ShopManager performs the purchase itself.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopItemBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Store price lookup for the current item, swapped out by UpdatedGettingPrice whenever the
        /// item changes.
        /// </summary>
        private IDisposable gettingPrice;
        [SerializeField]
        private Text title;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Image hitImage;

        [SerializeField]
        private Image saveImage;

        [SerializeField]
        private Text saveText;

        private ShopElementIdentificator currentItem;

        /// <summary>
        /// Null until first assigned; BuyItem does nothing while it is null.
        /// </summary>
        public ShopElementIdentificator CurrentItem
        {
            get { return currentItem; }
            set
            {
                currentItem = value;
                UpdatedItem(value);
            }
        }

        private void UpdatedItem(ShopElementIdentificator value)
        {
            // hitImage, saveImage, saveText and priceText are optional and null-checked, but title
            // and image are used unconditionally and must be assigned.
            if (null != hitImage)
            {
                hitImage.gameObject.SetActive(value.Product.Hit);
            }

            if (null != saveImage)
            {
                // The save badge shows only for a positive Save. The translated format is
                // upper-cased both before and after the percentage is inserted.
                saveImage.gameObject.SetActive(value.Product.Save > 0);
                if (null != saveText)
                {
                    saveText.text = string.Format(_.GetString("Save {0}%").ToUpper(), value.Product.Save)
                        .ToUpper();
                }
            }

            if (null != priceText)
            {
                // The locally formatted cost fills the label at once, so it has a value while the
                // store query runs.
                priceText.text = value.Product.Currency.GetPriceLabel(value.Product.Cost);
                IDisposable getting = null;
                if (value.Product.Currency == Currency.Real)
                {
                    getting = Store.GetProductPrice(value.Product.Id)
                        .Subscribe(x =>
                            {
                                // The label may have been destroyed or the store may return null;
                                // in both cases the local label stays.
                                if (priceText != null && x != null)
                                {
                                    priceText.text = x;
                                }
                            },
                            ex => { WxLogger.Err(ex); })
                        .AddTo(this);
                }

                // Called even with null, so the previous item's lookup is disposed and cannot
                // overwrite this item's price.
                UpdatedGettingPrice(getting);
            }

            title.text = Strings.GetTitleShopItem(value.Product).ToUpper();
            image.sprite = MenuItemStorageBehaviour.Instance.GetShopIcon(value);
        }

        [UsedImplicitly]
        public void BuyItem()
        {
            var item = CurrentItem;
            if (item == null)
            {
                return;
            }

            // Chests always go through the buy-box popup. For example, with 40 hard currency and a
            // chest costing 50 hard, confirming leads to the need-more-currency popup. Confirming
            // that navigates to the Inapp section, and nothing is bought.
            if (item.ProductType == ProductType.Chest)
            {
                if (item.Product.Currency == Currency.Hard &&  MetaManager.Instance.MetaData.Hard < item.Product.Cost)
                {
                    RootMenuNavigationBehaviour.Instance.BuyBoxPopupBehaviour.BuyBox(item)
                        .Where(x => x)
                        .Subscribe(_ =>
                        {
                            RootMenuNavigationBehaviour.Instance.NeedMoreCurrencyPopupBehaviour
                                .GoToShop(ProductType.Inapp)
                                .Where(x => x)
                                .Subscribe(x => { RootMenuNavigationBehaviour.Instance.ShopNavigationBehaviour
                                                        .NavigateTo(ProductType.Inapp);});
                        });
                    return;
                }else
                {
                    RootMenuNavigationBehaviour.Instance.BuyBoxPopupBehaviour.BuyBox(item)
                        .Where(x => x)
                        .Subscribe(x =>
                        {
                            ShopManager.Instance.BuyItem(item.Product);
                        }, 
                        ex => { WxLogger.Err(ex); });
                } 
            } else if (item.Product.Currency == Currency.Hard && MetaManager.Instance.MetaData.Hard < item.Product.Cost)
            {
                // A non-chest item paid in unaffordable hard currency is never bought here; the
                // player is only offered the way to the in-app section. This check comes before
                // the Inapp branch, so it applies to in-app items too.
                RootMenuNavigationBehaviour.Instance.NeedMoreCurrencyPopupBehaviour
                    .GoToShop(ProductType.Inapp)
                    .Where(x => x)
                    .Subscribe(x => { RootMenuNavigationBehaviour.Instance.ShopNavigationBehaviour
                                            .NavigateTo(ProductType.Inapp);});
            } else if (item.ProductType == ProductType.Inapp)
            {
                // In-app products are bought straight away, with no confirmation popup.
                ShopManager.Instance.BuyItem(item.Product);
            }
            else
            {
                // Any other item asks for confirmation. MakeSure receives the same upper-cased Yes
                // label as the second button, together with the purchase callback.
                RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu,
                popup =>
                {
                    popup.InitButtons(
                        new PopupButtonsBehaviour.ButtonConfig(_.GetString("No thanks").ToUpper(),
                                                                PopupButtonBehaviour.ButtonTypeStyle.None),
                        new PopupButtonsBehaviour.ButtonConfig(_.GetString("Yes").ToUpper(),
                                                                PopupButtonBehaviour.ButtonTypeStyle.Yellow)
                    );
                    popup.TitleText = _.GetString("Are you sure?").ToUpper();
                    popup.BodyText = _.GetString("Are you sure you want to make purchase?");
                },
                _.GetString("Yes").ToUpper(),
                () =>
                {
                    ShopManager.Instance.BuyItem(item.Product);
                });
                // Only this branch plays the click sound.
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            }
        }

        private void UpdatedGettingPrice(IDisposable newGetting)
        {
            if (gettingPrice != null)
            {
                gettingPrice.Dispose();
                gettingPrice = null;
            }

            gettingPrice = newGetting;
        }
    }
}
