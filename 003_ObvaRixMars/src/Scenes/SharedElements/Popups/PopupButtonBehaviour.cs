/*
 * A single popup button that reports clicks through the Clicked event with its current label text,
 * so listeners tell buttons apart by label. It switches between a default and a yellow colour
 * scheme. Setting Style recolours the background and text every time, even when the value is
 * unchanged, and the yellow scheme also turns off the text shadow.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups {
    public class PopupButtonBehaviour : MonoBehaviour {
        public enum ButtonTypeStyle {
            None = 0x0,
            Yellow
        }

        [SerializeField] private Text buttonText = null;
        [SerializeField] private Button button = null;
        [SerializeField] private Image background = null;
        [SerializeField] private Color defaultColor = default(Color);
        [SerializeField] private Color defaultTextColor = default(Color);
        [SerializeField] private Color yellowButtonColor = default(Color);
        [SerializeField] private Color yellowTextColor = default(Color);
        [SerializeField] private Shadow textShadow = null;

        private ButtonTypeStyle sype;

        public event Action<string> Clicked;

        /// <summary>
        /// Maps to the Button's interactable flag, so an inactive button stays visible but does not
        /// respond to clicks.
        /// </summary>
        public bool IsActive {
            get { return button.interactable; }
            set { button.interactable = value; }
        }

        public ButtonTypeStyle Style {
            get { return sype; }
            set {
                sype = value;
                UpdatedStyle();
            }
        }

        public string ButtonText {
            get { return buttonText.text; }
            set { buttonText.text = value; }
        }

        [UsedImplicitly]
        public void OnClick() {
            // Nothing happens when no listener is attached.
            if (Clicked != null) {
                Clicked(ButtonText);
            }
        }

        private void UpdatedStyle() {
            // None, and any value other than Yellow, falls back to the default colours with the
            // shadow on.
            if (Style == ButtonTypeStyle.Yellow) {
                background.color = yellowButtonColor;
                buttonText.color = yellowTextColor;
                textShadow.enabled = false;
            } else {
                textShadow.enabled = true;
                background.color = defaultColor;
                buttonText.color = defaultTextColor;
            }
        }
    }
}
