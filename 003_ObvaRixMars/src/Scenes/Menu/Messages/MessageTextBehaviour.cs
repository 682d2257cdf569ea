/*
 * Shows one message for a second and then hides its GameObject. The message counts as active while
 * its timer subscription exists, which is how the pool finds free entries.
 */
namespace ObvaRix.Mars.Scenes.Menu.Messages
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;
    using ObvaRix.Mars.Util;

    public class MessageTextBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text messageText;

        private readonly TimeSpan messageVisibleDelay = TimeSpan.FromSeconds(1);

        private IDisposable disposable;

        public bool isActiveMessage { get { return this.disposable != null; } }

        private void Reset()
        {
            this.messageText = this.GetComponent<Text>();
        }

        public void SetMessage(string message)
        {
            // Disposing the earlier timer makes a reused message restart its full one-second
            // display instead of hiding early.
            this.disposable.DisposeSafe();

            this.messageText.text = message;
            this.gameObject.SetActive(true);
            // The timer fires once: its value hides the object, and its completion clears the
            // handle so isActiveMessage turns false.
            this.disposable = Observable.Timer(this.messageVisibleDelay).Subscribe(
                _ => { this.gameObject.SetActive(false); },
                () => { this.disposable.DisposeSafe(); this.disposable = null; }
            ).AddTo(this);
        }
    }
}
