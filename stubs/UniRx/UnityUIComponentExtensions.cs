// Stand-in for UniRx's UnityEvent and UI extensions (UniRx): AsObservable on UnityEvents, OnClickAsObservable and
// OnValueChangedAsObservable on the UI controls. They report later events only, not the current value (the
// callers subscribe after setting initial values so that these do not fire).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(listener);
                return Disposable.Create(() => unityEvent.RemoveListener(listener));
            });
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            return RxObservable.Create<T>(observer =>
            {
                UnityAction<T> listener = observer.OnNext;
                unityEvent.AddListener(listener);
                return Disposable.Create(() => unityEvent.RemoveListener(listener));
            });
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return button.onClick.AsObservable();
        }

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return toggle.onValueChanged.AsObservable();
        }

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
        {
            return slider.onValueChanged.AsObservable();
        }

        public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect)
        {
            return scrollRect.onValueChanged.AsObservable();
        }
    }

    public static class AsyncOperationExtensions
    {
        /// <summary>Emits the operation once it is done (on the main thread), then completes.</summary>
        public static IObservable<T> AsObservable<T>(this T asyncOperation) where T : AsyncOperation
        {
            return RxObservable.Create<T>(observer =>
            {
                Action<AsyncOperation> done = _ =>
                {
                    observer.OnNext(asyncOperation);
                    observer.OnCompleted();
                };
                if (asyncOperation.isDone)
                {
                    done(asyncOperation);
                    return Disposable.Empty;
                }

                asyncOperation.completed += done;
                return Disposable.Create(() => asyncOperation.completed -= done);
            });
        }
    }
}
