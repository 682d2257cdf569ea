/*
 * Moves a bullet in a straight line from a start point to a target at a random speed, once Init
 * has been called. Update does nothing before Init.
 */
using UnityEngine;

namespace ObvaRix.Mars.Behaviours {
    public class SimpleBulletBehaviour : MonoBehaviour {
        private const float DefaultSpeedMin = 40f;
        private const float DefaultSpeedMax = 60f;

        private Vector3 start;
        private Vector3 target;
        private bool isInitialized;
        private float startTime;
        private float journeyLength;
        private float currentSpeed;

        private void Update() {
            if (!isInitialized)
                return;

            // Position is worked out from elapsed time rather than per-frame steps. With length 50
            // and speed 50, half a second gives fraction 0.5. Lerp clamps at the target after one
            // second.
            var distCovered = (Time.time - startTime) * currentSpeed;
            var fracJourney = distCovered / journeyLength;

            transform.position = Vector3.Lerp(start, target, fracJourney);
        }

        private void OnCollisionEnter(Collision other) {
        }

        /// <summary>
        /// Flight time in seconds: 30 units at speed 40 gives 0.75.
        /// </summary>
        public float GetTime => journeyLength / currentSpeed;

        public void Init(Vector3 oPos, Vector3 tPos) {
            // The same vertical offset goes onto both ends, so the path stays parallel to the line
            // between the given points.
            var sRand = new Vector3(
                0,
                Random.Range(-0.25f, 0.25f),
                0);

            transform.LookAt(tPos);
            start = oPos + sRand;
            target = tPos + sRand;
            startTime = Time.time;
            // Measured between the unshifted points, which gives the same length because both ends
            // share the offset.
            journeyLength = Vector3.Distance(oPos, tPos);
            currentSpeed = Random.Range(DefaultSpeedMin, DefaultSpeedMax);
            isInitialized = true;
        }
    }
}
