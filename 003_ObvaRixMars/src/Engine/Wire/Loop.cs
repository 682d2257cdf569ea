using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Engine.Wire
{
    /// <summary>
    /// Runs its steps, in the order inserted, every delay milliseconds while it runs.
    /// </summary>
    public class Loop
    {
        [NotNull]
        private readonly List<Action> steps = new List<Action>();

        [NotNull]
        private readonly ISubject<Unit> listener = new Subject<Unit>();

        private readonly TimeSpan delay;

        private readonly bool isMainThread;

        private IDisposable running;

        /// <summary>
        /// With isMainThread the steps are moved to the main thread.
        /// </summary>
        public Loop(int delay, bool isMainThread)
        {
            this.delay = TimeSpan.FromMilliseconds(delay);
            this.isMainThread = isMainThread;
        }

        /// <summary>
        /// Ticks after each run of the steps. A step that throws does not stop the loop: its
        /// exception ends this listener instead.
        /// </summary>
        [NotNull]
        public IObservable<Unit> Listener
        {
            get { return listener; }
        }

        public void Insert(Action step)
        {
            steps.Add(step);
        }

        public void Run()
        {
            Stop();
            var ticks = Observable.Interval(delay);
            running = (isMainThread ? ticks.ObserveOnMainThread() : ticks).Subscribe(tick => Tick());
        }

        public void Stop()
        {
            running.DisposeSafe();
            running = null;
        }

        private void Tick()
        {
            foreach (var step in steps.ToArray())
            {
                try
                {
                    step();
                }
                catch (Exception exception)
                {
                    listener.OnError(exception);
                }
            }

            listener.OnNext(Unit.Default);
        }
    }
}
