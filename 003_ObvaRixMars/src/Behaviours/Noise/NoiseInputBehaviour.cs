/*
 * Receives noise events and passes them on to subscribers. A caller hands NoiseInputArgs to Next,
 * which pushes them through a subject exposed as Listener. Each input carries a string id that can
 * be set in the inspector or at runtime.
 */
using System;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Noise {
    public class NoiseInputBehaviour : MonoBehaviour {
        [SerializeField]
        private string id = "unknown-input";

        /// <summary>
        /// The subject is both the sink for Next and the source behind Listener, so a subscriber
        /// only sees events pushed after it subscribed.
        /// </summary>
        private readonly ISubject<NoiseInputArgs> inputSubject = new Subject<NoiseInputArgs>();

        public void Next(NoiseInputArgs args) {
            inputSubject.OnNext(args);
        }

        public void SetId(string inputId) {
            id = inputId;
        }

        public IObservable<NoiseInputArgs> Listener => inputSubject;

        public string Id => id;

        public class NoiseInputArgs {
            public NoiseInputArgs(string outputId, float strenght, Transform target) {
                OutputId = outputId;
                Strenght = strenght;
                Target = target;
            }

            public string OutputId { get; private set; }
            public float Strenght { get; private set; }
            public Transform Target { get; private set; }
        }
    }
}
