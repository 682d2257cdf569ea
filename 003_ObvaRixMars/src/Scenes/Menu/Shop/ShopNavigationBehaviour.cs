/*
 * Opens the shop and scrolls it to a product section. Its three shortcut buttons target the
 * Currency, Inapp and Consumable sections, and other code can call NavigateTo directly, as
 * ShopItemBehaviour does to send players to Inapp.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopNavigationBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UiNavogationItemBehaviour shopNavigationItem;

        [SerializeField]
        private SetAnchorInShopLayout anchorInShopLayout;

        [SerializeField]
        private Button navigationToSoftButton;

        [SerializeField]
        private Button navigationToHardButtons;

        [SerializeField]
        private Button navigationToMedKitButtons;

        private void Awake()
        {
            navigationToSoftButton.onClick.AsObservable().Subscribe(_ =>
            {
                NavigateTo(ProductType.Currency);
            }).AddTo(this);
            navigationToHardButtons.onClick.AsObservable().Subscribe(_ =>
            {
                NavigateTo(ProductType.Inapp);
            }).AddTo(this);
            navigationToMedKitButtons.onClick.AsObservable().Subscribe(_ =>
            {
                NavigateTo(ProductType.Consumable);
            }).AddTo(this);
        }

        public void NavigateTo(ProductType type)
        {
            // IsOpen is read before Open, so the click sound plays only when the shop was already
            // showing.
            if(shopNavigationItem.IsOpen)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(ObvaRix.Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
            }
            shopNavigationItem.Open();
            // SetAnchor only records the target. The scroll happens over later frames in
            // SetAnchorInShopLayout and is dropped if no active section holds the type.
            anchorInShopLayout.SetAnchor(type);
        }
    }
}
