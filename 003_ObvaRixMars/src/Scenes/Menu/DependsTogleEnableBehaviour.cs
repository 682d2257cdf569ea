/*
 * Shows or hides its own game object to follow a Toggle's isOn, flipped when invert is set; Awake
 * subscribes to value changes and Start applies the initial state.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu
{
    public class DependsTogleEnableBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Toggle togle;

        [SerializeField]
        private bool invert;

        private void Awake()
        {
            // AddTo ties the subscription to destruction rather than deactivation, so it keeps
            // listening while this object is hidden and can show it again.
            this.togle.OnValueChangedAsObservable().Subscribe(_ => this.UpdateValue()).AddTo(this);
        }

        private void Start()
        {
            this.UpdateValue();
        }

        private void UpdateValue()
        {
            bool tempVal = this.invert ? !this.togle.isOn : this.togle.isOn;
            this.gameObject.SetActive(tempVal);
        }
    }
}
