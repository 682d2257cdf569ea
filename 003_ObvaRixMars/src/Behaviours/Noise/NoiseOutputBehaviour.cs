/*
 * Emits a noise by asking the shared repository for inputs within a radius equal to the strength,
 * then pushing one args object, carrying this object's transform, to each of them.
 */
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Noise {
    public class NoiseOutputBehaviour : MonoBehaviour {
        public const float MinDistance = 12.0f;

        [SerializeField]
        private string id = "unknown-output";

        public void Emit(string outputId, float outputStrength) {
            var instance = NoiseRepositoryBehaviour.Instance;
            // Strength doubles as the search radius, so a strength of 10 reaches inputs closer
            // than 10 units.
            var inputs = instance.Find(outputStrength, this);

            // No listener in range means nothing to build or send.
            if (inputs.IsNullOrEmpty())
                return;

            var args = new NoiseInputBehaviour.NoiseInputArgs(outputId, outputStrength, gameObject.transform);

            foreach(var input in inputs)
                input.Next(args);
        }

        public void SetId(string outputId) {
            id = outputId;
        }

        public string Id => id;
    }
}
