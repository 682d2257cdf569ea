/*
 * Switches the splash screen between two layouts: a message panel for the Message, ReleaseNotes
 * and UpdateAvailable view types, and the logo, character image and loading slider for every other
 * type. Render shows one group and hides the other, and only for the message types does it pass
 * the type and optional wrapper on to the message panel. ViewType and CloseListener are read
 * straight from that panel.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Root {
    public class SplashLayoutBehaviour : MonoBehaviour {
        [SerializeField] private GameObject logoImage = null;
        [SerializeField] private GameObject manImage = null;
        [SerializeField] private GameObject loadingSlider = null;
        [SerializeField] private MessagesViewBehaviour messagesBehaviour = null;

        // ReSharper disable once UnusedMember.Global
        public void Render(MessageViewType type, MessagesWrapper wrapper = null) {
            if (type == MessageViewType.Message) {
                GameObjects.Active(messagesBehaviour);
                GameObjects.NotActive(logoImage, manImage, loadingSlider);
                messagesBehaviour.Render(type, wrapper);
                return;
            }

            // Gives the same result as the Message branch; the wrapper passed on may be null when
            // the caller relies on the default.
            if (type == MessageViewType.ReleaseNotes || type == MessageViewType.UpdateAvailable) {
                GameObjects.Active(messagesBehaviour);
                GameObjects.NotActive(logoImage, manImage, loadingSlider);
                messagesBehaviour.Render(type, wrapper);
                return;
            }

            // Any other view type ends here: the message panel is hidden without its Render being
            // called.
            GameObjects.Active(logoImage, manImage, loadingSlider);
            GameObjects.NotActive(messagesBehaviour);
        }

        public MessageViewType ViewType {
            get { return messagesBehaviour.ViewType; }
        }

        public IObservable<Unit> CloseListener {
            get { return messagesBehaviour.CloseListener; }
        }
    }
}
