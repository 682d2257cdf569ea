/*
 * Provides helpers that switch GameObjects on and off, set a button's label, test whether an
 * object is empty, and collect every descendant of a set of objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Util
{
    public static class GameObjects
    {
        public static void NotActive(params GameObject[] objects)
        {
            // Unity's bool conversion skips null and destroyed objects.
            foreach (var o in objects)
                if (o)
                    o.SetActive(false);
        }

        public static void Active(params GameObject[] objects)
        {
            foreach (var o in objects)
                if (o)
                    o.SetActive(true);
        }

        public static void Active(params MonoBehaviour[] objects)
        {
            // Unity's != operator also drops destroyed components before their gameObjects are
            // forwarded.
            Active(objects.Where(o => null != o).Select(o => o.gameObject).ToArray());
        }

        public static void NotActive(params MonoBehaviour[] objects)
        {
            NotActive(objects.Where(o => null != o).Select(o => o.gameObject).ToArray());
        }

        public static void SetText(this Button button, string text)
        {
            button.GetComponentInChildren<Text>().text = text;
        }

        /// <summary>
        /// A single component means only the Transform is present. Together with no children, the
        /// object counts as empty.
        /// </summary>
        public static bool IsEmptyUnsafe(this GameObject gameObject)
        {
            var componentCount = gameObject.GetComponents<Component>().CountSafe();
            var childCount = gameObject.transform.childCount;
            return componentCount == 1 && 0 == childCount;
        }

        public static List<GameObject> Flatten(GameObject[] gameObjects)
        {
            var result = new List<GameObject>();
            result.AddRange(gameObjects.SelectMany(Flatten));
            return result;
        }

        /// <summary>
        /// Lists all direct children first, then each child's descendants, leaving out the root
        /// itself. A with children B and C, where B holds D, gives [B, C, D].
        /// </summary>
        static List<GameObject> Flatten(GameObject gameObject)
        {
            var result = new List<GameObject>();
            var children = gameObject.transform.GetChildren();
            result.AddRange(children);
            result.AddRange(children.SelectMany(Flatten).ToList());
            return result;
        }
    }
}
