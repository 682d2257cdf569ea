// Stand-in for UnityEngine.Object (Unity engine): identity, Unity's rule that a destroyed object == null,
// Instantiate (clones a hierarchy with its components and serialized field values, remapping references
// inside it), Destroy (at the end of the frame), DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;
using UnityPlayer;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        private static readonly List<Object> pending = new List<Object>();

        private readonly int instanceId = ++lastId;
        private string objectName;
        private List<Action> destroyCallbacks;
        internal bool destroyed;

        public string name
        {
            get { return NameHolder.objectName; }
            set { NameHolder.objectName = value; }
        }

        internal virtual Object NameHolder
        {
            get { return this; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        /// <summary>Runs `callback` when this object is destroyed, or now if it already is.</summary>
        internal void OnDestroyed(Action callback)
        {
            if (destroyed)
            {
                callback();
                return;
            }

            (destroyCallbacks ?? (destroyCallbacks = new List<Action>())).Add(callback);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            var callbacks = destroyCallbacks;
            destroyCallbacks = null;
            if (callbacks != null)
            {
                foreach (var callback in callbacks)
                {
                    PlayerLoop.Guard(callback);
                }
            }
        }

        public override bool Equals(object other)
        {
            var that = other as Object;
            return (other == null || that != null) && this == that;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = IsNull(x);
            var yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }

            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        private static bool IsNull(Object o)
        {
            return (object) o == null || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object) obj == null)
            {
                return;
            }

            if (t > 0f)
            {
                PlayerLoop.Schedule(TimeSpan.FromSeconds(t), () => pending.Add(obj));
            }
            else
            {
                pending.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object) obj != null)
            {
                DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any Object that is neither a GameObject nor a Component fails this cast with an
            // InvalidCastException in this stub, while Unity also accepts other objects, such as
            // assets.
            var gameObject = target as GameObject ?? ((Component) target).gameObject;
            gameObject.transform.root.gameObject.sceneHandle = SceneManager.DontDestroyOnLoadHandle;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Find<T>(false);
        }

        internal static T[] Find<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (var gameObject in GameObject.All)
            {
                if (!includeInactive && !gameObject.activeInHierarchy)
                {
                    continue;
                }

                if (gameObject is T self)
                {
                    found.Add(self);
                }

                found.AddRange(gameObject.components.OfType<T>());
            }

            return found.ToArray();
        }

        internal static void DestroyPending()
        {
            while (pending.Count > 0)
            {
                var batch = pending.ToArray();
                pending.Clear();
                foreach (var obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void ClearPending()
        {
            pending.Clear();
        }

        internal static void DestroyNow(Object target)
        {
            if ((object) target == null || target.destroyed)
            {
                return;
            }

            if (target is GameObject gameObject)
            {
                gameObject.DestroyHierarchy();
            }
            else if (target is Component component)
            {
                // Destroying a Transform is skipped silently in this stub; Unity also refuses it,
                // but logs an error.
                if (!(component is Transform))
                {
                    component.DestroyComponent();
                }
            }
            else
            {
                target.MarkDestroyed();
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var source = SourceOf(original);
            return Clone(original, null, source.transform.position, source.transform.rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var source = SourceOf(original).transform;
            if (worldPositionStays || parent == null)
            {
                return Clone(original, parent, source.position, source.rotation);
            }

            var clone = Clone(original, parent, null, null);
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, position, rotation);
        }

        private static GameObject SourceOf(Object original)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned in this stub, so any other Object,
            // such as a ScriptableObject, throws an ArgumentException here, while Unity clones it.
            if (source == null)
            {
                throw new ArgumentException("Instantiate takes a live GameObject or Component", "original");
            }

            return source;
        }

        private static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation)
            where T : Object
        {
            var source = SourceOf(original);
            var map = new Dictionary<Object, Object>();
            var clone = Build(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopySerialized(pair.Key, pair.Value, map);
                }
            }

            var transform = clone.transform;
            transform.Link(parent);
            if (position.HasValue)
            {
                transform.position = position.Value;
                transform.rotation = rotation.Value;
            }

            clone.sceneHandle = parent != null ? parent.gameObject.scene.handle : SceneManager.ActiveHandle;
            clone.RefreshActive();
            return (T) map[original];
        }

        private static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType(), source.activeSelf);
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                {
                    map[component] = clone.Attach(component.GetType());
                }
            }

            foreach (var child in source.transform.children)
            {
                Build(child.gameObject, map).transform.Link(clone.transform);
            }

            return clone;
        }

        private static void CopySerialized(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object);
                 type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsNotSerialized &&
                        (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) &&
                        IsSerializable(field.FieldType))
                    {
                        field.SetValue(target, CloneValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return IsSerializable(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }

            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
                   (type.IsClass && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false) &&
                    type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }

            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
            }

            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                }

                return copy;
            }

            if (value is IList list)
            {
                var copy = (IList) Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(CloneValue(item, map));
                }

                return copy;
            }

            var type = value.GetType();
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopySerialized(value, instance, map);
            return instance;
        }
    }
}
