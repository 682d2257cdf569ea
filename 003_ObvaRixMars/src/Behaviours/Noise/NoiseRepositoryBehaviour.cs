/*
 * Keeps a scene-wide registry of noise inputs and answers range queries for emitters. The first
 * instance to wake becomes Instance, and later ones remove themselves. The list changes through
 * Add, Remove or a full rescan with Refresh. Find filters it by distance and by the emitter's
 * output id.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Noise {
    public class NoiseRepositoryBehaviour : MonoBehaviour {
        private List<NoiseInputBehaviour> inputs = new List<NoiseInputBehaviour>();

        public static NoiseRepositoryBehaviour Instance { get; private set; }

        [UsedImplicitly]
        private void Awake() {
            if(null != Instance && this != Instance) {
                // Destroys only this component, not its GameObject, so a duplicate repository
                // leaves the rest of that object intact.
                Destroy(this);
                return;
            }

            Instance = this;
        }

        public void Refresh() {
            inputs = new List<NoiseInputBehaviour>(FindObjectsOfType<NoiseInputBehaviour>());
        }

        public void Add(NoiseInputBehaviour inputBehaviour) {
            inputs.Add(inputBehaviour);
        }

        public void Remove(string inputId) {
            // Removes every input with that id, duplicates included.
            inputs.RemoveAll(i => i.Id == inputId);
        }

        public List<NoiseInputBehaviour> Find(float radius, NoiseOutputBehaviour source) {
            var origin = source.transform.position;
            var id = source.Id;

            // The comparison is strictly less than, so an input exactly at the radius is excluded.
            // Inputs whose own output component has the emitter's id are skipped, so an object
            // doesn't hear its own noise.
            return inputs
                .Where(behaviour => Vector3.Distance(behaviour.transform.position, origin) < radius &&
                                    behaviour.GetComponent<NoiseOutputBehaviour>().Id != id)
                .ToList();
        }
    }
}
