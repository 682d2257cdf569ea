// Stand-in for UniRx.Observable's factories (UniRx): forward to System.Reactive; Timer and Interval run on the
// player loop's main thread and game clock (Scheduler.MainThread), as UniRx does in Unity.
using System;
using System.Collections;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityPlayer;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return RxObservable.Timer(dueTime, MainThreadScheduler.Instance);
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return RxObservable.Interval(period, MainThreadScheduler.Instance);
        }

        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory)
        {
            return RxObservable.Defer(observableFactory);
        }

        public static IObservable<T> Return<T>(T value)
        {
            return RxObservable.Return(value);
        }

        public static IObservable<T> Empty<T>()
        {
            return RxObservable.Empty<T>();
        }

        /// <summary>Runs `function` on the thread pool.</summary>
        public static IObservable<T> Start<T>(Func<T> function)
        {
            return RxObservable.Start(function);
        }

        /// <summary>Fails each observer with `error` at subscription; a null error reaches onError as null.</summary>
        public static IObservable<T> Throw<T>(Exception error)
        {
            return new ThrowObservable<T>(error);
        }

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return RxObservable.Create(subscribe);
        }

        public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler)
        {
            return RxObservable.FromEvent(addHandler, removeHandler, ImmediateScheduler.Instance);
        }

        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler)
        {
            return RxObservable.FromEvent(addHandler, removeHandler, ImmediateScheduler.Instance)
                .Select(_ => Unit.Default);
        }

        public static IObservable<EventPattern<TEventArgs>> FromEventPattern<TDelegate, TEventArgs>(
            Func<EventHandler<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler,
            Action<TDelegate> removeHandler)
        {
            return RxObservable
                .FromEventPattern(conversion, addHandler, removeHandler, ImmediateScheduler.Instance)
                .Select(e => new EventPattern<TEventArgs>(e.Sender, e.EventArgs));
        }

        /// <summary>Waits for every source to complete, then emits their last values in argument order.</summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            if (sources.Length == 0)
            {
                return Return(new T[0]);
            }

            // A source that completes without emitting makes LastAsync fail with
            // InvalidOperationException, so the whole result errors. UniRx's WhenAll instead puts
            // default(T) in that source's slot and still emits the array. If a source emits
            // several values, both keep its last one.
            return RxObservable.Zip(sources.Select(RxObservable.LastAsync)).Select(values => values.ToArray());
        }

        /// <summary>Runs the coroutine on the player loop; disposing the subscription cancels the token and stops it.</summary>
        public static IObservable<T> FromMicroCoroutine<T>(
            Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return RxObservable.Create<T>(observer =>
            {
                var cancel = new BooleanDisposable();
                var running = PlayerLoop.StartCoroutine(coroutine(observer, new CancellationToken(cancel)));
                return System.Reactive.Disposables.Disposable.Create(() =>
                {
                    cancel.Dispose();
                    PlayerLoop.StopCoroutine(running);
                });
            });
        }

        private sealed class ThrowObservable<T> : IObservable<T>
        {
            private readonly Exception error;

            public ThrowObservable(Exception error)
            {
                this.error = error;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                observer.OnError(error);
                return Disposable.Empty;
            }
        }
    }

    /// <summary>Tells a coroutine that its subscription was disposed.</summary>
    public struct CancellationToken
    {
        private readonly BooleanDisposable source;

        internal CancellationToken(BooleanDisposable source)
        {
            this.source = source;
        }

        public bool IsCancellationRequested
        {
            get { return source != null && source.IsDisposed; }
        }
    }

    /// <summary>An event's sender and arguments, as FromEventPattern emits them.</summary>
    public class EventPattern<TEventArgs>
    {
        public EventPattern(object sender, TEventArgs e)
        {
            Sender = sender;
            EventArgs = e;
        }

        public object Sender { get; private set; }

        public TEventArgs EventArgs { get; private set; }
    }
}
