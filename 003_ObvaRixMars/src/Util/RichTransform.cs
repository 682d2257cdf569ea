using System.Collections.Generic;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class RichTransform
    {
        /// <summary>
        /// The game objects of the direct children, in sibling order.
        /// </summary>
        public static List<GameObject> GetChildren(this Transform parent)
        {
            var result = new List<GameObject>();
            foreach (Transform child in parent)
            {
                result.Add(child.gameObject);
            }
            return result;
        }

        /// <summary>
        /// Destroys every child of a list layout before it is rebuilt; immediate unless told
        /// otherwise, so new cells never sit beside old ones.
        /// </summary>
        public static void ClearUnsafe(this Transform parent, bool immediate = true)
        {
            foreach (var child in parent.GetChildren())
            {
                if (immediate)
                {
                    Object.DestroyImmediate(child);
                }
                else
                {
                    child.transform.SetParent(null);
                    Object.Destroy(child);
                }
            }
        }

        public static GameObject CreateObject(this GameObject prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent);
        }
    }
}
