/*
 * Wraps Unity's asynchronous Resources load as an observable that emits the loaded asset cast to
 * T, or null when the request yields no asset or one of another type.
 */
using System;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichResources
    {
        public static IObservable<T> LoadAsync<T>(string path) where T : UnityEngine.Object
        {
            return Resources
                .LoadAsync<T>(path)
                .AsObservable()
                .Select(r =>
                {
                    var resRequest = r as ResourceRequest;
                    T result = null;
                    if (null != resRequest && null != resRequest.asset)
                        result = resRequest.asset as T;
                    
                    return result;
                });
        }
    }
}
