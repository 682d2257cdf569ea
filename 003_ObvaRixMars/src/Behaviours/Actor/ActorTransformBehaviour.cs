/*
 * Moves and animates an actor's CharacterController in two modes. The local player drives it with
 * stick axes through Move(h, v). For a remote actor, Move(Orientation) stores the last packet and
 * Update eases toward it every frame, snapping when very close or far. The aim, sprint and crouch
 * setters share one set of speed fields, so the setter that ran last decides currentSpeed and the
 * animator playback rate, and each change is published on a subject for listeners. Animation
 * events place pooled footprints, a timer emits footstep noise while moving, and roof triggers
 * report cover for the player's own actor. Initialize must run before movement because every speed
 * field starts at zero.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Scenes.Hive.Buffers;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorTransformBehaviour : MonoBehaviour
    {
        public const float TimeToDisableStuck = 15f;

        /// <summary>
        /// Upper bound for smooth aiming turns: Rotate turns gradually only while smoothMultiply is
        /// below this, otherwise it faces the input at once.
        /// </summary>
        private const float MaxSmoothMultiply = 10f;
        private const float DefaultGravity = 9.8f;
        private const float DefaultRotateSpeed = 12f;

        private const string MoveAnimationKey = "isRun";
        private const string AimAnimationKey = "isAim";
        private const string CrouchAnimationKey = "isKneel";
        private const string RoofMaskKey = "Roof";

        /// <summary>
        /// Milliseconds between footstep noise emissions in EnableNoiseEmitter.
        /// </summary>
        private const int NoiseEmitDelay = 500;
        /// <summary>
        /// Number of pooled footprint objects created for each foot in the shared buffers.
        /// </summary>
        private const int StepCount = 24;
        /// <summary>
        /// Seconds of blocked input MoveLocal tolerates before briefly disabling Player/Default
        /// collisions.
        /// </summary>
        private const int MaxTimeToStuck = 2;

        /// <summary>
        /// When false, MoveRemote always steps toward the received position and never teleports to
        /// it.
        /// </summary>
        [SerializeField]
        private bool snapEnabled = true;

        /// <summary>
        /// Remote targets closer than this distance are placed directly instead of being stepped
        /// toward.
        /// </summary>
        [SerializeField]
        private float nearSnapFactor = 0.1f;

        /// <summary>
        /// Remote targets farther than this distance are also placed directly, so a lagging actor
        /// catches up at once instead of walking.
        /// </summary>
        [SerializeField]
        private float farSnapFactor = 4f;

        [SerializeField]
        private TrailRenderer sprintTrail;

        [Header("Step Prefabs"), SerializeField]
        private GameObject leftStepPrefab;

        [SerializeField]
        private GameObject rightStepPrefab;

        private Animator actorAnimator;
        private CharacterController actorController;
        /// <summary>
        /// Latest orientation received for a remote actor; Update keeps moving toward it every
        /// frame until Snap clears it.
        /// </summary>
        private Orientation next;
        /// <summary>
        /// Position before the last movement step; while it is still Vector3.zero, no step has
        /// happened yet and Moving stays false.
        /// </summary>
        private Vector3 previousPosition = Vector3.zero;

        /// <summary>
        /// Raised on each footprint animation event, with true for the left foot.
        /// </summary>
        private readonly ISubject<bool> stepSubject = new Subject<bool>();
        private readonly ISubject<bool> roofSubject = new Subject<bool>();
        private readonly ISubject<bool> sprintSubject = new Subject<bool>();
        private readonly ISubject<bool> aimSubject = new Subject<bool>();


        private bool aimEnabled;
        private bool sprintEnabled;
        private bool crouchEnabled;
        /// <summary>
        /// True during the half-second window in which PushActorThrowObject has collisions
        /// disabled; MoveLocal skips gravity meanwhile.
        /// </summary>
        private bool isStuck;
        private bool isStuckEnamble;
        private bool underRoof;

        private float moveSpeed;
        private float moveSpeedRate;

        private float aimSpeed;
        private float aimSpeedRate;

        private float sprintSpeed;
        private float sprintSpeedRate;

        private float crouchSpeed;
        private float crouchSpeedRate;

        private float currentSpeed;
        private float currentSpeedRate;

        /// <summary>
        /// Seconds of continuous blocked movement, reset whenever the input moves the body
        /// normally.
        /// </summary>
        private float timeToStuck;
        /// <summary>
        /// Turn rate for smooth aiming, read once from the joystick sensitivity preference in
        /// Awake.
        /// </summary>
        private float smoothMultiply;
        /// <summary>
        /// Last footstep noise level computed by the emitter loop.
        /// </summary>
        private float noise;

        private TimeSpan currentDelay;
        private IDisposable stepCreateLoop;
        private NoiseOutputBehaviour defaultNoiseBehaviour;
        private ActorDef currentActorDef;
        private ActorBehaviour behaviour;
        private ActorCrouchBehaviour crouchBehaviour;
        /// <summary>
        /// Running fade coroutine for the sprint trail, or null when none is active.
        /// </summary>
        private IEnumerator trailRoutine;

        [UsedImplicitly]
        private void Awake()
        {
            // Sibling components are cached once here and used without null checks later; the
            // stuck push starts enabled.
            behaviour = GetComponent<ActorBehaviour>();
            actorAnimator = GetComponent<Animator>();
            actorController = GetComponent<CharacterController>();
            defaultNoiseBehaviour = GetComponent<NoiseOutputBehaviour>();
            crouchBehaviour = GetComponent<ActorCrouchBehaviour>();
            smoothMultiply = PrefsStorage.Instance.SensitivityJoystick;
            isStuckEnamble = true;
        }

        [UsedImplicitly]
        private void Start()
        {
            // The footprint pools are shared by all actors, so only the first actor to start while
            // they are empty creates both of them, each holding 24 objects.
            var buffersBehaviour = SharedBuffersBehaviour.Instance;
            if (null != buffersBehaviour && buffersBehaviour.LeftStepsBuffer == null)
            {
                buffersBehaviour.LeftStepsBuffer = new ObjectBuffer(leftStepPrefab, StepCount);
                buffersBehaviour.RightStepsBuffer = new ObjectBuffer(rightStepPrefab, StepCount);
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            // An occluded actor neither moves nor updates Moving.
            if (behaviour.Occluded) return;
            if (next != null)
            {
                var targetPosition = next.Position.ToVector();
                var targetRotation = next.Rotation.ToQuaternion();
                var types = next.TypeFlags;

                MoveRemote(actorController, targetPosition, targetRotation, types);
            }
            
            // Compares against the start of the last MoveRemote or MoveLocal step, so a frame with
            // no movement call still compares against that step's start.
            Moving = actorController.transform.position != previousPosition && Vector3.zero != previousPosition;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only the player's own actor reacts to roof triggers; the roof mesh switches to
            // shadows-only, so it disappears from view but still casts its shadow.
            if (other.gameObject.layer == LayerMask.NameToLayer(RoofMaskKey) && GetComponent<ActorBehaviour>().Self)
            {
                underRoof = true;
                roofSubject.OnNext(underRoof);

                var meshRenderer = other.GetComponent<MeshRenderer>();
                if (null != meshRenderer)
                    meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(RoofMaskKey) && GetComponent<ActorBehaviour>().Self)
            {
                // Leaving the roof restores normal rendering and reports the actor as uncovered.
                underRoof = false;
                roofSubject.OnNext(underRoof);

                var meshRenderer = other.GetComponent<MeshRenderer>();
                if (null != meshRenderer)
                    meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
        }

        public void Initialize(ActorDef actorDef)
        {
            // Derives every state speed from the definition's base speed; for example, Speed 4
            // with SprintSpeedRate 1.5 gives sprintSpeed 6 and an animator rate of 1.5 while
            // sprinting.
            currentActorDef = actorDef;

            moveSpeed = actorDef.Speed;
            moveSpeedRate = 1f;

            sprintSpeed = moveSpeed * actorDef.SprintSpeedRate;
            sprintSpeedRate = actorDef.SprintSpeedRate;

            crouchSpeed = moveSpeed * actorDef.CrouchSpeedRate;
            crouchSpeedRate = actorDef.CrouchSpeedRate;

            currentSpeed = moveSpeed;
            currentSpeedRate = moveSpeedRate;

            actorAnimator.speed = currentSpeedRate;

            // Aim starts at full move speed, so AimListener publishes false on aiming until a rate
            // below 1 is set.
            ChangeAimSpeed(1f);
        }

        /// <summary>
        /// Scales aiming speed from the current moveSpeed, so it must come after Initialize; 0.5
        /// with moveSpeed 4 gives 2. The new speed takes effect the next time AimEnabled is
        /// assigned.
        /// </summary>
        public void ChangeAimSpeed(float value)
        {
            aimSpeed = moveSpeed * value;
            aimSpeedRate = value;
        }

        /// <summary>
        /// Called by name from animation events, where a positive id marks the left foot. The step
        /// event fires before the invisibility check, so listeners get steps that leave no
        /// footprint.
        /// </summary>
        [UsedImplicitly]
        public void CreateStepObject(int id)
        {
            var buffersBehaviour = SharedBuffersBehaviour.Instance;
            if (null == buffersBehaviour || buffersBehaviour.LeftStepsBuffer == null)
                return;

            var leftObjectsBuffer = buffersBehaviour.LeftStepsBuffer;
            var rightObjectsBuffer = buffersBehaviour.RightStepsBuffer;
            var stepsBufferParent = buffersBehaviour.StepsBufferParent;

            var isLeft = id > 0;
            var actorCrouchBehaviour = GetComponent<ActorCrouchBehaviour>();

            stepSubject.OnNext(isLeft);
            if (actorCrouchBehaviour.IsInvisible)
                return;

            // Footprints lie flat (90 degrees on X), follow the actor's yaw, sit at height 0.1 and
            // are shifted a sixth of a unit toward the matching side of the body.
            var stepRotation = Quaternion.Euler(90, transform.rotation.eulerAngles.y, 0);
            var stepPosition = new Vector3(transform.position.x, 0.1f, transform.position.z) +
                               (isLeft ? -transform.right / 6 : transform.right / 6);
            var stepObject = isLeft
                ? leftObjectsBuffer.Instantiate(stepPosition, stepRotation, stepsBufferParent)
                : rightObjectsBuffer.Instantiate(stepPosition, stepRotation, stepsBufferParent);

            // Each footprint goes back to its pool after the actor definition's FootprintsDelay.
            if (isLeft) leftObjectsBuffer.Destroy(this, stepObject, currentActorDef.FootprintsDelay);
            else rightObjectsBuffer.Destroy(this, stepObject, currentActorDef.FootprintsDelay);
        }

        public void EnableNoiseEmitter()
        {
            // Every 500 ms on the main thread, while Moving, emits footstep noise. Sprinting adds
            // two thirds on top of FootprintsNoise (6 becomes 10); otherwise half is used (6
            // becomes 3). Each call starts another interval subscription.
            var delay = TimeSpan.FromMilliseconds(NoiseEmitDelay);
            Observable.Interval(delay).ObserveOnMainThread().Subscribe(_ =>
            {
                if (null != defaultNoiseBehaviour && Moving)
                {
                    noise = sprintEnabled
                        ? currentActorDef.FootprintsNoise + currentActorDef.FootprintsNoise / 1.5f
                        : currentActorDef.FootprintsNoise / 2f;

                    defaultNoiseBehaviour.Emit(defaultNoiseBehaviour.Id, noise);
                }
            });
        }

        public void ResetStates()
        {
            // Aim and crouch are cleared before sprint, so the sprint setter takes its normal path
            // and restores move speed, unless the crouch behaviour reports invisibility.
            AimEnabled = false;
            CrouchEnabled = false;
            SprintEnabled = false;
            actorAnimator.SetBool(MoveAnimationKey, false);
            actorAnimator.SetBool(CrouchAnimationKey, false);
        }

        private void MoveRemote(CharacterController body, Vector3 toPosition, Quaternion toRotation, Orientation.Types types)
        {
            // Records the starting point so Update can tell whether this step moved the actor.
            previousPosition = body.transform.position;
            var currentPosition = body.transform.position;
            var currentRotation = body.transform.rotation;
            // If RichNumber's comparison puts the distance within 0.1 of zero, the actor counts as
            // arrived and the run animation stops.
            var isEquals = RichNumber.IsEqualsFloat(Vector3.Distance(currentPosition, toPosition), 0f, 0.1f);
            var trans = body.gameObject.transform;

            // A zero target position counts as no target and leaves the actor in place.
            if (toPosition != Vector3.zero && toPosition != trans.position && !isEquals)
            {
                var distance = (currentPosition - toPosition).magnitude;

                // With the default factors, gaps under 0.1 or over 4 units are closed by teleport,
                // and anything in between is walked at currentSpeed.
                if (snapEnabled && (distance < nearSnapFactor || distance > farSnapFactor))
                {
                    gameObject.transform.position = toPosition;
                }
                else
                {
                    // MoveTowards caps the step at speed times frame time, so 5 units/s at 0.02 s
                    // moves 0.1 units. CharacterController.Move needs a displacement, hence the
                    // current position is subtracted.
                    var velocity = Vector3.MoveTowards(
                        currentPosition,
                        toPosition,
                        Time.deltaTime * currentSpeed
                    );

                    body.Move(velocity - currentPosition);
                }

                actorAnimator.SetBool(MoveAnimationKey, true);
            }
            else
            {
                actorAnimator.SetBool(MoveAnimationKey, false);
            }
            
            // Rotation covers Time.deltaTime times 12 of the remaining angle each frame, about a
            // fifth at 60 fps.
            if (Quaternion.Angle(currentRotation, toRotation) > 0f)
            {
                body.transform.rotation = Quaternion.Slerp(
                    currentRotation,
                    toRotation,
                    Time.deltaTime * DefaultRotateSpeed
                );   
            }

            // Aim and sprint are re-applied from the packet flags every frame, which also resets
            // currentSpeed before the next step.
            AimEnabled = types.Has(Orientation.Types.IsAim);
            SprintEnabled = types.Has(Orientation.Types.GraduallyInvisible);

            var previous = currentPosition;
            currentPosition = body.transform.position;

            // The real displacement drives the strafe blend. (-dx, dz) becomes an angle, the yaw
            // is subtracted, and Vector3.up rotated by the result gives axes relative to facing.
            // With yaw 0, moving along +x gives angle 90, AxisX 1 and AxisY 0, and moving along +z
            // gives AxisX 0 and AxisY 1.
            var speed = currentPosition - previous;
            var vel = new Vector3(-speed.x, speed.z, 0);
            if (vel != Vector3.zero)
            {
                var rot = body.transform.rotation.eulerAngles.y < 0
                    ? 0
                    : body.transform.rotation.eulerAngles.y;
                var angel = AngleInDeg(Vector3.zero,vel) - rot;

                var eul = (Quaternion.Euler(0,0,-angel) * Vector3.up);

                actorAnimator.SetFloat("AxisX",eul.x);
                actorAnimator.SetFloat("AxisY",eul.y);                
            }
            else
            {
                actorAnimator.SetFloat("AxisX",0);
                actorAnimator.SetFloat("AxisY",0);                  
            }

        }

        private void MoveLocal(CharacterController body, float h, float v)
        {
            // Records the start so Update and the stuck check can compare against it.
            previousPosition = body.transform.position;

            // Input is normalized, so only its direction matters, diagonals are not faster, and
            // zero input gives no motion.
            var velocity = new Vector3(h, 0.0f, v).normalized *
                           currentSpeed * Time.deltaTime;
            body.Move(velocity);

            var actDistance = Vector3.Distance(previousPosition, body.transform.position);
            // Input that moves the body less than a tenth of its intended distance counts toward
            // being stuck.
            if (velocity != Vector3.zero && actDistance < velocity.magnitude * 0.1f)
            {
                // For example, at speed 5 with 0.02 s frames the body should move 0.1, so any step
                // under 0.01 adds frame time. After more than 2 s of this the push runs and the
                // counter restarts.
                timeToStuck += Time.deltaTime;

                if (timeToStuck > MaxTimeToStuck && isStuckEnamble)
                {
                    PushActorThrowObject();
                    timeToStuck = 0;
                }
            }
            else
            {
                timeToStuck = 0;
            }

            // Gravity moves the body a fixed 9.8 times frame time each frame rather than building
            // up fall speed, and it is skipped while the push has collisions disabled.
            if (!body.isGrounded && !isStuck)
            {
                var falling = Vector3.zero;
                falling.y -= DefaultGravity * Time.deltaTime;

                body.Move(falling);
            }

            // Outside aim the body turns toward the input and runs when either axis is non-zero.
            // While aiming, MoveLocal does not rotate the body, and the stick only feeds the
            // strafe axes, computed as in MoveRemote.
            if (!AimEnabled)
            {
                Rotate(h, v);
                var isMove = !(RichNumber.IsZeroFloat(h) && RichNumber.IsZeroFloat(v));
                actorAnimator.SetBool(MoveAnimationKey, isMove);
            }
            else if (AimEnabled)
            {
                var vel = new Vector3(-h, v, 0);
                if (vel != Vector3.zero)
                {
                    var rot = transform.rotation.eulerAngles.y < 0
                        ? 0
                        : transform.rotation.eulerAngles.y;
                    var angel = AngleInDeg(Vector3.zero, vel) - rot;

                    var eul = (Quaternion.Euler(0, 0, -angel) * Vector3.up);

                    actorAnimator.SetFloat("AxisX", eul.x);
                    actorAnimator.SetFloat("AxisY", eul.y);
                }
                else
                {
                    actorAnimator.SetFloat("AxisX", 0);
                    actorAnimator.SetFloat("AxisY", 0);
                }
            }
        }
        
        /// <summary>
        /// Returns the direction from vec1 to vec2 in the XY plane as degrees in [0, 360), measured
        /// from +Y. (0, 1) gives 90 − 90 = 0, (-1, 0) gives 180 − 90 = 90, and (0, −1) gives −90 −
        /// 90 = −180, wrapped to 180.
        /// </summary>
        private float AngleInDeg(Vector3 vec1, Vector3 vec2){
            var ang = AngleInRad(vec1, vec2)*180/Mathf.PI -90;
            ang += (ang<0 ? 360 : 0);
            return ang;
        }
    
        private float AngleInRad(Vector3 vec1, Vector3 vec2){
            return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
        }

        /// <summary>
        /// IgnoreLayerCollision applies to every object on these layers, so for half a second
        /// nothing on Player collides with Default, letting the blocked actor pass through before
        /// the timer restores collisions.
        /// </summary>
        private void PushActorThrowObject()
        {
            Physics.IgnoreLayerCollision((int)Layer.Player, (int)Layer.Default, true);
            isStuck = true;
            Observable.Timer(TimeSpan.FromSeconds(.5f)).Subscribe(x =>
            {
                Physics.IgnoreLayerCollision((int)Layer.Player, (int)Layer.Default, false);
                isStuck = false;
            });
        }

        /// <summary>
        /// Turning the trail on stops any fade and sets its length to 0.2 s. Turning it off starts
        /// a fade only if none is running, so repeated off calls don't restart it.
        /// </summary>
        private void SetActiveTrail(bool isActive)
        {
            if (isActive)
            {
                if (null != trailRoutine)
                {
                    StopCoroutine(trailRoutine);
                    trailRoutine = null;
                }
                sprintTrail.time = 0.2f;
            }
            else if (null == trailRoutine)
            {
                trailRoutine = TrailRoutine();
                StartCoroutine(trailRoutine);
            }
        }

        /// <summary>
        /// Shrinks the trail time by frame time until it reaches zero, so a 0.2 s trail fades over
        /// about 0.2 s, then clears the handle so a later fade can start.
        /// </summary>
        private IEnumerator TrailRoutine()
        {
            while (sprintTrail.time > 0)
            {
                sprintTrail.time -= Time.deltaTime;
                yield return null;
            }
            trailRoutine = null;
        }
        /// <summary>
        /// Local input path: moves this frame right away instead of waiting for Update.
        /// </summary>
        public void Move(float horizontal, float vertical)
        {
            if(behaviour.Occluded) return;
            MoveLocal(actorController, horizontal, vertical);
        }

        /// <summary>
        /// Remote path: only stores the target, and Update moves toward it every frame until it is
        /// replaced or Snap clears it.
        /// </summary>
        public void Move(Orientation t)
        {
            if(behaviour.Occluded) return;
            next = t;
        }
        
        /// <summary>
        /// Teleports to the given orientation and drops the pending target, so Update stops easing
        /// toward an older one.
        /// </summary>
        public void Snap(Orientation t)
        {
            if(behaviour.Occluded) return;
            next = null;
            actorController.transform.position = t.Position.ToVector();
            actorController.transform.rotation = t.Rotation.ToQuaternion();
        }
        
        /// <summary>
        /// The direction is just the input vector on the XZ plane, and zero input keeps the current
        /// facing. Smoothing applies only while aiming, with no initialized ActorThrowBehaviour and
        /// sensitivity under 10, moving the forward vector by at most frame time times
        /// smoothMultiply.
        /// </summary>
        public void Rotate(float horizontal, float vertical)
        {
            if(behaviour.Occluded) return;
            var point = actorController.transform.position + new Vector3(horizontal, 0, vertical);

            if (point.magnitude > 0)
            {
                var direction = point - actorController.transform.position;

                if (Vector3.zero != direction)
                {
                    if (AimEnabled && !GetComponent<ActorThrowBehaviour>().Initialized &&
                        smoothMultiply < MaxSmoothMultiply)
                    {
                        actorController.transform.forward = Vector3.MoveTowards(
                            actorController.transform.forward, direction,
                            Time.deltaTime * smoothMultiply);
                    }
                    else
                    {
                        actorController.transform.forward = direction;
                    }
                }
            }
        }
        
        /// <summary>
        /// Ignored while crouching. Setting it always clears the sprint field directly, without
        /// fading the trail or notifying SprintListener. AimListener gets true only when aiming is
        /// on and slower than moving.
        /// </summary>
        public bool AimEnabled
        {
            get { return aimEnabled; }
            set
            {
                if (crouchEnabled) return;

                aimEnabled = value;
                aimSubject.OnNext(value && aimSpeed < moveSpeed);
                sprintEnabled = false;

                if (value)
                {
                    currentSpeed = aimSpeed;
                    currentSpeedRate = aimSpeedRate;
                }
                else
                {
                    currentSpeed = moveSpeed;
                    currentSpeedRate = moveSpeedRate;
                }

                actorAnimator.speed = currentSpeedRate;
                actorAnimator.SetBool(AimAnimationKey, value);
            }
        }

        /// <summary>
        /// While aiming or crouching, any request fades the trail and forces sprint off with a
        /// false notification. While invisible, only the trail fades and the field keeps its value.
        /// Otherwise the value is applied and speed switches between sprint and move speed.
        /// </summary>
        public bool SprintEnabled
        {
            get { return sprintEnabled; }
            set
            {
                if (aimEnabled || crouchEnabled || crouchBehaviour.IsInvisible)
                {
                    if (crouchBehaviour.IsInvisible)
                        SetActiveTrail(false);                    
                    else
                    {
                        SetActiveTrail(false);
                        sprintEnabled = false;
                        sprintSubject.OnNext(false);
                    }
                    return;
                }

                SetActiveTrail(value);

                sprintEnabled = value;
                sprintSubject.OnNext(value);

                if (value)
                {
                    currentSpeed = sprintSpeed;
                    currentSpeedRate = sprintSpeedRate;
                }
                else
                {
                    currentSpeed = moveSpeed;
                    currentSpeedRate = moveSpeedRate;
                }
                actorAnimator.speed = currentSpeedRate;
            }
        }

        /// <summary>
        /// Entering crouch is refused while aiming, but leaving is always allowed. Crouching does
        /// not clear sprint, so whichever setter ran last decides currentSpeed.
        /// </summary>
        public bool CrouchEnabled
        {
            get { return crouchEnabled; }
            set
            {
                if (!crouchEnabled && aimEnabled) return;

                crouchEnabled = value;

                if (value)
                {
                    currentSpeed = crouchSpeed;
                    currentSpeedRate = crouchSpeedRate;
                }
                else
                {
                    currentSpeed = moveSpeed;
                    currentSpeedRate = moveSpeedRate;
                }

                actorAnimator.speed = currentSpeedRate;
                actorAnimator.SetBool(CrouchAnimationKey, value);
            }
        }

        /// <summary>
        /// Set by Update from the last movement step and read by the noise emitter.
        /// </summary>
        public bool Moving { get; private set; }
        public IObservable<bool> StepListener { get { return stepSubject; } }
        public IObservable<bool> RoofListener { get { return roofSubject; } }
        public IObservable<bool> SprintListener { get { return sprintSubject; } }
        public IObservable<bool> AimListener { get { return aimSubject; } }
        public Transform BodyTransform { get { return actorController.transform; } }
        public bool UnderRoof { get { return underRoof; } }
        public float Noise { get { return noise; } }

        public float SmoothMultiply
        {
            get { return smoothMultiply; }
        }

        /// <summary>
        /// When false, MoveLocal keeps counting blocked time but never runs the collision push.
        /// </summary>
        public bool IsStuckEnamble
        {
            get { return isStuckEnamble; }
            set { isStuckEnamble = value; }
        }
        
        public bool IsBinoculars { get; set; }
    }
}
