/*
 * Drives a thrown explosive: aiming, flight, detonation and reporting. Initialize loads the item's
 * detonation delay, blast radius and aim-speed reduction. Repeated Adjust calls move a ground
 * marker that shows the aim point, and Throw launches toward that point or cancels. ThrowItem
 * flies the object along an arc, reports the throw on ThrowListener, waits the detonation delay,
 * and then Explosion plays the blast effects. For player throws, Explosion also reports the actors
 * hit on ExplodeListener. ThrowAt runs the same flight without the hit report.
 */
using System;
using JetBrains.Annotations;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorThrowBehaviour : MonoBehaviour
    {
        private const string ActorAnimationTrigger = "Grenade";

        private const string ActorAnimationThrowTrigger = "GrenadeThrow";

        private const string ActorAnimationCancelThrowTrigger = "GrenadeCancel";

        private const string EnableColor = "#FFFFFFDC";

        private const string CancelColor = "#FFFFFF64";

        /// <summary>
        /// Adjust scales its distance argument by this value, so a distance of 1 aims 10 units
        /// ahead. ExplodeAt also uses it as the explosion object's lifetime in seconds.
        /// </summary>
        private const float MaxThrowDistance = 10.0f;
    
        /// <summary>
        /// Flight speed in units per second. It sets both the in-flight motion and the reported
        /// delay, so a 6-unit throw takes 500 ms.
        /// </summary>
        private const float ThrowSpeed = 12f;
    
        /// <summary>
        /// Lerp rate for the aim marker. At 60 fps, 1/60 × 25 ≈ 0.42, so the marker closes about
        /// 42% of the remaining gap each frame.
        /// </summary>
        private const float DeltaSpeed = 25f;
    
        private const float SpawnHeight = 1.3f;

        private const float ArcHeight = 5.0f;

        private const float TargetObjectHeight = 0.3f;

        private const int ExpMaxDistance = 62;

        [SerializeField]
        private GameObject throwImageObject;
    
        [SerializeField]
        private GameObject throwWeaponPrefab;
    
        [SerializeField]
        private GameObject explosionPrefab;
       
        [SerializeField]
        private LayerMask actorMask;

        private GameObject currentTargetObject;

        private Vector3 targetPosition;

        /// <summary>
        /// Set while a flight is reporting, so overlapping throws from this component emit only one
        /// ThrowResult until the first one lands.
        /// </summary>
        private bool throwLock;

        /// <summary>
        /// True between the first Adjust of an aim and the Throw or cancel that ends it; Throw
        /// without a cancel does nothing unless this is set.
        /// </summary>
        private bool isThrow;

        private Animator animator;

        private ActorBehaviour actorBehaviour;

        private Item currentItem;

        private string currentItemId;

        private float currentDetonationDelay;

        private float currentBlastRadius;

        private readonly ISubject<ThrowResult> throwSubject = new Subject<ThrowResult>();

        private readonly ISubject<ExplodeResult> explodeSubject = new Subject<ExplodeResult>();
    
        [UsedImplicitly]
        private void Start()
        {
            animator = GetComponent<Animator>();
            actorBehaviour = GetComponent<ActorBehaviour>();
        
            // The aim marker is created once, rotated -90° around X so the sprite lies flat, and
            // hidden until aiming starts.
            currentTargetObject = Instantiate(throwImageObject, transform.position, Quaternion.Euler(-90.0f, 0.0f, 0.0f));
            currentTargetObject.SetActive(false);
        }

        public void Initialize(Item item)
        {
            currentItem = item;

            if (null != currentItem)
            {
                var db = Storage.SimpleStorage.Instance.Db;
                var itemDef = db.FindItemDef(item);
                currentItemId = currentItem.Id;
                // These values persist after Initialize and are read later, when a throw lands and
                // explodes.
                currentDetonationDelay = itemDef.DetonationDelay;
                currentBlastRadius = itemDef.BlastRadius;

                GetComponent<ActorTransformBehaviour>().ChangeAimSpeed(itemDef.SpeedReductionRate);
            }
        }
    
        public void Adjust(float distance, bool isCancel)
        {
            var localPosition = transform.position;
            Vector3 target = localPosition + transform.forward * distance * MaxThrowDistance;

            // Only the first Adjust of an aim shows the marker at the actor and starts the grenade
            // animation. The earlier triggers are reset first so a leftover throw or cancel
            // trigger does not fire.
            if (!currentTargetObject.activeSelf)
            {
                currentTargetObject.SetActive(true);
                currentTargetObject.transform.position = transform.position;
                
                animator.ResetTrigger(ActorAnimationCancelThrowTrigger);
                animator.ResetTrigger(ActorAnimationThrowTrigger);
                animator.SetTrigger(ActorAnimationTrigger);

                isThrow = true;
            }

            currentTargetObject.GetComponent<SpriteRenderer>().color =
                isCancel ? RichUnity.TryParseColor(CancelColor) : RichUnity.TryParseColor(EnableColor);
        
            // The target is pinned to a height of 0.3, so the marker sits just above the ground
            // and the thrown item lands at that height.
            target.y = TargetObjectHeight;
            currentTargetObject.transform.position =
                Vector3.Lerp(currentTargetObject.transform.position, target, Time.deltaTime * DeltaSpeed);

            targetPosition = target;
        }

        public void Throw(bool isCancelThrow)
        {
            if (isCancelThrow)
            {
                CancelThrow();
            }
            else if (isThrow)
            {
                // The throw starts from the right hand toward the last aimed position, with
                // isExplode true, so a hit report follows.
                StartCoroutine(ThrowItem(actorBehaviour.RightHandTransfrom.position, targetPosition, true));
                currentTargetObject.SetActive(false);

                isThrow = false;
            }
        }

        public void ThrowAt(Vector3 target)
        {
            // Flies toward an explicit target with isExplode false; the explosion is shown but no
            // ExplodeResult is emitted.
            StartCoroutine(ThrowItem(actorBehaviour.RightHandTransfrom.position, target, false));
        }

        private IEnumerator ThrowItem(Vector3 origin, Vector3 target, bool isExplode)
        {
            ActorBehaviour behaviour = GetComponent<ActorBehaviour>();
            AudioSource source = behaviour.RightHandTransfrom.GetComponent<AudioSource>();
            SoundsManagerBehaviour.PlaySound(Sound.ThrowClip, source, WxScene.Hive);
            animator.SetTrigger(ActorAnimationThrowTrigger);
        
            float startTime = Time.time;
            float journeyLength = Vector3.Distance(origin, target);

            GameObject itemObject = Instantiate(throwWeaponPrefab, origin, Quaternion.identity);

            string selfName= gameObject.transform.root.name;
            byte selfIdentity = ActorDefines.ParseIdentity(selfName);

            // Flight time in whole milliseconds: distance / 12 × 1000, so a 9-unit throw reports a
            // delay of 750.
            int delay = (int)((journeyLength / ThrowSpeed) * 1000);
            
            if (!throwLock)
            {
                throwLock = true;
                throwSubject.OnNext(new ThrowResult(selfIdentity, new Position(target), currentItemId, delay));
            }

            // Flies until the whole journey is covered; Lerp clamps the last step onto the target.
            var fracJourney = 0f;
            // With a zero-length journey the loop is skipped, and the item waits and explodes at
            // its spawn point.
            while (fracJourney < 1f && journeyLength > 0f)
            {
                float distCovered = (Time.time - startTime) * ThrowSpeed;
                fracJourney = distCovered / journeyLength;
                itemObject.transform.position = Vector3.Lerp(origin, target, fracJourney);

                Vector3 trajectory = itemObject.transform.position;
                // The height starts at 1.3, drops linearly by 1 over the flight, and adds a sine
                // arc scaled by distance / 5. A 10-unit throw therefore peaks near 0.8 + 2 = 2.8
                // at mid-flight and ends at 0.3.
                trajectory.y = SpawnHeight - fracJourney + journeyLength / ArcHeight * Mathf.Sin(fracJourney * Mathf.PI);
                itemObject.transform.position = trajectory;

                yield return null;
            }

            // The lock is released when the item lands, before the detonation wait.
            throwLock = false;
        
            yield return new WaitForSeconds(currentDetonationDelay);
        
            Explosion(itemObject, isExplode);
        }

        private void Explosion(GameObject itemObject, bool isExplode)
        {
            // Stops here if the thrown object has already been destroyed during the wait.
            if (null == itemObject) return;
            var itemObjectTransform = itemObject.transform;
            Vector3 itemPosition = itemObjectTransform.position;
            // Effects and the hit test are centred at ground level (y = 0) under the item.
            var expPosition = new Vector3(itemPosition.x, 0.0f, itemPosition.z);

            ExplodeAt(expPosition);
            Destroy(itemObject);
            
            // Only player throws continue to the hit test and ExplodeResult; ThrowAt throws end
            // after the visuals.
            if(!isExplode)
                return;

            string selfName = gameObject.transform.root.name;
            byte selfIdentity = ActorDefines.ParseIdentity(selfName);

            var overlapActorIdentities = new List<byte>();
            Collider[] overlaps = Physics.OverlapSphere(expPosition, currentBlastRadius, actorMask);
            if (!overlaps.IsNullOrEmpty())
            {
                // Colliders whose root shares the thrower's root name are excluded. An actor with
                // several colliders in range yields its identity once per collider.
                overlapActorIdentities = overlaps
                    .Where(c => c.gameObject.transform.root.name != selfName)
                    .Select(c => ActorDefines.ParseIdentity(c.gameObject.transform.root.name))
                    .ToList();
            }

            // Targets is an empty list when nothing is hit, never null.
            var result = new ExplodeResult(selfIdentity, overlapActorIdentities, new Position(expPosition), currentItemId);
            explodeSubject.OnNext(result);
        }

        public void ExplodeAt(Vector3 target)
        {
            GameObject expObject = Instantiate(explosionPrefab, target, Quaternion.identity);
            AudioSource source = expObject.GetComponent<AudioSource>();
            NoiseOutputBehaviour outputBehaviour = expObject.GetComponent<NoiseOutputBehaviour>();

            // Emits noise and plays the sound with a range of 62, then removes the explosion
            // object after 10 seconds.
            outputBehaviour.Emit(outputBehaviour.Id, ExpMaxDistance);

            SoundsManagerBehaviour.PlaySound(Sound.ExplosionClip, source, WxScene.Hive, false, ExpMaxDistance);
            Destroy(expObject, MaxThrowDistance);
        }

        public void CancelThrow()
        {
            // Calls made before Start has cached the animator are ignored.
            if (null == animator) return;
        
            animator.SetTrigger(ActorAnimationCancelThrowTrigger);
        
            currentTargetObject.SetActive(false);
            isThrow = false;
        }

        public bool Initialized => null != currentItem;

        public IObservable<ThrowResult> ThrowListener => throwSubject;

        public IObservable<ExplodeResult> ExplodeListener => explodeSubject;

        /// <summary>
        /// Sent once per throw when the lock is free: thrower identity, target position, item id
        /// and flight time in milliseconds.
        /// </summary>
        public class ThrowResult
        {
            public ThrowResult(byte emitter, Position position, string itemId, int delay)
            {
                Emitter = emitter;
                Position = position;
                ItemId = itemId;
                Delay = delay;
            }

            public byte Emitter { get; private set; }

            public Position Position { get; private set; }

            public string ItemId { get; private set; }

            public int Delay { get; private set; }
        }

        /// <summary>
        /// Sent after a player throw explodes: thrower identity, identities found in the blast
        /// radius, ground-level blast position and item id.
        /// </summary>
        public class ExplodeResult
        {
            public ExplodeResult(byte emitter, List<byte> targets, Position position, string itemId)
            {
                Emitter = emitter;
                Targets = targets;
                Position = position;
                ItemId = itemId;
            }

            public byte Emitter { get; private set; }

            public List<byte> Targets { get; private set; }

            public Position Position { get; private set; }

            public string ItemId { get; private set; }
        }
    }
}
