/*
 * Gives an actor a melee action and a periodic enemy-proximity check. Execute turns the melee
 * state on in the inventory and weapon behaviours, fires the "Shoot" animation trigger, and turns
 * the state off again after MeleeCooldownTime milliseconds. If OverlapEnabled is true when Start
 * runs, TryOverlap runs every overlapDelay milliseconds on the main thread. It collects nearby
 * actors that are neither self nor ally, and raises an enter or left event only when that set
 * changes between empty and non-empty. FirstOverlapIdentity reads the identity of the first
 * collected actor.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorMeleeBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Polling period in milliseconds for TryOverlap; the default of 250 gives four checks per
        /// second.
        /// </summary>
        [SerializeField]
        private int overlapDelay = 250;

        [SerializeField]
        private float overlapRadius = 1.2f;

        [SerializeField]
        private LayerMask actorMask;

        /// <summary>
        /// Root GameObjects found by the last TryOverlap. An actor with several colliders inside
        /// the sphere appears once per collider.
        /// </summary>
        private List<GameObject> overlapActors = new List<GameObject>();

        /// <summary>
        /// Whether the previous poll found any actor; this lets the events fire on transitions
        /// only, not on every tick.
        /// </summary>
        private bool hadOverlap;

        private readonly ISubject<Unit> overlapEnterSubject = new Subject<Unit>();
        
        private readonly ISubject<Unit> overlapLeftSubject = new Subject<Unit>();

        public const float MeleeCooldownTime = 700f;

        [UsedImplicitly]
        private void Start()
        {
            // OverlapEnabled is read only here, so it must be set before Start runs; setting it
            // later starts no polling.
            if (OverlapEnabled)
            {
                TimeSpan timeSpan = TimeSpan.FromMilliseconds(overlapDelay);
                Observable
                    .Interval(timeSpan)
                    .ObserveOnMainThread()
                    .Subscribe(_ => { TryOverlap(); })
                    .AddTo(gameObject);
            }
        }

        public void Execute(Item meleeItem)
        {
            // At 700 ms the melee state set below lasts 0.7 seconds before the timer clears it.
            var meleeTimeSpan = TimeSpan.FromMilliseconds(MeleeCooldownTime);

            ActorInventoryBehaviour inventoryBehaviour = GetComponent<ActorInventoryBehaviour>();
            ActorWeaponBehaviour fowBehaviour = GetComponent<ActorWeaponBehaviour>();

            Animator animator = gameObject.GetComponent<Animator>();

            inventoryBehaviour.Melee(true);
            fowBehaviour.Melee(meleeItem, true);

            animator.SetTrigger($"Shoot");

            Observable
                .Timer(meleeTimeSpan)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    // Unity's overloaded null check also catches components destroyed during the
                    // 700 ms wait, so the reset is skipped for a despawned actor.
                    if (null == inventoryBehaviour || null == fowBehaviour) return;
                    inventoryBehaviour.Melee(false);
                    fowBehaviour.Melee(meleeItem, false);
                });
        }

        public IObservable<Unit> OverlapEnterListener => overlapEnterSubject;

        public IObservable<Unit> OverlapLeftListener => overlapLeftSubject;

        /// <summary>
        /// Identity of the first overlapped actor, parsed from its root object's name, or 0 when
        /// nothing overlaps.
        /// </summary>
        public byte FirstOverlapIdentity
        {
            get
            {
                GameObject overlapActor = overlapActors.FirstOrDefault();
                if (null != overlapActor)
                {
                    string actorName = overlapActor.transform.root.name;
                    return ActorDefines.ParseIdentity(actorName);
                }

                return 0;
            }
        }

        public bool OverlapEnabled { get; set; }

        private void TryOverlap()
        {
            Vector3 selfPosition = transform.position;
            var overlaps = Physics.OverlapSphere(selfPosition, overlapRadius, actorMask).ToList();

            // Each collider is mapped to its root object, and only roots with an ActorBehaviour
            // that is neither Self nor Ally are kept.
            this.overlapActors = overlaps.IsNullOrEmpty()
                ? new List<GameObject>()
                : overlaps
                    .Where(c =>
                    {
                        ActorBehaviour actorBehaviour = c.transform.root.gameObject.GetComponent<ActorBehaviour>();
                        return null != actorBehaviour && !actorBehaviour.Self && !actorBehaviour.Ally;
                    })
                    .Select(c => c.transform.root.gameObject)
                    .ToList();

            // Only two transitions raise events: non-empty to empty raises left, and empty to
            // non-empty raises enter. Staying in the same state raises nothing.
            if (hadOverlap && overlapActors.IsNullOrEmpty())
            {
                hadOverlap = false;
                overlapLeftSubject.OnNext(Unit.Default);
            }
            else if (!hadOverlap && !overlapActors.IsNullOrEmpty())
            {
                hadOverlap = true;
                overlapEnterSubject.OnNext(Unit.Default);
            }
        }
    }
}
