// Stand-in for UniRx.Operators.OperatorObservableBase and OperatorObserverBase (UniRx): the bases that the
// project's own operators derive from.
using System;
using System.Reactive.Concurrency;
using System.Threading;

namespace UniRx.Operators
{
    /// <summary>
    /// Subscribe hands SubscribeCore the handle that it returns to the caller; disposing that handle disposes
    /// what SubscribeCore returned. When required, the subscription runs on the current thread's trampoline.
    /// </summary>
    public abstract class OperatorObservableBase<T> : IObservable<T>
    {
        private readonly bool isRequiredSubscribeOnCurrentThread;

        protected OperatorObservableBase(bool isRequiredSubscribeOnCurrentThread)
        {
            this.isRequiredSubscribeOnCurrentThread = isRequiredSubscribeOnCurrentThread;
        }

        public bool IsRequiredSubscribeOnCurrentThread()
        {
            return isRequiredSubscribeOnCurrentThread;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = new SingleAssignmentDisposable();
            if (isRequiredSubscribeOnCurrentThread && CurrentThreadScheduler.IsScheduleRequired)
            {
                CurrentThreadScheduler.Instance.Schedule(() =>
                    subscription.Disposable = SubscribeCore(observer, subscription));
            }
            else
            {
                subscription.Disposable = SubscribeCore(observer, subscription);
            }

            return subscription;
        }

        protected abstract IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel);
    }

    /// <summary>After Dispose, calls through `observer` go nowhere and `cancel` has been disposed once.</summary>
    public abstract class OperatorObserverBase<TSource, TResult> : IDisposable, IObserver<TSource>
    {
        protected internal volatile IObserver<TResult> observer;
        private IDisposable cancel;

        protected OperatorObserverBase(IObserver<TResult> observer, IDisposable cancel)
        {
            this.observer = observer;
            this.cancel = cancel;
        }

        public abstract void OnNext(TSource value);

        public abstract void OnError(Exception error);

        public abstract void OnCompleted();

        public void Dispose()
        {
            observer = EmptyObserver.Instance;
            var target = Interlocked.Exchange(ref cancel, null);
            if (target != null)
            {
                target.Dispose();
            }
        }

        private sealed class EmptyObserver : IObserver<TResult>
        {
            public static readonly EmptyObserver Instance = new EmptyObserver();

            public void OnNext(TResult value)
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
