/*
 * Spins the wheel about its Z axis and brings it to rest on the angle of a chosen item index.
 * StartAnimating resets the state and starts at startSpeed, and Update then accelerates to
 * rotatingSpeed. Once the wheel is at full speed and StopAnimationgOnIndex has set targetAngle,
 * Update computes a stopping distance (random jitter plus three extra turns) and counts it down
 * with a linear slowdown. Reaching it sets IsAnimating false, which completes the subject returned
 * by StopAnimationgOnIndex. After delayEndAnimation milliseconds a slow correction then rotates
 * the wheel back by the jitter onto the exact target.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune
{
    public class WheelAnimatingBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Total width of the random jitter added to the stopping distance, applied as plus or
        /// minus 15 degrees and later removed by the correction pass.
        /// </summary>
        private const float RandAngle = 30f;
        /// <summary>
        /// Half of OffsetItemAngle, so an index maps to the middle of its 45-degree slot rather
        /// than to its edge; 45-degree spacing gives eight distinct positions per turn.
        /// </summary>
        private const float OffsetAngle = 22.5f;
        private const float OffsetItemAngle = 45f;
        private const float DoublePiAngle = 360f;
        private const float PiAngle = 180f;
        /// <summary>
        /// Length of the slowdown zone: speed falls linearly once fewer than 540 degrees remain.
        /// </summary>
        private const float SpaceAngle = 540f;
        /// <summary>
        /// Three extra full turns added to the stopping distance so the wheel keeps spinning
        /// visibly before landing.
        /// </summary>
        private const float AdditionAngle = 1080f;

        [SerializeField]
        private float rotatingSpeed = 700f;

        [SerializeField]
        private float accelerateSpeed = 400f;

        [SerializeField]
        private float rotatingMinSpeed = 10f;

        [SerializeField]
        private float returnToValueSpeed = 18f;

        /// <summary>
        /// Negative, so the wheel first turns backwards; with the default acceleration of 400 it
        /// takes (700 + 150) / 400 = 2.125 s to reach full speed.
        /// </summary>
        [SerializeField]
        private float startSpeed = -150f;

        /// <summary>
        /// Milliseconds between the wheel stopping and the start of the slow correction back onto
        /// the exact target angle.
        /// </summary>
        [SerializeField]
        private int delayEndAnimation = 300;

        private float currentSpeed;
        /// <summary>
        /// Degrees still to rotate, counted down by StoppingUpdate and then reused by FinishingAnim
        /// for the correction, where its sign gives the direction.
        /// </summary>
        private float angleToStop;

        /// <summary>
        /// Created anew by each StopAnimationgOnIndex call; emits once and completes when
        /// IsAnimating is set to false.
        /// </summary>
        private Subject<Unit> animating;
        private bool isAnimatingValue;

        private bool isStartingAnimate;
        private bool isStopping;
        private bool isFinishing;

        /// <summary>
        /// Target Z angle in (-180, 180]; null until StopAnimationgOnIndex supplies it, and while
        /// null the wheel keeps spinning at full speed.
        /// </summary>
        private float? targetAngle;

        /// <summary>
        /// Pending delay timer from StartFinishingAnim; disposed on reset or restart so an old
        /// correction cannot fire during a new spin.
        /// </summary>
        private IDisposable endAnimation;

        private bool IsAnimating
        {
            get
            {
                return this.isAnimatingValue;
            }

            // Setting false notifies and completes the current subject, which is how callers of
            // StopAnimationgOnIndex learn the wheel has stopped; RestetWheel therefore also
            // signals them.
            set
            {
                this.isAnimatingValue = value;
                if (this.animating != null && !this.IsAnimating)
                {
                    this.animating.OnNext(Unit.Default);
                    this.animating.OnCompleted();
                }
            }
        }

        /// <summary>
        /// Same reset as StartAnimating but leaves the wheel idle, so Update does nothing until the
        /// next start.
        /// </summary>
        public void RestetWheel()
        {
            this.endAnimation.DisposeSafe();
            this.currentSpeed = this.startSpeed;
            this.angleToStop = 0f;
            this.targetAngle = null;
            this.isStopping = false;
            this.isStartingAnimate = true;
            this.isFinishing = false;
            this.IsAnimating = false;
        }

        public void StartAnimating()
        {
            this.endAnimation.DisposeSafe();
            this.currentSpeed = this.startSpeed;
            this.angleToStop = 0f;
            this.targetAngle = null;
            this.isStopping = false;
            this.isStartingAnimate = true;
            this.isFinishing = false;
            this.IsAnimating = true;
        }

        /// <summary>
        /// Only records the target; the actual stop begins in Update once the wheel is at full
        /// speed, so this can be called before or after acceleration ends.
        /// </summary>
        public IObservable<Unit> StopAnimationgOnIndex(int itemPosition)
        {
            this.animating.DisposeSafe();
            this.animating = new Subject<Unit>();

            this.targetAngle = this.GetAngleForIndex(itemPosition);
            return this.animating;
        }

        private float GetAngleForIndex(int index)
        {
            // Example: index 3 gives 22.5 + 135 = 157.5; index 4 gives 202.5, which is over 180
            // and becomes -157.5, matching the range GetNeedAngle uses.
            float finishAngle = WheelAnimatingBehaviour.OffsetAngle + (index * WheelAnimatingBehaviour.OffsetItemAngle);
            if (finishAngle > WheelAnimatingBehaviour.PiAngle)
            {
                finishAngle -= WheelAnimatingBehaviour.DoublePiAngle;
            }

            WxLogger.Info(string.Format("finishAngle {0} index {1}", finishAngle, index));
            return finishAngle;
        }

        private void Update()
        {
            // The correction runs before the IsAnimating check because it happens after the wheel
            // has already been marked as stopped.
            if (this.isFinishing)
            {
                this.FinishingAnim();
            }

            if (!this.IsAnimating)
            {
                return;
            }

            if (this.isStartingAnimate && this.currentSpeed < this.rotatingSpeed)
            {
                this.currentSpeed += this.accelerateSpeed * Time.deltaTime;
            }

            // Reached every frame at full speed until a target exists; StartStoppingWheelIfNeeded
            // clamps the speed and only switches to stopping once targetAngle is set.
            if (this.currentSpeed >= this.rotatingSpeed && !this.isStopping)
            {
                this.StartStoppingWheelIfNeeded();
            }

            if (this.IsAnimating)
            {
                if (this.isStopping)
                {
                    this.StoppingUpdate();
                }
                else
                {
                    this.gameObject.transform.Rotate(Vector3.forward, this.currentSpeed * Time.deltaTime);
                }
            }

            // True here only on the frame StoppingUpdate reached the target, since an idle wheel
            // returned earlier, so the timer starts once per stop.
            if (!this.IsAnimating)
            {
                this.StartFinishingAnim();
            }
        }

        private void StartStoppingWheelIfNeeded()
        {
            this.isStartingAnimate = false;
            this.currentSpeed = this.rotatingSpeed;
            if (this.targetAngle.HasValue)
            {
                this.isStopping = true;
                // Target minus current angle lies within (-360, 360) and the jitter adds up to 15
                // either way, so the distance falls between about 705 and 1455 degrees, always
                // above the 540-degree slowdown zone.
                this.angleToStop = this.GetNeedAngle(true) + WheelAnimatingBehaviour.AdditionAngle;
            }
        }

        private void StoppingUpdate()
        {
            if (this.angleToStop < WheelAnimatingBehaviour.SpaceAngle)
            {
                // Slowdown proportional to the remaining angle, e.g. 270 degrees left gives 700 *
                // 270 / 540 = 350 degrees per second, never below rotatingMinSpeed so the wheel
                // cannot stall.
                this.currentSpeed = Mathf.Max(this.rotatingMinSpeed, this.rotatingSpeed * this.angleToStop / WheelAnimatingBehaviour.SpaceAngle);
            }

            float temp = this.currentSpeed * Time.deltaTime;
            // When this step would reach or pass zero (as judged by LessOrEquals with 0.99), it is
            // cut to the exact remainder so the wheel lands on the computed angle, and the stop is
            // signalled.
            if ((this.angleToStop - temp).LessOrEquals(0, 0.99f))
            {
                temp = this.angleToStop;
                this.IsAnimating = false;
            }

            this.angleToStop -= temp;

            this.gameObject.transform.Rotate(Vector3.forward, temp);
        }

        private void FinishingAnim()
        {
            if (this.currentSpeed < this.returnToValueSpeed)
            {
                this.currentSpeed += this.accelerateSpeed * Time.deltaTime;
            }

            // Direction follows the sign of the remaining correction, while speed ramps from 0 up
            // to returnToValueSpeed.
            float temp = this.currentSpeed * Time.deltaTime * (this.angleToStop > 0 ? 1 : -1);

            float res = this.angleToStop - temp;

            // From either side, the last step is clamped to the remainder and the correction ends.
            if (this.angleToStop > 0 && res.LessOrEquals(0, 0.99f))
            {
                temp = this.angleToStop;
                this.isFinishing = false;
            }
            else if (this.angleToStop < 0 && res.GreaterOrEquals(0, 0.99f))
            {
                temp = this.angleToStop;
                this.isFinishing = false;
            }

            this.angleToStop -= temp;

            this.gameObject.transform.Rotate(Vector3.forward, temp);
        }

        private void StartFinishingAnim()
        {
            this.endAnimation = Observable.Timer(TimeSpan.FromMilliseconds(this.delayEndAnimation))
                                          .Subscribe(_ =>
                                          {
                                              // With the target set this is target minus current
                                              // angle, which after the stop is the negated jitter,
                                              // e.g. a jitter of +10 yields -10 and the wheel
                                              // eases back 10 degrees.
                                              this.angleToStop = this.GetNeedAngle(false);
                                              this.currentSpeed = 0;
                                              this.isFinishing = true;
                                          }, ex => { WxLogger.Err(ex); });
        }

        private float GetNeedAngle(bool isRand)
        {
            // Euler Z comes back in [0, 360); shifting values above 180 gives (-180, 180], the
            // same range as the target angles.
            float toRot = this.transform.rotation.eulerAngles.z;
            if (toRot > WheelAnimatingBehaviour.PiAngle)
            {
                toRot -= WheelAnimatingBehaviour.DoublePiAngle;
            }

            if (this.targetAngle.HasValue)
            {
                float temp = this.targetAngle.Value - toRot;
                if (isRand)
                {
                    temp += UnityEngine.Random.Range(-WheelAnimatingBehaviour.RandAngle / 2, WheelAnimatingBehaviour.RandAngle / 2);
                }

                toRot = temp;
            }

            // Without a target the normalized current angle itself is returned.
            return toRot;
        }
    }
}
