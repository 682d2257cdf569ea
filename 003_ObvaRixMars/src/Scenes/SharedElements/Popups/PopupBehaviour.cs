/*
 * A popup view whose Open shows it through SharedUiPresenterBehaviour and returns a fresh Subject.
 * That Subject emits the name of the clicked button, or null after an outside tap. A successful
 * Close completes the Subject and disposes every handler registered with AddHandler. PopupType
 * flags decide whether the spinner shows and how the buttons area is set up, and InitButtons sets
 * WithOutButtons when it gets no buttons. Only one result stream is held at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups {
    public class PopupBehaviour : MonoBehaviour {
        /// <summary>
        /// Flags can be combined; CurrentPopupType refreshes the view only when the combined value
        /// actually changes.
        /// </summary>
        [Flags]
        public enum PopupType {
            None = 0,
            WithOutButtons = 0x01,
            WithSpiner = 0x02,
            DisableButtons = 0x04
        }

        /// <summary>
        /// Disposables that live as long as one showing of the popup; they are released when Close
        /// hides the view.
        /// </summary>
        private readonly List<IDisposable> trigers = new List<IDisposable>();

        private Subject<string> popupResult;
        [SerializeField] private PopupButtonsBehaviour buttonsBehaviour = null;

        [SerializeField] private Image spiner = null;
        [SerializeField] private Text titleText = null;
        [SerializeField] private Text bodyText = null;

        private PopupType popupType;

        public IObservable<string> PopupResult { get { return popupResult; } }

        public WxScene Scene { get; set; }
        public bool OutSideTapClose { get; set; }

        public bool CloseOnAnyButton { get; set; }

        public string TitleText {
            get { return titleText.text; }
            set { titleText.text = value; }
        }

        public string BodyText {
            get { return bodyText.text; }
            set { bodyText.text = value; }
        }

        public PopupType CurrentPopupType {
            get { return popupType; }
            set {
                if (popupType != value) {
                    popupType = value;
                    UpdateContentType(popupType);
                }
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void Awake() {
            // Subscribed once for the component's lifetime; clicks that come while no result
            // stream exists, before Open or after Close, are ignored.
            Observable.FromEvent<string>(x => buttonsBehaviour.ButtonClicked += x,
                    x => buttonsBehaviour.ButtonClicked -= x)
                .Subscribe(button => {
                    if (popupResult != null) {
                        try {
                            // An exception thrown by a subscriber during OnNext is sent as OnError
                            // on the same stream, and the popup still closes when CloseOnAnyButton
                            // is set.
                            popupResult.OnNext(button);
                        } catch (Exception x) {
                            popupResult.OnError(x);
                        } finally {
                            if (CloseOnAnyButton) {
                                Close();
                            }
                        }
                    }
                });
        }

        private void UpdateContentType(PopupType contenType) {
            bool contentSpiner = contenType.HasFlag(PopupType.WithSpiner);
            spiner.gameObject.SetActive(contentSpiner);

            buttonsBehaviour.UpdateContentType(contenType);
        }

        public void InitButtons(params string[] buttonNames) {
            // Each plain name becomes a default ButtonConfig.
            InitButtons(buttonNames.Select(x => new PopupButtonsBehaviour.ButtonConfig(x)).ToArray());
        }

        public void InitButtons(params PopupButtonsBehaviour.ButtonConfig[] buttons) {
            buttonsBehaviour.HideAllButton();
            foreach (PopupButtonsBehaviour.ButtonConfig config in buttons) {
                buttonsBehaviour.AddButton(config);
            }

            // An empty list sets WithOutButtons and a non-empty one clears it, leaving the other
            // flags as they are.
            if (buttons.Length == 0) {
                CurrentPopupType |= PopupType.WithOutButtons;
            } else {
                CurrentPopupType &= ~PopupType.WithOutButtons;
            }
        }

        public void Close() {
            // Handlers are released only when HideView reports success; otherwise they and the
            // result stream stay as they are.
            if (SharedUiPresenterBehaviour.HideView(Scene, gameObject)) {
                ReleaseHandlers();
            }
        }

        public IObservable<string> Open() {
            // A stream left over from an earlier Open is disposed without being completed.
            if (popupResult != null) {
                popupResult.Dispose();
            }

            popupResult = new Subject<string>();

            // If the presenter does not show the view, Close runs straight away.
            bool result = SharedUiPresenterBehaviour.PresetView(Scene, gameObject);
            if (!result) {
                Close();
            }

            return popupResult;
        }

        public void AddHandler(IDisposable disposable) {
            trigers.Add(disposable);
        }

        /// <summary>
        /// Handlers are disposed first, then the result stream is completed, disposed and dropped,
        /// so the next showing needs a new Open.
        /// </summary>
        private void ReleaseHandlers() {
            foreach (IDisposable trigerse in trigers) {
                trigerse.DisposeSafe();
            }

            trigers.Clear();

            if (popupResult != null) {
                popupResult.OnCompleted();
                popupResult.Dispose();
            }

            popupResult = null;
        }

        [UsedImplicitly]
        public void TapOutside() {
            // Acts only when OutSideTapClose is set; null stands for a dismissal without a button,
            // and the popup closes even if a subscriber throws.
            if (OutSideTapClose) {
                try {
                    popupResult.OnNext(null);
                } catch (Exception x) {
                    popupResult.OnError(x);
                } finally {
                    Close();
                }
            }
        }
    }
}
