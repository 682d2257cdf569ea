// Stand-in for UniRx's IScheduler and Scheduler.MainThread (UniRx): work on the player loop's main thread, timed
// by its game clock, as UniRx's main-thread scheduler does in Unity.
using System;
using System.Reactive.Disposables;
using UnityPlayer;
using RxScheduler = System.Reactive.Concurrency.IScheduler;

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }

        IDisposable Schedule(Action action);

        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

    public static class Scheduler
    {
        public static IScheduler MainThread
        {
            get { return MainThreadScheduler.Instance; }
        }
    }

    /// <summary>Runs work in the next frame, or once the game clock reached its due time.</summary>
    internal sealed class MainThreadScheduler : IScheduler, RxScheduler
    {
        public static readonly MainThreadScheduler Instance = new MainThreadScheduler();

        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public DateTimeOffset Now
        {
            // Counts the game clock's ticks from a fixed start rather than wall time; UniRx's
            // main-thread scheduler reports the current UTC time.
            get { return Epoch.AddTicks(PlayerLoop.Clock); }
        }

        public IDisposable Schedule(Action action)
        {
            var cancel = new BooleanDisposable();
            PlayerLoop.Post(() =>
            {
                if (!cancel.IsDisposed)
                {
                    action();
                }
            });
            return cancel;
        }

        public IDisposable Schedule(TimeSpan dueTime, Action action)
        {
            return PlayerLoop.Schedule(dueTime, action);
        }

        public IDisposable Schedule<TState>(TState state, Func<RxScheduler, TState, IDisposable> action)
        {
            var inner = new System.Reactive.Disposables.SingleAssignmentDisposable();
            var cancel = Schedule(() => inner.Disposable = action(this, state));
            return System.Reactive.Disposables.StableCompositeDisposable.Create(cancel, inner);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime,
            Func<RxScheduler, TState, IDisposable> action)
        {
            var inner = new System.Reactive.Disposables.SingleAssignmentDisposable();
            var cancel = Schedule(dueTime, () => inner.Disposable = action(this, state));
            return System.Reactive.Disposables.StableCompositeDisposable.Create(cancel, inner);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime,
            Func<RxScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }
    }
}
