// Stand-in for UniRx.Triggers' destroy trigger (UniRx): disposes what AddTo was given when its Unity object is
// destroyed (a destroyed or missing object disposes at once, as UniRx does).
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    internal static class DestroyTrigger
    {
        public static void DisposeOnDestroy(UnityEngine.Object owner, IDisposable disposable)
        {
            if (owner == null)
            {
                disposable.Dispose();
                return;
            }

            owner.OnDestroyed(disposable.Dispose);
        }
    }
}
