/*
 * Makes the main camera follow a tracked object from a fixed height and offset, easing its
 * position and field of view each frame. Initialize sets the object to follow, and Update does
 * nothing until then. With Normalize on, the target point is pushed along the object's facing by
 * Shift, and a little further when it faces negative z. SetFieldOfView widens the view for a few
 * seconds, and SetElevationFieldOfView holds a wider view while active. SetRecoil jolts the camera
 * back along an actor's facing, and the following frames ease it back.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours {
    public class SimpleCameraBehaviour : MonoBehaviour {
        [Range(0, 360)]
        [SerializeField]
        private float xAngle = 50.0f;

        [SerializeField]
        private float yShift = 18.85f;

        [SerializeField]
        private float zShift = -16.19f;

        private const float Smoothing = 5.0f;

        public bool Normalize { get; set; }
        public float Shift { get; set; }

        private float defaultFieldOfFiew = 30.0f;
        private float currentFieldOfFiew;
        private float previousShift;

        private const float FieldOfViewDelayTime = 4.0f;
        private const float FieldOfViewZoomPercent = 0.2f;

        private IEnumerator fieldOfViewDelayCoroutine;

        private Camera localCamera;

        private CameraGrayscale cameraGrayscale;
        private GameObject stickObject;

        /// <summary>
        /// Fetches the main camera on first use and applies the xAngle tilt only then. Later
        /// changes to xAngle are not reapplied.
        /// </summary>
        public Camera LocalCamera {
            get {
                if (null != localCamera)
                    return localCamera;

                localCamera = Camera.main;
                localCamera.transform.eulerAngles = new Vector3(xAngle, 0, 0);

                return localCamera;
            }
        }

        private void Start() {
            currentFieldOfFiew = defaultFieldOfFiew;
        }

        [UsedImplicitly]
        private void Update() {
            if (null == stickObject)
                return;

            var xCurrentPosition = stickObject.transform.position.x;
            var yCurrentPosition = yShift;
            var zCurrentPosition = stickObject.transform.position.z + zShift;

            // The current height is taken as yShift rather than the camera's real height, so the
            // vertical part snaps to yShift instead of easing.
            var cameraCurrentPosition = new Vector3(LocalCamera.transform.position.x, yShift,
                LocalCamera.transform.position.z);

            var normMult = Vector3.zero;
            if (Normalize) {

                // A Shift of zero falls back to 1 unit.
                var _shift = !Shift.IsZeroFloat() ? Shift : 1f;

                // Facing negative z adds FieldOfViewZoomPercent, so a Shift of 5 becomes 6.
                var _shiftBuff = stickObject.transform.forward.normalized.z < 0
                    ? _shift + _shift * FieldOfViewZoomPercent
                    : _shift;

                normMult = stickObject.transform.forward.normalized * (!_shiftBuff.IsZeroFloat() ? _shiftBuff : 1f);
            }

            var toPosition = new Vector3(xCurrentPosition, yCurrentPosition, zCurrentPosition) + normMult;

            // Uses the localCamera field directly, which the LocalCamera getter calls above have
            // filled. The factor Smoothing times deltaTime closes about 8% of the remaining gap
            // per frame at 60 fps.
            localCamera.transform.position =
                Vector3.Lerp(cameraCurrentPosition, toPosition, Smoothing * Time.deltaTime);

            localCamera.fieldOfView = Mathf.Lerp(localCamera.fieldOfView,
                currentFieldOfFiew,
                Smoothing * Time.deltaTime);
        }

        private IEnumerator FieldOfViewDelay() {
            // 30 plus 30 times 0.2 gives 36 degrees for 4 seconds, then back to 30.
            currentFieldOfFiew = defaultFieldOfFiew + defaultFieldOfFiew * FieldOfViewZoomPercent;

            yield return new WaitForSeconds(FieldOfViewDelayTime);

            currentFieldOfFiew = defaultFieldOfFiew;
            fieldOfViewDelayCoroutine = null;
        }

        public void Initialize(GameObject trackObject) {
            stickObject = trackObject;
        }

        public void SetFieldOfView() {
            // Cancelling a pending restore means repeated calls extend the widened view instead of
            // letting an earlier timer cut it short.
            if (fieldOfViewDelayCoroutine != null) {
                StopCoroutine(fieldOfViewDelayCoroutine);
                fieldOfViewDelayCoroutine = null;
            }

            fieldOfViewDelayCoroutine = FieldOfViewDelay();
            StartCoroutine(fieldOfViewDelayCoroutine);
        }

        /// <summary>
        /// Elevation is added to the default view angle, so 10 gives 40 degrees. An inactive call
        /// restores the default.
        /// </summary>
        public void SetElevationFieldOfView(bool isActive = false, float elevation = 0) {
            if(isActive)
                currentFieldOfFiew = defaultFieldOfFiew + elevation;
            else
                currentFieldOfFiew = defaultFieldOfFiew;
        }

        public void SetRecoil(float value, Transform actor) {
            // Moves the camera instantly; the next Update eases it back toward the follow point.
            localCamera.transform.position -= (actor.forward * value);
        }
    }
}
