// Stand-in for UniRx.ObservableExtensions (UniRx): the Subscribe overloads, forwarding to System.Reactive.
using System;
using Rx = System.ObservableExtensions;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return Rx.Subscribe(source);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return Rx.Subscribe(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext,
            Action<Exception> onError)
        {
            return Rx.Subscribe(source, onNext, onError);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return Rx.Subscribe(source, onNext, onCompleted);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext,
            Action<Exception> onError, Action onCompleted)
        {
            return Rx.Subscribe(source, onNext, onError, onCompleted);
        }
    }
}
