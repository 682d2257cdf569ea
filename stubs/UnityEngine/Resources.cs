// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): there are no resource files. Load gives null
// (its caller falls back); LoadAsync gives a blank placeholder asset of the asked type (null for objects and
// components); FindObjectsOfTypeAll finds loaded components, inactive ones too.
using System;
using System.Collections;
using UnityPlayer;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes
        {
            get { return new byte[0]; }
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            PlayerLoop.StartCoroutine(Complete(request, path, typeof(T)));
            return request;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.Find<T>(true);
        }

        private static IEnumerator Complete(ResourceRequest request, string path, Type type)
        {
            yield return null;
            if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) &&
                type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (Object) Activator.CreateInstance(type);
                asset.name = path;
                request.asset = asset;
            }

            request.Complete();
        }
    }
}
