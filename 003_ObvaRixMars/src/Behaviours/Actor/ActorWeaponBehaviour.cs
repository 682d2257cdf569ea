using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive.Buffers;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// Aims and fires the actor's weapon. While the input is down it looks for the nearest enemy
    /// in the weapon's arc and range (FirstTarget); releasing the input pulls the trigger once: the
    /// shot's projectiles, aimed at that enemy or at nobody (a trail), go to BufferListener and are
    /// drawn as bullets from the weapon's output. Remote shots are drawn through Fire, FireSpread
    /// and FireTrail.
    /// </summary>
    public class ActorWeaponBehaviour : MonoBehaviour
    {
        private const string ShootAnimationTrigger = "Shoot";

        /// <summary>
        /// Bullets pooled for every actor through SharedBuffersBehaviour.
        /// </summary>
        private const int BulletCount = 32;

        /// <summary>
        /// How far a trail flies when the weapon has no fire distance.
        /// </summary>
        private const float DefaultTrailDistance = 20f;

        [SerializeField]
        private GameObject bulletPrefab;

        /// <summary>
        /// The field of view cone, shown while aiming.
        /// </summary>
        [SerializeField]
        private GameObject fowObject;

        [SerializeField]
        private LayerMask obstacleMask;

        private readonly ISubject<ProjectilesBuffer> bufferSubject = new Subject<ProjectilesBuffer>();

        private readonly ISubject<bool> fireCameraEffectSubject = new Subject<bool>();

        private Db currentDb;
        private ItemDef currentItemDef;
        private ItemDef meleeItemDef;
        private Transform output;
        private ActorBehaviour actorBehaviour;
        private ActorTransformBehaviour transformBehaviour;
        private bool isDebug;
        private bool isRenderFow = true;
        private float lastFireAt = float.MinValue;

        [UsedImplicitly]
        private void Awake()
        {
            actorBehaviour = GetComponent<ActorBehaviour>();
            transformBehaviour = GetComponent<ActorTransformBehaviour>();
        }

        [UsedImplicitly]
        private void Start()
        {
            var buffersBehaviour = SharedBuffersBehaviour.Instance;
            // Only the first actor to start creates the shared bullet buffer; later actors reuse it.
            if (null != buffersBehaviour && null == buffersBehaviour.BulletBuffer && null != bulletPrefab)
            {
                buffersBehaviour.BulletBuffer = new ObjectBuffer(bulletPrefab, BulletCount);
            }

            RenderFow();
        }

        [UsedImplicitly]
        private void Update()
        {
            FirstTarget = IsInputDown ? Look() : default(LookResult);
        }

        public Item CurrentItem { get; private set; }

        /// <summary>
        /// The subtype of the current weapon ("sniper-rifle"...), null without one.
        /// </summary>
        [CanBeNull]
        public string CurrentItemKind
        {
            get { return null == currentItemDef ? null : currentItemDef.Subkind; }
        }

        public bool IsInputDown { get; private set; }

        /// <summary>
        /// The nearest enemy in the arc and range while aiming; default when there is none.
        /// </summary>
        public LookResult FirstTarget { get; private set; }

        public IObservable<ProjectilesBuffer> BufferListener
        {
            get { return bufferSubject; }
        }

        public IObservable<bool> FireCameraEffect
        {
            get { return fireCameraEffectSubject; }
        }

        public bool IsRenderFow
        {
            get { return isRenderFow; }
            set
            {
                isRenderFow = value;
                RenderFow();
            }
        }

        public void Initialize(Db db)
        {
            currentDb = db;
        }

        /// <summary>
        /// Nulls clear the weapon.
        /// </summary>
        public void InitializeItem([CanBeNull] Item item, [CanBeNull] Transform outputTransform)
        {
            CurrentItem = item;
            currentItemDef = null == item || null == currentDb ? null : currentDb.FindItemDef(item);
            output = outputTransform;
        }

        /// <summary>
        /// Going from down to up pulls the trigger.
        /// </summary>
        public void SetInputDown(bool isDown)
        {
            var isRelease = IsInputDown && !isDown;
            IsInputDown = isDown;
            RenderFow();

            if (isRelease)
            {
                TryFire();
            }
        }

        /// <summary>
        /// While melee is on the cone shows the melee item's reach and the weapon does not fire.
        /// </summary>
        public void Melee(Item meleeItem, bool isEnabled)
        {
            meleeItemDef = isEnabled && null != currentDb ? currentDb.FindItemDef(meleeItem) : null;
            RenderFow();
        }

        public void SetDebug(bool isEnabled)
        {
            isDebug = isEnabled;
        }

        public void SetRenderFow(bool isEnabled)
        {
            IsRenderFow = isEnabled;
        }

        /// <summary>
        /// A shot at a target.
        /// </summary>
        public void Fire(Vector3 target)
        {
            Shoot();
            RenderBullet(OutputPosition, target);
        }

        /// <summary>
        /// A spread around the center: each projectile turned by its angle.
        /// </summary>
        public void FireSpread(Vector3 center, ProjectilesBuffer buffer)
        {
            Shoot();
            var origin = OutputPosition;
            foreach (var projectile in buffer.Projectiles)
            {
                var direction = Quaternion.Euler(0f, projectile.DiffAngle, 0f) * (center - origin);
                RenderBullet(origin, origin + direction);
            }
        }

        /// <summary>
        /// A shot at nobody, straight ahead as far as the weapon reaches.
        /// </summary>
        public void FireTrail()
        {
            Shoot();
            var distance = null != currentItemDef && currentItemDef.FireDistance > 0
                ? currentItemDef.FireDistance
                : DefaultTrailDistance;
            RenderBullet(OutputPosition, OutputPosition + Aim.forward * distance);
        }

        private Transform Aim
        {
            get { return null != transformBehaviour ? transformBehaviour.BodyTransform : transform; }
        }

        private Vector3 OutputPosition
        {
            get { return null != output ? output.position : transform.position; }
        }

        private void TryFire()
        {
            // Only a weapon fires, out of melee, once its attack delay has passed since the last
            // shot.
            if (null == CurrentItem || null == currentItemDef || null != meleeItemDef ||
                Time.time - lastFireAt < currentItemDef.AttackDelay)
            {
                return;
            }

            lastFireAt = Time.time;

            var target = Look();
            var targetIdentity = null == target.Actor ? (byte) 0 : ActorDefines.ParseIdentity(target.Actor.name);
            var count = Math.Max(1, currentItemDef.ProjectilesCount);
            var arc = currentItemDef.FireArcDegrees;
            // A weapon of several projectiles (a shotgun) spreads them across its arc.
            var projectiles = Enumerable.Range(0, count)
                .Select(i => new Projectile(
                    0 == targetIdentity ? Projectile.Trail : Projectile.Melee,
                    targetIdentity,
                    count > 1 ? Random.Range(-arc / 2f, arc / 2f) : 0f))
                .ToArray();
            var buffer = new ProjectilesBuffer(projectiles);

            if (isDebug)
            {
                WxLogger.Info(buffer);
            }

            var center = null == target.Actor ? OutputPosition + Aim.forward : target.Actor.transform.position;
            if (buffer.HasAngles())
            {
                FireSpread(center, buffer);
            }
            else if (null != target.Actor)
            {
                Fire(center);
            }
            else
            {
                FireTrail();
            }

            bufferSubject.OnNext(buffer);
            fireCameraEffectSubject.OnNext(true);
        }

        /// <summary>
        /// The nearest enemy in sight within the arc and range of the weapon; the arc is measured
        /// on the ground, whatever the heights.
        /// </summary>
        private LookResult Look()
        {
            if (null == currentItemDef)
            {
                return default(LookResult);
            }

            var origin = Aim.position;
            var forward = Flat(Aim.forward);
            return FindObjectsOfType<ActorBehaviour>()
                .Where(a => a != actorBehaviour && !a.Ally && !a.Occluded)
                .Select(a => new LookResult(a, Vector3.Distance(origin, a.transform.position)))
                .Where(r => r.Distance <= currentItemDef.FireDistance &&
                            Vector3.Angle(forward, Flat(r.Actor.transform.position - origin)) <= currentItemDef.FireArcDegrees / 2f &&
                            !Physics.Linecast(origin, r.Actor.transform.position, obstacleMask))
                .OrderBy(r => r.Distance)
                .FirstOrDefault();
        }

        private static Vector3 Flat(Vector3 direction)
        {
            return new Vector3(direction.x, 0f, direction.z);
        }

        private void Shoot()
        {
            var animator = GetComponent<Animator>();
            if (null != animator)
            {
                animator.SetTrigger(ShootAnimationTrigger);
            }

            var source = GetComponent<AudioSource>();
            if (null != source)
            {
                SoundsManagerBehaviour.PlaySound(SoundExtensions.GetShootSound(CurrentItemKind), source, WxScene.Hive);
            }
        }

        private void RenderBullet(Vector3 from, Vector3 to)
        {
            var buffersBehaviour = SharedBuffersBehaviour.Instance;
            if (null == buffersBehaviour || null == buffersBehaviour.BulletBuffer)
            {
                return;
            }

            var bulletBuffer = buffersBehaviour.BulletBuffer;
            var bullet = bulletBuffer.Instantiate(from, Quaternion.identity, buffersBehaviour.BulletBufferParent);
            var bulletBehaviour = bullet.GetComponent<SimpleBulletBehaviour>();
            bulletBehaviour.Init(from, to);
            // The bullet goes back to the pool once it has flown its way.
            bulletBuffer.Destroy(this, bullet, bulletBehaviour.GetTime);
        }

        private void RenderFow()
        {
            if (null != fowObject)
            {
                fowObject.SetActive(isRenderFow && (IsInputDown || null != meleeItemDef));
            }
        }

        public struct LookResult
        {
            public LookResult(ActorBehaviour actor, float distance) : this()
            {
                Actor = actor;
                Distance = distance;
            }

            public ActorBehaviour Actor { get; private set; }

            public float Distance { get; private set; }
        }
    }
}
