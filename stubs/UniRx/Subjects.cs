// Stand-in for UniRx's ISubject<T>, Subject<T> and ReplaySubject<T> (UniRx): forward to System.Reactive's subjects.
using System;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public sealed class Subject<T> : ForwardingSubject<T>
    {
        public Subject() : base(new RxSubjects.Subject<T>())
        {
        }
    }

    /// <summary>Replays the last `bufferSize` values to each new observer.</summary>
    public sealed class ReplaySubject<T> : ForwardingSubject<T>
    {
        public ReplaySubject(int bufferSize) : base(new RxSubjects.ReplaySubject<T>(bufferSize))
        {
        }
    }

    /// <summary>The subjects' common part: everything goes to a System.Reactive subject.</summary>
    public abstract class ForwardingSubject<T> : ISubject<T>, IDisposable
    {
        private readonly RxSubjects.SubjectBase<T> inner;

        internal ForwardingSubject(RxSubjects.SubjectBase<T> inner)
        {
            this.inner = inner;
        }

        public void OnNext(T value)
        {
            inner.OnNext(value);
        }

        public void OnError(Exception error)
        {
            inner.OnError(error);
        }

        public void OnCompleted()
        {
            inner.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return inner.Subscribe(observer);
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
