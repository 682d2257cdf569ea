// Stand-in for UniRx's disposables (UniRx): Disposable, CompositeDisposable, SingleAssignmentDisposable,
// MultipleAssignmentDisposable, StableCompositeDisposable; they forward to System.Reactive.Disposables.
using System;
using System.Collections;
using System.Collections.Generic;
using Rx = System.Reactive.Disposables;

namespace UniRx
{
    public static class Disposable
    {
        public static readonly IDisposable Empty = Rx.Disposable.Empty;

        public static IDisposable Create(Action disposeAction)
        {
            return Rx.Disposable.Create(disposeAction);
        }
    }

    public static class StableCompositeDisposable
    {
        public static IDisposable Create(IDisposable disposable1, IDisposable disposable2)
        {
            return Rx.StableCompositeDisposable.Create(disposable1, disposable2);
        }
    }

    /// <summary>Disposes its members when disposed; a member added afterwards is disposed at once.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly Rx.CompositeDisposable inner = new Rx.CompositeDisposable();

        public int Count
        {
            get { return inner.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsDisposed
        {
            get { return inner.IsDisposed; }
        }

        public void Add(IDisposable item)
        {
            inner.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            return inner.Remove(item);
        }

        /// <summary>Disposes and removes the members; the composite stays usable.</summary>
        public void Clear()
        {
            inner.Clear();
        }

        public bool Contains(IDisposable item)
        {
            return inner.Contains(item);
        }

        public void CopyTo(IDisposable[] array, int arrayIndex)
        {
            inner.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IDisposable> GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    /// <summary>Takes its disposable once (a second assignment throws); disposing it disposes that one.</summary>
    public sealed class SingleAssignmentDisposable : IDisposable
    {
        private readonly Rx.SingleAssignmentDisposable inner = new Rx.SingleAssignmentDisposable();

        public bool IsDisposed
        {
            get { return inner.IsDisposed; }
        }

        public IDisposable Disposable
        {
            get { return inner.Disposable; }
            set { inner.Disposable = value; }
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    /// <summary>Holds one disposable that may be replaced (the old one is not disposed); disposing it disposes the held one.</summary>
    public sealed class MultipleAssignmentDisposable : IDisposable
    {
        private readonly Rx.MultipleAssignmentDisposable inner = new Rx.MultipleAssignmentDisposable();

        public bool IsDisposed
        {
            get { return inner.IsDisposed; }
        }

        public IDisposable Disposable
        {
            get { return inner.Disposable; }
            set { inner.Disposable = value; }
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
