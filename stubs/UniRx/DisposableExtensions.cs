// Stand-in for UniRx.DisposableExtensions (UniRx): AddTo, which disposes with a collection or with the
// Unity object (component or GameObject) that it is added to, when that object is destroyed.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            DestroyTrigger.DisposeOnDestroy(component, disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            DestroyTrigger.DisposeOnDestroy(gameObject, disposable);
            return disposable;
        }
    }
}
