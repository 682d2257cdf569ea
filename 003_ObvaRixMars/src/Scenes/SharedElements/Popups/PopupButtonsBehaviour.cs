/*
 * Lays out a popup's row of buttons and forwards the text of each clicked button through
 * ButtonClicked. Button objects are reused: ones placed under this object or created from the
 * prefab stay in the list and are shown again by later AddButton calls. Awake gathers the child
 * buttons and subscribes to each, and every button created later is subscribed the same way, so a
 * click on any listed button reaches ClickOnButton. After each change in which buttons are shown,
 * UpdateSize narrows the container when only one button is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups
{
    public class PopupButtonsBehaviour : MonoBehaviour
    {
        private const float MaxButtonWidth = 500f;
        private const float MaxContainerWidth = 1016f;
        
        [SerializeField] private GameObject buttonPrefab;
        
        public event Action<string> ButtonClicked;
        
        private List<PopupButtonBehaviour> buttons;
        private RectTransform rectTransform;
        
        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            // This overload skips inactive children, so only buttons on active objects form the
            // starting pool.
            buttons = GetComponentsInChildren<PopupButtonBehaviour>().ToList();
            foreach (var button in buttons)
            {
                var localButton = button;
                // AddTo(this) ties the subscription to this component and disposes it when the
                // component is destroyed.
                Observable.FromEvent<string>(x => localButton.Clicked += x, x => localButton.Clicked -= x).Subscribe(ClickOnButton).AddTo(this);
            }
            UpdateSize();
        }

        private PopupButtonBehaviour GetFreeButton()
        {
            // A hidden button counts as free. HideAllButton hides buttons but keeps them in the
            // list, so later popups reuse them before any new button is instantiated.
            var button = buttons.FirstOrDefault(x => !x.gameObject.activeSelf);
            if (button == null)
            {
                var buttonGameObject = Instantiate(buttonPrefab, gameObject.transform, false);
                button = buttonGameObject.GetComponent<PopupButtonBehaviour>();
                Observable.FromEvent<string>(x => button.Clicked += x, x => button.Clicked -= x).Subscribe(ClickOnButton).AddTo(this);
                buttons.Add(button);
            }

            return button;
        }
        
        public void AddButton(ButtonConfig buttonConfig)
        {
            var button = GetFreeButton();
            button.ButtonText = buttonConfig.Text;
            button.Style = buttonConfig.Style;
            button.gameObject.SetActive(true);
            UpdateSize();
        }
        
        public void HideAllButton()
        {
            foreach (var button in buttons)
            {
                button.gameObject.SetActive(false);
            }
            UpdateSize();
        }

        private void ClickOnButton(string buttonText)
        {
            if (ButtonClicked != null)
            {
                ButtonClicked(buttonText);
            }
        }
        
        private void UpdateSize()
        {
            float width = MaxContainerWidth;
            // Example: two active buttons keep the width at 1016 and one active button gives 500.
            // With no active buttons the width also stays 1016.
            if (buttons.Count(x => x.gameObject.activeSelf) == 1)
            {
                width = MaxButtonWidth;
            }

            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        }
        
        public void UpdateContentType(PopupBehaviour.PopupType contenType)
        {
            // While DisableButtons is set, every current button gets IsActive false. Buttons added
            // after this call are not updated until it runs again.
            bool isActive = !contenType.HasFlag(PopupBehaviour.PopupType.DisableButtons);
            foreach (var popupButtonBehaviour in buttons)
            {
                popupButtonBehaviour.IsActive = isActive;
            }
        }
        
        public class ButtonConfig
        {
            public readonly PopupButtonBehaviour.ButtonTypeStyle Style;
            public readonly string Text;
            
            /// <summary>
            /// Style defaults to None when only the text is given.
            /// </summary>
            public ButtonConfig(string text, PopupButtonBehaviour.ButtonTypeStyle style = PopupButtonBehaviour.ButtonTypeStyle.None)
            {
                Text = text;
                Style = style;
            }
        }
    }
}
