/*
 * Every 250 ms, decides whether this actor counts as crouched behind cover. On the local actor
 * only, it also decides which non-ally actors are faded out and whether the local actor itself is
 * hidden. Results go out through two UniRx subjects, while fades are applied directly as opacity
 * coroutines on a target's mesh children and held item. Bush contact comes from trigger callbacks.
 * A timed short-visible window, started after damage or after a marker reveal, overrides bush and
 * cover hiding. Actors must be assigned from outside before any visibility work happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorCrouchBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform meshGroup;
        [SerializeField] private LayerMask coverLayerMask;
        [SerializeField] private LayerMask obstacleLayerMask;
        [SerializeField] private GameObject shadowBlobObject;
        [SerializeField] private bool isDebug;

        private const float DrawLineDelay = 1.8f;
        private const int OverlapDelay = 250;
        private const int OverlapRadius = 100;
        private const float BushInnerOverlapRadius = 2f;
        private const float TimeAfterGetDamageInBush = 3f;
        private const float TimeAfterMarker = 4f;
        private const string bushLayerMaskKey = "Bush";
        
        /// <summary>
        /// Emits the crouch result on every poll, even when it has not changed.
        /// </summary>
        private readonly ISubject<bool> crouchSubject = new Subject<bool>();
        
        private readonly ISubject<bool> invisibleSubject = new Subject<bool>();

        [Header("Bush Materials")]
        [SerializeField]
        private Material visibleMaterial;

        /// <summary>
        /// Stores the last fade flag applied to this actor, where true means faded out. It is
        /// compared so that fades restart only when the flag changes.
        /// </summary>
        private bool isCurrentVisible;

        private bool isBush;
        private bool isInvisible;
        /// <summary>
        /// Set once an unhidden enemy comes within marker range. While it is set, a later hidden
        /// result starts the 4 second window instead of hiding the enemy.
        /// </summary>
        private bool isVisibleMarker;
        /// <summary>
        /// True while the DamageDelay coroutine runs. It forces GetVisible to report this actor as
        /// not hidden and stops bush contact from counting.
        /// </summary>
        private bool isShortVisible;
        private const int MaxDistanceForMarker = 16;
        private const int MarkerTimerCount = 500;
        private float markerTimer;
        private GameObject currentItem;
        private IEnumerator getDamageDelay;

        [UsedImplicitly]
        void Start()
        {
            TimeSpan delay = TimeSpan.FromMilliseconds(OverlapDelay);
            Observable
                .Interval(delay)
                .ObserveOnMainThread()
                .Subscribe(_ => TryOverlap())
                .AddTo(gameObject);
        }
        
        private void OnTriggerStay(Collider other)
        {
            if (LayerMask.LayerToName(other.gameObject.layer) == bushLayerMaskKey)
            {
                // During the short-visible window, the bush flag stays false even while the actor
                // is inside a bush.
                isBush = !isShortVisible;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (LayerMask.LayerToName(other.gameObject.layer) == bushLayerMaskKey)
            {
                isBush = false;
            }
        }

        public void GetDellayForInvisible(bool isDamage = true)
        {
            // Calling again restarts the window: the running coroutine is stopped and a new one
            // runs the full delay, 3 seconds after damage or 4 after a marker.
            if (getDamageDelay != null)
            {
                StopCoroutine(getDamageDelay);
                getDamageDelay = null;
            }
            
            getDamageDelay = DamageDelay(isDamage);
            StartCoroutine(getDamageDelay);
        }
        
        public IObservable<bool> CrouchListener => crouchSubject;

        public IObservable<bool> InvisibleListener => invisibleSubject;

        public LayerMask ObstacleLayerMask => obstacleLayerMask;
        public bool IsBush => isBush;
        public Dictionary<byte, GameObject> Actors { get; set; }
        public bool IsInvisible
        {
            get => isInvisible;
            set => isInvisible = value;
        }

        public void ChangeItem(ActorCrouchBehaviour acb)
        {
            // Applies the given component's own stored fade flag to its current held item, so a
            // newly equipped item matches the body.
            acb.RenderItemOpacity(acb.isCurrentVisible);
        }

        public void ChangeArmor()
        {
            RenderMeshOpacity(isCurrentVisible);
        }


        private void TryOverlap()
        {
            // Crouched means a one-unit line straight ahead hits the cover layer and the actor is
            // not sprinting.
            var isCrouch = Physics.Linecast(transform.position, transform.position + transform.forward, coverLayerMask) &&
                           !GetComponent<ActorTransformBehaviour>().SprintEnabled;
            crouchSubject.OnNext(isCrouch);

            RenderVisibilityTarget();
        }
        
        private void RenderVisibilityTarget()
        {
            if (!GetComponent<ActorBehaviour>().Self)
            {
                return;
            }
            
            Vector3 localPoint = transform.position;
            localPoint.y = 1f;

            if (Actors.IsNullOrEmpty())
            {
                return;
            }
            
            foreach (var keyValue in Actors)
            {
                // The local actor's own entry only produces its hidden flag and is not faded here.
                if (keyValue.Value.GetComponent<ActorBehaviour>().Self)
                {
                    GameObject localActor = keyValue.Value;
                    var isVisible = GetLocalVisible(localActor);
                    invisibleSubject.OnNext(isVisible);
                    continue;
                }
 
                GameObject target = keyValue.Value;
                if (target.GetComponent<ActorBehaviour>().Ally)
                {
                    continue;
                }
                
                var targetVisible = GetVisible(localPoint, target, false);
            
                ActorCrouchBehaviour targetCrouch = target.GetComponent<ActorCrouchBehaviour>();
                // Skipping unchanged results keeps the fade coroutines from restarting on every
                // poll.
                if (targetCrouch.isCurrentVisible == targetVisible)
                {
                    continue;
                }

                targetCrouch.RenderMeshOpacity(targetVisible);
                targetCrouch.RenderItemOpacity(targetVisible);
                targetCrouch.IsInvisible = targetVisible;
                targetCrouch.isCurrentVisible = targetVisible;
            }
        }

        private bool GetLocalVisible(GameObject localActor)
        {
            // Starts as hidden when the actor is in a bush or crouched. With one or fewer actors
            // in the map there are no enemies to test, so this starting value is returned.
            var isVisible = isBush || GetComponent<ActorTransformBehaviour>().CrouchEnabled;
            
            if (Actors.Count <= 1)
            {
                return isVisible;
            }
            
            foreach (var enemy in Actors)
            {
                if (enemy.Value.GetComponent<ActorBehaviour>().Self || enemy.Value.GetComponent<ActorBehaviour>().Ally)
                {
                    continue;
                }

                Vector3 enemyPosition = enemy.Value.transform.position;
                // Each non-ally enemy is tested from its own position. The first one that does not
                // hide the local actor ends the loop with false, so the result is true only if
                // every enemy's check is true. If only allies are present, the starting value
                // stands.
                isVisible = GetVisible(enemyPosition, localActor, true);
                if (!isVisible)
                {
                    return isVisible;
                }
            }
            

            return isVisible;
        }

        private bool GetVisible(Vector3 originPos, GameObject target, bool isLocal)
        {
            Vector3 targetPosition = target.transform.position;

            float targetDistance = Vector3.Distance(originPos, targetPosition);

            ActorCrouchBehaviour targetCrouch = target.GetComponent<ActorCrouchBehaviour>();
            ActorTransformBehaviour targetTransformBehaviour = target.GetComponent<ActorTransformBehaviour>();

            var weaponBehaviour = GetComponent<ActorWeaponBehaviour>();

            var weaponKind = weaponBehaviour.CurrentItemKind;
            var isInputDown = weaponBehaviour.IsInputDown;
            
            // Aiming a sniper rifle with input held widens the marker range from 16 to 24 units.
            var isSniper = weaponKind == "sniper-rifle" && isInputDown;
            
            var distanceForMarker = isSniper ? 16 * 1.5f : 16;
            
            // A true result means the line to the target is blocked, and the target will be faded
            // out. The checks below replace this result case by case.
            var ans = Physics.Linecast(originPos, targetPosition, obstacleLayerMask);

            if (targetCrouch.isShortVisible)
            {
                ans = false;
            }
            else if (targetCrouch.IsBush)
            {
                // A target in a bush is hidden beyond 2 units regardless of obstacles. At 1.5
                // units it stays shown, and at 3 units it is hidden.
                ans = targetDistance > BushInnerOverlapRadius;
            }
            else if (targetTransformBehaviour.CrouchEnabled)
            {
                // A crouched target is hidden only when the cover layer, not general obstacles,
                // lies on the line.
                ans = Physics.Linecast(originPos, targetPosition, coverLayerMask);
            }
            
            if (isLocal && !targetCrouch.IsBush && !targetTransformBehaviour.CrouchEnabled)
            {
                // When testing the local actor, it can be hidden only while it is in a bush or
                // crouched.
                ans = false;
            }
            
            // An unhidden target within range gets the marker flag. If that flagged target is
            // later hidden, its short-visible window starts and it stays shown. For example, a
            // non-sniper actor seen at 10 units is flagged, and if it then moves behind an
            // obstacle it stays visible for 4 seconds.
            if (!ans && targetDistance < distanceForMarker && !targetCrouch.isVisibleMarker)
            {
                targetCrouch.isVisibleMarker = true;
            }
            else if (ans && targetCrouch.isVisibleMarker)
            {
                targetCrouch.GetDellayForInvisible(false);
                ans = false;
            }
            
            return ans;
        }

        private void RenderMeshOpacity(bool isInvisible)
        {
            // Allies are faded in whatever flag is passed.
            if (GetComponent<ActorBehaviour>().Ally)
            {
                isInvisible = false;
            }

			shadowBlobObject.SetActive(!isInvisible);
			
            foreach (Transform item in meshGroup)
            {
                // Inactive children are skipped, so only mesh parts currently shown are faded.
                if (!item.gameObject.activeSelf)
                {
                    continue;
                }

                var action = isInvisible ? OpacityShaderAction.DoFadeOut(item) : OpacityShaderAction.DoFadeIn(item);
                StartCoroutine(action);
            }
        }

        private void RenderItemOpacity(bool isInvisible)
        {
            if (GetComponent<ActorBehaviour>().Ally)
            {
                isInvisible = false;
            }
            
            if (null != GetComponent<ActorInventoryBehaviour>().CurrentRender)
            {
                var itemRender = GetComponent<ActorInventoryBehaviour>().CurrentRender.GetComponent<Items.WeaponBehaviour>().SkinnedMesh;
                var action = isInvisible ? OpacityShaderAction.DoFadeOut(itemRender) : OpacityShaderAction.DoFadeIn(itemRender);
                StartCoroutine(action);
            }
        }

        private IEnumerator DamageDelay(bool isDamage = true)
        {
            // Damage gives a 3 second window and a marker reveal gives 4 seconds. Only the marker
            // case clears isVisibleMarker at the end.
            var time = isDamage ? TimeAfterGetDamageInBush : TimeAfterMarker;
            isShortVisible = true;
            yield return new WaitForSeconds(time);
            isShortVisible = false;
            getDamageDelay = null;

            if (!isDamage)
            {
                isVisibleMarker = false;
            }
        }
    }
}
