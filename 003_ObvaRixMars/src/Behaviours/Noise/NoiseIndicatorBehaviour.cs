/*
 * Each physics step places this indicator on a circle of radius NoiseIndicatorDistance around its
 * parent's origin, on the side facing the target as seen from the actor, and prints the distance.
 * Init supplies the two transforms; until both are set, FollowTarget does nothing.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Noise
{
    public class NoiseIndicatorBehaviour : MonoBehaviour
    {
        private const float NoiseIndicatorDistance = 400f;
        private const float MaxDistanceForRender = 200f;
        private const string HideAnimatorKey = "IsHide";

        [SerializeField]
        private Transform innerIcon;

        [SerializeField]
        private Text distanceText;

        private bool isAlly;

        private Transform currentActor;
        private Transform currentTarget;

        public NoiseIndicatorBehaviour()
        {
        }

        public void Init(Transform actor, Transform target, bool isAlly = false)
        {
            currentActor = actor;
            currentTarget = target;
            this.isAlly = isAlly;
        }

        [UsedImplicitly]
        private void FixedUpdate()
        {
            FollowTarget();
        }

        private void FollowTarget()
        {
            if (null == currentActor || null == currentTarget)
            {
                return;
            }

            var currentActorPosition = currentActor.position;
            var currentTargetPosition = currentTarget.position;
            var actorDirection = currentTargetPosition - currentActorPosition;
            var newPosition = Vector3.zero;

            // Vector3.Angle is unsigned, so this spans -90 to 90; e.g. a target along +x gives
            // -90, putting the indicator at x = 400, y = 0, and one along +z gives 0, putting it
            // at y = 400.
            var indicatorAngle = Vector3.Angle(Vector3.right, actorDirection) - 90f;
            var textRotation = 0;
            var xOffset = -NoiseIndicatorDistance;
            var yOffset = NoiseIndicatorDistance;
            var distanceToPlayer = Vector3.Distance(currentActor.position, currentTarget.position);

            // The unsigned angle cannot tell ahead from behind, so a target with smaller z flips
            // the y offset to -400, rotates the whole indicator 180 degrees about x and moves the
            // text to the other side.
            if (currentTargetPosition.z < currentActorPosition.z)
            {
                textRotation = -180;
                yOffset = -NoiseIndicatorDistance;
            }

            newPosition.x = xOffset * Mathf.Sin(indicatorAngle * Mathf.Deg2Rad);
            newPosition.y = yOffset * Mathf.Cos(indicatorAngle * Mathf.Deg2Rad);
            newPosition.z = 0;

            distanceText.transform.localPosition = new Vector3(0, textRotation == 0 ? -52 : 52, 0);
            distanceText.transform.localEulerAngles = new Vector3(0, textRotation, 0);
            // Beyond 200 m a non-ally indicator keeps whatever text it last showed.
            if (distanceToPlayer < MaxDistanceForRender || isAlly)
            {
                distanceText.text = distanceToPlayer.ToString("0.0") + "m";
            }

            innerIcon.localEulerAngles = new Vector3(0, 0, -indicatorAngle - textRotation);
            transform.localEulerAngles = new Vector3(textRotation, 0, indicatorAngle);
            transform.localPosition = newPosition;
        }
    }
}
