/*
 * Opens the shop on a configured product type when its button is clicked; the subscription is
 * disposed along with this component's GameObject.
 */
namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    using Models.Shop;
    using Scenes.Menu.Navigation;
    using UI = UnityEngine.UI;
    using UnityEngine;
    using UniRx;

    public class GoToShopButtonBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UI.Button goToShopButton;

        [SerializeField]
        private ProductType type;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, picking up the
        /// Button on the same GameObject.
        /// </summary>
        private void Reset()
        {
            goToShopButton = GetComponent<UI.Button>();
        }

        private void Awake()
        {
            goToShopButton.OnClickAsObservable()
                .Subscribe(_ => { RootMenuNavigationBehaviour.Instance.ShopNavigationBehaviour.NavigateTo(type); })
                .AddTo(this);
        }
    }
}
