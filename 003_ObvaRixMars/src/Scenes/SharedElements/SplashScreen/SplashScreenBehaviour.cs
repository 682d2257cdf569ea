/*
 * Fades a splash overlay in or out over a quarter second and reports the end through an
 * observable. The scene's instance registers itself in Awake as Instance. Each subscription to
 * AnimateSplashScreen runs one Fade and receives the given value when it ends.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.SharedElements.SplashScreen
{
    /// <summary>
    /// The loading splash that fades in and out around scene loads.
    /// </summary>
    public class SplashScreenBehaviour : MonoBehaviour
    {
        private const float FadeSeconds = 0.25f;

        [SerializeField]
        private GameObject splashLayout;

        public static SplashScreenBehaviour Instance { get; private set; }

        public IObservable<Unit> AnimateSplashScreen(bool show)
        {
            return AnimateSplashScreen(show, Unit.Default);
        }

        /// <summary>
        /// Emits the given value once the fade is over, then completes.
        /// </summary>
        public IObservable<T> AnimateSplashScreen<T>(bool show, T value)
        {
            return Observable.FromMicroCoroutine<T>((observer, cancellation) => Fade(show, value, observer, cancellation));
        }

        [UsedImplicitly]
        private void Awake()
        {
            Instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Clears Instance only when it still points here, so destroying an older splash does
            // not unset a newer one.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private IEnumerator Fade<T>(bool show, T value, IObserver<T> observer, CancellationToken cancellation)
        {
            var group = splashLayout != null ? splashLayout.GetComponent<CanvasGroup>() : null;
            // The layout is turned on before fading in and off only after fading out, so the
            // overlay stays visible for the whole fade.
            if (show && splashLayout != null)
            {
                splashLayout.SetActive(true);
            }

            for (var passed = 0f; passed < FadeSeconds; passed += Time.deltaTime)
            {
                // On cancellation the coroutine stops without emitting or completing, leaving
                // alpha wherever it was.
                if (cancellation.IsCancellationRequested)
                {
                    yield break;
                }

                if (group != null)
                {
                    // Example: with 0.1 s frames, showing sets alpha to 0, 0.4 and 0.8, and the
                    // line after the loop then snaps it to 1.
                    group.alpha = show ? passed / FadeSeconds : 1f - passed / FadeSeconds;
                }
                yield return null;
            }

            if (group != null)
            {
                group.alpha = show ? 1f : 0f;
            }
            if (!show && splashLayout != null)
            {
                splashLayout.SetActive(false);
            }

            observer.OnNext(value);
            observer.OnCompleted();
        }
    }
}
