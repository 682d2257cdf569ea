/*
 * Shows short text messages from a pool of MessageTextBehaviour children. A message that is no
 * longer active is reused; otherwise a new one is instantiated from the prefab and kept in the
 * pool. Callers reach the controller through the static Instance set in Awake.
 */
namespace ObvaRix.Mars.Scenes.Menu.Messages
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using ObvaRix.Mars.Util;

    public class MessageControllerBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject messagePrefab;

        private readonly List<MessageTextBehaviour> messageTextBehaviours = new List<MessageTextBehaviour>();

        public static MessageControllerBehaviour Instance
        {
            get;
            private set;
        }

        private void Awake()
        {
            // Only the first instance to wake registers itself, and later ones leave the existing
            // Instance in place.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ShowMessage(string text)
        {
            MessageTextBehaviour message = this.GetFreeMesage();
            message.SetMessage(text);
        }

        public void ShowDevelopMessage(string text)
        {
            WxDebug.Apply(() => this.ShowMessage(text));
        }

        /// <summary>
        /// Instantiating with worldPositionStays false keeps the prefab's local layout under this
        /// object. A spawned object without the component is not added to the pool, and null is
        /// returned.
        /// </summary>
        private MessageTextBehaviour GetFreeMesage()
        {
            MessageTextBehaviour message = this.messageTextBehaviours.FirstOrDefault(x => !x.isActiveMessage);
            if (null == message)
            {
                GameObject messageObject = Instantiate(this.messagePrefab, this.gameObject.transform, false);
                message = messageObject.GetComponent<MessageTextBehaviour>();
                if (message != null)
                {
                    this.messageTextBehaviours.Add(message);
                }
            }

            return message;
        }
    }
}
