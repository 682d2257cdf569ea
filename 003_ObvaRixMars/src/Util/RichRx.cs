using System;
using UniRx;

namespace ObvaRix.Mars.Util
{
    public static class RichRx
    {
        public static void DisposeSafe(this IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Subscribes for the side effects only: values and errors are dropped.
        /// </summary>
        public static IDisposable FireAndForget<T>(this IObservable<T> source)
        {
            return source.Subscribe(_ => { }, _ => { });
        }
    }
}
