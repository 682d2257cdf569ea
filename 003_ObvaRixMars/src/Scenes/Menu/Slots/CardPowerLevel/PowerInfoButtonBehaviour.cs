/*
 * Opens the assigned info popup on each button click, for as long as this component exists.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation.UINavigation;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerInfoButtonBehaviour : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private UiNavogationItemBehaviour infoPopup;

        private void Reset()
        {
            // The editor fills the button from the same GameObject when the component is added or
            // reset.
            button = GetComponent<Button>();
        }

        void Awake()
        {
            button.OnClickAsObservable().Subscribe(_ =>
            {
                infoPopup.Open();
            }).AddTo(this);
        }
    }
}
