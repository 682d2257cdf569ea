// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the lifecycle (Awake, OnEnable, Start, Update,
// FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit) with the message
// methods found by reflection up the class hierarchy, public or not, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityPlayer;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> All = new List<MonoBehaviour>();

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages =
            new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        private bool awoken;
        private bool enableCalled;
        private bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }

            return Coroutine.Start(routine, this);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.StopOwned(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopOwned(this, null);
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }

            if (enabled && !enableCalled && !destroyed && gameObject.activeInHierarchy)
            {
                enableCalled = true;
                Send("OnEnable");
            }
        }

        internal void Deactivate()
        {
            Disable();
            StopAllCoroutines();
        }

        private void Disable()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Send("OnDisable");
            }
        }

        internal override void EnabledChanged()
        {
            if (!awoken || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (enabled)
            {
                Activate();
            }
            else
            {
                Disable();
            }
        }

        internal override void DestroyComponent()
        {
            Disable();
            if (awoken)
            {
                Send("OnDestroy");
            }

            StopAllCoroutines();
            All.Remove(this);
            base.DestroyComponent();
        }

        internal static void RunStarts()
        {
            foreach (var behaviour in All.ToArray())
            {
                if (behaviour.enableCalled && !behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
        }

        internal static void RunPhase(string message)
        {
            foreach (var behaviour in All.ToArray())
            {
                if (behaviour.enableCalled && behaviour.started && !behaviour.destroyed)
                {
                    behaviour.Send(message);
                }
            }
        }

        internal static void Broadcast(string message, params object[] arguments)
        {
            foreach (var behaviour in All.ToArray())
            {
                if (behaviour.enableCalled && !behaviour.destroyed)
                {
                    behaviour.Send(message, arguments);
                }
            }
        }

        private void Send(string message, params object[] arguments)
        {
            var method = Find(GetType(), message, arguments.Length);
            if (method == null)
            {
                return;
            }

            try
            {
                // The value that a message method returns is dropped here. A Start written as an
                // IEnumerator therefore only builds its iterator, and none of its body runs. Unity
                // runs such a Start as a coroutine.
                method.Invoke(this, arguments);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.Report(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string message, int arity)
        {
            var key = new KeyValuePair<Type, string>(type, message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                                           BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == message && candidate.GetParameters().Length == arity &&
                            !candidate.ContainsGenericParameters)
                        {
                            method = candidate;
                            break;
                        }
                    }
                }

                messages[key] = method;
            }

            return method;
        }
    }
}
