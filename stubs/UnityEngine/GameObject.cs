// Stand-in for UnityEngine.GameObject (Unity engine): components (AddComponent, GetComponent incl. interfaces
// and the Transform), activation (SetActive, activeSelf, activeInHierarchy driving Awake/OnEnable/OnDisable),
// tags, layers and the scene that the object belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfValue;
        internal bool activeState;
        internal int sceneHandle;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name,
            components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), true)
        {
            sceneHandle = SceneManager.ActiveHandle;
            activeState = true;
            foreach (var type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        /// <summary>An object that is not active yet, for building clones.</summary>
        internal GameObject(string name, Type transformType, bool activeSelf)
        {
            this.name = name;
            activeSelfValue = activeSelf;
            transform = (Transform) Attach(transformType);
            All.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws a UnityException when
        /// the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject.sceneHandle); }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeState; }
        }

        public bool CompareTag(string tag)
        {
            // A tag that is not defined simply compares unequal in this stub, whereas Unity logs
            // an error for it.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue != value)
            {
                activeSelfValue = value;
                RefreshActive();
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException.
            return All.Where(o => o.activeState && o.tag == tag).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }

            if (componentType == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    var rect = (Transform) Attach(typeof(RectTransform));
                    components.Remove(rect);
                    components[components.IndexOf(transform)] = rect;
                    transform.MoveTo(rect);
                    transform.MarkDestroyed();
                    transform = rect;
                }

                return transform;
            }

            var component = Attach(componentType);
            if (activeState && component is MonoBehaviour behaviour)
            {
                behaviour.Activate();
            }

            return component;
        }

        /// <summary>Creates a component on this object without any message.</summary>
        internal Component Attach(Type componentType)
        {
            var component = (Component) Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                MonoBehaviour.All.Add(behaviour);
            }

            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }

            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeState)
            {
                return;
            }

            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeState)
                {
                    var found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return default(T);
        }

        /// <summary>Recomputes activeInHierarchy here and below, sending OnEnable/OnDisable where it changed.</summary>
        internal void RefreshActive()
        {
            var parent = transform.parent;
            var now = activeSelfValue && !destroyed && (parent == null || parent.gameObject.activeState);
            if (now != activeState)
            {
                activeState = now;
                foreach (var component in components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    {
                        if (now)
                        {
                            behaviour.Activate();
                        }
                        else
                        {
                            behaviour.Deactivate();
                        }
                    }
                }
            }

            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.RefreshActive();
            }
        }

        internal void DestroyHierarchy()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyHierarchy();
            }

            foreach (var component in components.ToArray())
            {
                if (!(component is Transform))
                {
                    component.DestroyComponent();
                }
            }

            transform.Link(null);
            activeState = false;
            All.Remove(this);
            transform.MarkDestroyed();
            MarkDestroyed();
        }
    }
}
