// Stand-in for UniRx.Observable's operators (UniRx): forward to System.Reactive; Delay runs on the player loop's
// game clock; ObserveOnMainThread/SubscribeOnMainThread move work to the loop's next frame.
using System;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return RxObservable.Select(source, selector);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.Where(source, predicate);
        }

        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source,
            Func<T, IObservable<TResult>> selector)
        {
            return RxObservable.SelectMany(source, selector);
        }

        /// <summary>After the source completes, runs the observable made from its last value; an empty source just completes.</summary>
        public static IObservable<TResult> ContinueWith<T, TResult>(this IObservable<T> source,
            Func<T, IObservable<TResult>> selector)
        {
            return RxObservable.SelectMany(RxObservable.TakeLast(source, 1), selector);
        }

        public static IObservable<TResult> ContinueWith<T, TResult>(this IObservable<T> source,
            IObservable<TResult> other)
        {
            return ContinueWith(source, _ => other);
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return RxObservable.Delay(source, dueTime, MainThreadScheduler.Instance);
        }

        public static IObservable<T> Repeat<T>(this IObservable<T> source)
        {
            return RxObservable.Repeat(source);
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return RxObservable.Do(source, onNext);
        }

        public static IObservable<T> Catch<T, TException>(this IObservable<T> source,
            Func<TException, IObservable<T>> errorHandler) where TException : Exception
        {
            return RxObservable.Catch(source, errorHandler);
        }

        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction)
        {
            return RxObservable.Finally(source, finallyAction);
        }

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted)
        {
            return RxObservable.Do(source, _ => { }, onCompleted);
        }

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
        {
            return RxObservable.Do(source, _ => { }, onError);
        }

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return RxObservable.ObserveOn(source, MainThreadScheduler.Instance);
        }

        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source)
        {
            return RxObservable.SubscribeOn(source, MainThreadScheduler.Instance);
        }

        /// <summary>Whether subscribing must go through the current thread's trampoline (see OperatorObservableBase).</summary>
        public static bool IsRequiredSubscribeOnCurrentThread<T>(this IObservable<T> source)
        {
            // Only OperatorObservableBase sources can give false here, and every other source
            // gives true, subjects included. In UniRx the check goes through its
            // IOptimizedObservable interface, and its subjects answer false there.
            var operatorObservable = source as Operators.OperatorObservableBase<T>;
            return operatorObservable == null || operatorObservable.IsRequiredSubscribeOnCurrentThread();
        }
    }
}
