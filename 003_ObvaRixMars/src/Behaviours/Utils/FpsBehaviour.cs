/*
 * Measures frame rate over short windows and keeps a running mean of those measurements, writing
 * the latest value to an optional text field. The most recently started instance is exposed
 * statically through AwerageFps, which reads 0 when none exists.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Utils {
    public class FpsBehaviour : MonoBehaviour {
        private static FpsBehaviour insnance;

        [SerializeField]
        private Text textOutput;
        [SerializeField]
        private float updateDelay = 0.5f;
        private float accumulator;
        private int frames;
        private float timeLeft;
        private long countFpsCalculation;
        private float currentAwerageFps;

        public static float AwerageFps => insnance != null ? insnance.currentAwerageFps : 0f;

        public float Fps { get; private set; }

        [UsedImplicitly]
        private void Start() {
            timeLeft = updateDelay;
            countFpsCalculation = 0;
            currentAwerageFps = 0;
            insnance = this;
        }

        [UsedImplicitly]
        private void Update() {
            timeLeft -= Time.deltaTime;
            // Each frame adds its instantaneous rate scaled by timeScale. A frame with zero delta
            // adds nothing but is still counted.
            accumulator += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
            ++frames;

            if (timeLeft <= 0.0) {
                // Averages the per-frame rates in the window: rates 60, 60 and 30 give 50.
                Fps = accumulator / frames;
                timeLeft = updateDelay;
                accumulator = 0.0f;
                frames = 0;
                CalculateAwerageFps(Fps);
            }

            // The text is rewritten every frame, though Fps changes only once per window.
            if (textOutput != null) textOutput.text = Fps.ToString();
        }

        private void CalculateAwerageFps(float fps) {
            countFpsCalculation++;
            // Incremental mean: window values 60 then 40 give 60, then 60 + (40 − 60) / 2 = 50.
            currentAwerageFps += (fps - currentAwerageFps) / countFpsCalculation;
        }
    }
}
