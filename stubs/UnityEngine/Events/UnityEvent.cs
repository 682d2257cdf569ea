// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent, whose runtime listeners
// Invoke calls (listeners are not copied by Instantiate, as in Unity), after the persistent calls that a scene's
// file sets up (they are copied, their target remapped to the copy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall {target = target, methodName = methodName});
        }

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }

            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }

    /// <summary>A call set up in a scene's file: a method of an object, by name.</summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;

        internal void Invoke()
        {
            if (target != null)
            {
                target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Invoke(target, null);
            }
        }
    }
}
