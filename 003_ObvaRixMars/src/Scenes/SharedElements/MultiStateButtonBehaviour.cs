/*
 * Cycles a button through a serialized list of states, each paired with a GameObject, and keeps
 * one object active at a time. Awake hides every object, activates the first and sets the first
 * state. Each click finds the active object, moves on to the next one with wraparound and sets
 * CurrentState, whose setter publishes the value through UpdatedState. The class is abstract and
 * generic, so subclasses fix the state type.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.SharedElements {
    public abstract class MultiStateButtonBehaviour<T> : MonoBehaviour {
        private readonly Subject<T> updatedStateSubject = new Subject<T>();
        [SerializeField] private Button button = null;
        [SerializeField] private StateObject<T>[] stateObjects = null;
        private T currentState;

        // ReSharper disable once UnusedMember.Local
        private void Awake() {
            // If the array is empty or any entry lacks a GameObject, the click is never subscribed
            // and CurrentState keeps its default value.
            if (stateObjects.Length > 0 && stateObjects.All(x => x.GameObject != null)) {
                button.OnClickAsObservable().Subscribe(_ => { ChangeState(); }).AddTo(this);
                foreach (StateObject<T> t in stateObjects) {
                    t.GameObject.SetActive(false);
                }

                stateObjects[0].GameObject.SetActive(true);
                // A Subject does not replay values, so only subscribers attached before this point
                // receive the first state; later ones should read CurrentState.
                CurrentState = stateObjects[0].State;
            }
        }

        [Serializable]
        private class StateObject<TL> {
            [UsedImplicitly] public GameObject GameObject;
            [UsedImplicitly] public TL State;
        }

        private void ChangeState() {
            // The position comes from which object is active in the scene, not from a stored
            // index; with none active IndexOf gives -1 and the click does nothing. Example with
            // three states and index 2: dest becomes 3 and wraps to 0.
            int index = stateObjects.IndexOf(x => x.GameObject.activeSelf);
            if (index >= 0 && index < stateObjects.Length) {
                int dest = index + 1;
                if (dest >= stateObjects.Length) {
                    dest = 0;
                }

                stateObjects[index].GameObject.SetActive(false);
                stateObjects[dest].GameObject.SetActive(true);
                CurrentState = stateObjects[dest].State;
            }
        }

        public IObservable<T> UpdatedState { get { return updatedStateSubject; } }

        public T CurrentState {
            get { return currentState; }
            private set {
                currentState = value;
                updatedStateSubject.OnNext(currentState);
            }
        }
    }
}
