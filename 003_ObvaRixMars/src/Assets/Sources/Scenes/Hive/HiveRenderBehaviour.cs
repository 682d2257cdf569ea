/*
 * Mirrors the engine's world state into Unity scene objects for the hive scene, and turns the
 * local player's input into outgoing messages. RenderFrame is the per-frame entry point. It first
 * hides or reveals existing actors by whether they appear in the frame. It then updates or
 * instantiates each actor that is not locked as a ragdoll. Last, it reconciles items, boxes, traps
 * and sprays by id against keyed dictionaries, destroying stale objects and creating new ones. The
 * public trigger methods act on the actors found in renderActors. The local actor is subscribed to
 * joystick, overlap, weapon, throw and noise streams, whose handlers send actions through
 * HiveWireBehaviour and update HiveUiBehaviour and the camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Boxes;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Behaviours.Zone;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Sources.Util;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Assets.Sources.Scenes.Hive
{
    public class HiveRenderBehaviour : MonoBehaviour
    {
        /// <summary>
        /// RenderKill compares the killing item's definition id with this value to pick the
        /// stronger ragdoll force range.
        /// </summary>
        private const string GrenadeDefId = "3000";
        /// <summary>
        /// RenderItems places every item at this fixed height instead of the engine's Y. For
        /// example, an engine position of (10, 3, -4) is rendered at (10, 0.25, -4).
        /// </summary>
        private const float ItemLiftFactor = 0.25f;

        [SerializeField]
        private GameObject renderActorPrefab;

        [SerializeField]
        private GameObject ragdollActorPrefab;

        [SerializeField]
        private GameObject dropBoxPrefab;

        [SerializeField]
        private GameObject zoneObject;

        /// <summary>
        /// Fires once each time RenderLocalActor has finished building, registering and attaching
        /// the camera to the local actor. It is exposed as ActorRenderListener.
        /// </summary>
        private readonly ISubject<Unit> actorRenderSubject = new Subject<Unit>();

        /// <summary>
        /// Render objects keyed by engine actor identity. An entry is added the first time an actor
        /// appears in a frame and is removed only in RenderKill. FindActor, occlusion and all
        /// trigger handlers look actors up here.
        /// </summary>
        private readonly Dictionary<byte, GameObject> renderActors = new Dictionary<byte, GameObject>();

        /// <summary>
        /// World items keyed by engine item id. RenderItems rebuilds this set each frame against
        /// the frame's item list.
        /// </summary>
        private readonly Dictionary<string, GameObject> renderItems = new Dictionary<string, GameObject>();

        /// <summary>
        /// Drop boxes keyed by engine id, reconciled each frame by RenderBoxes.
        /// </summary>
        private readonly Dictionary<string, GameObject> renderBoxes = new Dictionary<string, GameObject>();

        /// <summary>
        /// Spray decals keyed by engine id, reconciled each frame by RenderSprays.
        /// </summary>
        private readonly Dictionary<string, GameObject> renderSprays = new Dictionary<string, GameObject>();

        /// <summary>
        /// Trap objects keyed by engine id. RenderTraps reconciles them each frame and then updates
        /// their visibility.
        /// </summary>
        private readonly Dictionary<string, GameObject> renderTraps = new Dictionary<string, GameObject>();

        /// <summary>
        /// Identities of killed actors. RenderFrame skips these, so an actor whose render object
        /// was destroyed is not instantiated again while the engine still lists it. This class adds
        /// entries but does not remove them.
        /// </summary>
        private readonly List<byte> ragdollLock = new List<byte>();

        private HiveWireBehaviour wireBehaviour;

        private HiveUiBehaviour uiBehaviour;

        private SimpleCameraBehaviour simpleCameraBehaviour;

        private ZoneBehaviour zoneBehaviour;

        private MapBehaviour mapBehaviour;

        private Mars.Sources.Behaviours.Items.SprayBehaviour sprayBehaviour;

        /// <summary>
        /// Behaviour bundle of the local actor. It is created on the first local instantiation and
        /// reused afterwards. It is reset to null when local instantiation fails, so the retry
        /// builds it fresh.
        /// </summary>
        private ActorBehaviours actorBehaviours;

        /// <summary>
        /// The actor object currently being built. If setup throws before the object is added to
        /// renderActors, InstantiateFrameActor uses this reference to destroy it.
        /// </summary>
        private GameObject pendingRenderActor;

        [UsedImplicitly]
        private void Awake()
        {
            // All of these components are read from this same GameObject. Only the zone lives on
            // the separate zoneObject.
            wireBehaviour = GetComponent<HiveWireBehaviour>();
            uiBehaviour = GetComponent<HiveUiBehaviour>();
            simpleCameraBehaviour = GetComponent<SimpleCameraBehaviour>();
            mapBehaviour = GetComponent<MapBehaviour>();
            sprayBehaviour = GetComponent<Mars.Sources.Behaviours.Items.SprayBehaviour>();
            zoneBehaviour = zoneObject.GetComponent<ZoneBehaviour>();
            // The zone stays hidden until the first LayoutStage enables it. Until then,
            // AdjustSqueeze ignores every squeeze.
            zoneBehaviour.EnableZone(false);
        }

        [UsedImplicitly]
        private void Start()
        {
            var actorLayer = LayerMask.NameToLayer("Actor");
            var ragdollLayer = LayerMask.NameToLayer("Ragdoll");
            // Ragdolls spawned in RenderKill therefore do not collide with living actors.
            Physics.IgnoreLayerCollision(actorLayer, ragdollLayer);
        }

        /// <summary>
        /// Read from storage on every access, never cached, so each comparison uses the current
        /// value.
        /// </summary>
        byte LocalIdentity => SimpleStorage.Instance.LocalIdentity;

        /// <summary>
        /// True from a local consume Start until its Complete or Cancel. While it is set, moving
        /// the transform joystick sends a consume cancel.
        /// </summary>
        bool Consuming { get; set; }

        public Dictionary<byte, GameObject> Actors => renderActors;

        public IObservable<Unit> ActorRenderListener => actorRenderSubject;

        [CanBeNull]
        public GameObject FindActor(byte identity)
        {
            // Null when no render actor is registered for the identity, which includes actors that
            // have been killed.
            return renderActors.GetSafe(identity);
        }

        [CanBeNull]
        public GameObject FindLocalActor()
        {
            return renderActors.GetSafe(LocalIdentity);
        }

        public bool IsLocalActor(byte identity)
        {
            return LocalIdentity == identity;
        }

        public void RenderFrame(FrameWrapper frameWrapper)
        {
            var world = frameWrapper.World;

            // Runs before the update loop, so it only affects actors created in earlier frames. An
            // actor instantiated below is not checked for occlusion until the next frame.
            RenderActorsOcclusion(world.Actors);

            if (!world.Actors.IsNullOrEmpty())
            {
                world.Actors.ForEach(actor =>
                {
                    // Killed actors are skipped entirely, whether or not the engine still lists
                    // them.
                    if (!ragdollLock.Contains(actor.Identity))
                    {
                        if (renderActors.ContainsKey(actor.Identity))
                        {
                            // The local actor snaps to its engine orientation only when the
                            // timeline's StartsAfter is positive. Otherwise its own input moves
                            // it. Remote actors are always interpolated towards the engine
                            // orientation.
                            UpdateFrameActor(actor, frameWrapper.Timeline.StartsAfter > 0);
                            // Weapon sync runs only for actors that already existed before this
                            // frame. A newly instantiated actor gets its weapon on the next frame.
                            UpdateActorActiveWeapon(actor);
                        }
                        else
                        {
                            InstantiateFrameActor(actor);
                        }
                    }
                });
            }

            // Each of these treats a null list as empty. So a frame with a null collection
            // destroys every rendered object of that kind.
            RenderItems(world.Items);
            RenderBoxes(world.Boxes);
            RenderTraps(world.Traps);
            RenderSprays(world.Sprays);
        }

        public void RenderKill(Kill kill)
        {
            var killer = FindActor(kill.Killer);
            var target = FindActor(kill.Target);

            // If only the killer is rendered, nothing below runs either, because every step
            // depends on the target's render object.
            if (null == killer && null == target)
            {
                return;
            }

            if (null != target)
            {
                // The identity is locked before the target is destroyed, so the next RenderFrame
                // does not recreate the dead actor.
                ragdollLock.Add(kill.Target);

                var targetTransform = target.transform;
                var ragdoll = Instantiate(ragdollActorPrefab, targetTransform.position, targetTransform.rotation);

                var ragdollBehaviour = ragdoll.GetComponent<ActorRagdollBehaviour>();
                var ragdollSource = ragdollBehaviour.GetComponent<AudioSource>();

                var db = SimpleStorage.Instance.Db;
                // First throws if the hive has no actor with this identity, so the kill would stop
                // before any cleanup.
                var hiveActor = db.Hive.Actors.First(actor => actor.Identity == kill.Target);
                ragdollBehaviour.ApplyOutfit(hiveActor);

                if (null != killer)
                {
                    var itemDef = db.FindItemDef(kill.ItemId);
                    var defId = itemDef?.Id;
                    // A grenade kill pushes the ragdoll's hips with a random force between 14000
                    // and 18000 along the killer's forward direction. Any other item uses 4000 to
                    // 8000. An unknown item gives a null defId and takes the weaker range.
                    var forceBased = GrenadeDefId == defId
                        ? RichRandom.NextRange(14000, 18000)
                        : RichRandom.NextRange(4000, 8000);
                    ragdollBehaviour.Hips.AddForce(killer.transform.forward * forceBased);
                    Kills.Instance.Track(kill.Killer, kill.Target);
                    SoundsManagerBehaviour.PlaySound(Sound.DeathBulletClip, ragdollSource, WxScene.Hive, false);
                }
                else
                {
                    // With no rendered killer, a weaker random force between 2000 and 4000 is
                    // applied in a direction derived from the target's transform. The kill is
                    // tracked with the fixed identity 54 as the killer.
                    var forceBased = RichRandom.NextRange(2000, 4000);
                    ragdollBehaviour.Hips.AddForce(RichRandom.RandomDirection(target.transform) * forceBased);
                    Kills.Instance.Track((byte) 54, kill.Target);
                    SoundsManagerBehaviour.PlaySound(Sound.DeathClip, ragdollSource, WxScene.Hive, false);
                }

                var noiseInput = target.GetComponent<NoiseInputBehaviour>();
                var noiseRepo = NoiseRepositoryBehaviour.Instance;
                // The target's noise input is unregistered before the object is destroyed, so the
                // noise repository keeps no entry for a dead actor.
                noiseRepo.Remove(noiseInput.Id);

                // The entry is removed before Destroy, so later lookups in this frame see no actor
                // at all rather than a destroyed one.
                renderActors.Remove(kill.Target);
                Destroy(target);
            }
        }

        /// <summary>
        /// A null melee means the melee was started locally, and the target is taken from the
        /// actor's first melee overlap. Otherwise the target comes from the packet.
        /// </summary>
        public void RenderMelee(byte whoIdentity, [CanBeNull] Engine.Models.Packets.Melee melee = null)
        {
            var actor = FindActor(whoIdentity);
            if (null != actor)
            {
                var db = SimpleStorage.Instance.Db;

                var actorMeeleBehaviour = actor.GetComponent<ActorMeleeBehaviour>();
                var targetIdentity = null == melee ? actorMeeleBehaviour.FirstOverlapIdentity : melee.TargetIdentity;
                actor.GetComponent<ActorUiBehaviour>().RenderProgress(0.7f);
                actorMeeleBehaviour.Execute(db.SettingsDef.DefaultMlee);

                var source = actor.GetComponent<AudioSource>();
                SoundsManagerBehaviour.PlaySound(Sound.KnifeClip, source, WxScene.Hive);

                if (whoIdentity == LocalIdentity)
                {
                    // Only the local actor's melee is sent and puts the button on cooldown, so
                    // rendering a remote actor's melee produces no outgoing message.
                    wireBehaviour.SendMelee(targetIdentity);
                    uiBehaviour.OnCooldownMeleeButton();
                }

                if (targetIdentity == LocalIdentity)
                {
                    // When the local player is the target, the screen damage indicator is shown in
                    // addition to the floating number below.
                    GetComponent<DamageIndicatorBehaviour>().Render();
                }

                var target = FindActor(targetIdentity);
                if (null != target)
                {
                    var ui = target.GetComponent<ActorUiBehaviour>();
                    var itemDef = db.FindItemDef(db.SettingsDef.DefaultMlee);
                    if (null != itemDef)
                    {
                        // The number shown is the default melee item's DamageMultiplier, formatted
                        // with the invariant culture. For example, 35.5 becomes "35.5" whatever
                        // the device locale is.
                        var damageValue = itemDef.DamageMultiplier;
                        var targetSource = target.GetComponent<AudioSource>();
                        SoundsManagerBehaviour.PlaySound(Sound.HitKnifeClip, targetSource, WxScene.Hive);
                        ui.RenderDamage(damageValue.ToString(CultureInfo.InvariantCulture), Color.yellow);
                    }
                }
            }
        }

        public void LayoutStage(Engine.Models.Packets.Triggers.Stage stage)
        {
            // The first stage enables the zone. A null stage still enables it but renders nothing.
            if (!zoneObject.activeSelf)
            {
                zoneBehaviour.EnableZone(true);
            }

            var db = SimpleStorage.Instance.Db;
            if (null != stage)
            {
                // First throws when the stage id is unknown. A null NextId passes a null next
                // stage to the zone.
                var currentStage = db.Hive.Stages.First(s => s.Id == stage.Id);
                var nextStage = null != stage.NextId ? db.Hive.Stages.First(s => s.Id == stage.NextId) : null;
                zoneBehaviour.Render(currentStage, nextStage);
                mapBehaviour.Render(currentStage);
            }
        }

        public void AdjustSqueeze(Squeeze squeeze)
        {
            // Squeezes that arrive before any stage has enabled the zone are dropped, not queued.
            if (zoneObject.activeSelf)
            {
                zoneBehaviour.Adjust(squeeze);
                mapBehaviour.Adjust(squeeze);
            }
        }

        public void RenderSprayTrigger(Spray sprayTrigger)
        {
            var actor = FindActor(sprayTrigger.Identity);
            var self = LocalIdentity == sprayTrigger.Identity;

            // Triggers for missing or occluded actors are ignored, so hidden actors make no sound
            // and play no animation.
            if (null == actor || actor.GetComponent<ActorBehaviour>().Occluded)
            {
                return;
            }

            var actorSource = actor.GetComponent<AudioSource>();
            var actorTrapBehaviour = actor.GetComponent<ActorTrapBehaviour>();

            // Start plays the spray sound and starts the animation. The local and remote variants
            // of the animation differ.
            if (Spray.States.Start == sprayTrigger.State)
            {
                SoundsManagerBehaviour.PlaySound(Sound.Spray, actorSource, WxScene.Hive, false, 20f);

                if (self)
                {
                    actorTrapBehaviour.AnimateSelf(true);
                }
                else
                {
                    actorTrapBehaviour.AnimateRemote(true);
                }
            }
            else
            {
                // Every state other than Start stops the actor's AudioSource. This halts whatever
                // it is playing, not only the spray sound.
                actorSource.Stop();

                if (self)
                {
                    // Only a Launched spray by the local actor starts the UI spray delay. A local
                    // Cancel ends the animation without it.
                    if (Spray.States.Launched == sprayTrigger.State)
                    {
                        uiBehaviour.SetSprayDelay();
                    }

                    actorTrapBehaviour.AnimateSelf(false);
                }
                else
                {
                    actorTrapBehaviour.AnimateRemote(false);
                }
            }
        }

        public void RenderTrapTrigger(Trap trapTrigger)
        {
            var actor = FindActor(trapTrigger.Identity);
            var self = LocalIdentity == trapTrigger.Identity;

            if (null == actor || actor.GetComponent<ActorBehaviour>().Occluded)
            {
                return;
            }

            var actorTrapBehaviour = actor.GetComponent<ActorTrapBehaviour>();

            // Start by the local actor uses the setup delay of its first engine inventory item
            // whose definition has kind "trap". For example, an inventory of [rifle, trap with
            // SetupDelay 2] gives AnimateSelf(true, 2). It falls back to 0 when no definition is
            // found.
            if (Trap.States.Start == trapTrigger.State)
            {
                if (self)
                {
                    var db = SimpleStorage.Instance.Db;
                    var engineActor = WorldProvider.Instance.CurrentWorld.FindActor(trapTrigger.Identity);
                    var trapItem = engineActor?.Inventory?.FirstOrDefault(item =>
                    {
                        var itemDef = db.FindItemDef(item);
                        return null != itemDef && itemDef.Kind == "trap";
                    });

                    actorTrapBehaviour.AnimateSelf(true, db.FindItemDef(trapItem)?.SetupDelay ?? 0f);
                }
                else
                {
                    actorTrapBehaviour.AnimateRemote(true);
                }
            }
            else
            {
                if (self)
                {
                    actorTrapBehaviour.AnimateSelf(false);
                }
                else
                {
                    actorTrapBehaviour.AnimateRemote(false);
                }
            }
        }

        /// <summary>
        /// The local actor takes its orientation from the engine only when a snap is allowed. Armor
        /// is synced for every actor.
        /// </summary>
        private void UpdateFrameActor(Actor actor, bool allowSelfUpdate)
        {
            if (LocalIdentity == actor.Identity)
            {
                if (allowSelfUpdate)
                {
                    UpdateActorOrientation(actor, true);
                }
            }
            else
            {
                UpdateActorOrientation(actor);
            }

            UpdateActorArmor(actor);
        }

        /// <summary>
        /// Snap sets the orientation immediately, while Move passes it to ActorTransformBehaviour
        /// for gradual movement. Actors not yet rendered are skipped.
        /// </summary>
        private void UpdateActorOrientation(Actor actor, bool isSnap = false)
        {
            var renderActor = renderActors.GetSafe(actor.Identity);
            if (null != renderActor)
            {
                var actorTransformBehaviour = renderActor.GetComponent<ActorTransformBehaviour>();
                if (isSnap)
                {
                    actorTransformBehaviour.Snap(actor.Orientation);
                }
                else
                {
                    actorTransformBehaviour.Move(actor.Orientation);
                }
            }
        }

        private void UpdateActorArmor(Actor actor)
        {
            // The skin is updated only when WorldProvider reports an armor change, not on every
            // frame.
            if (WorldProvider.Instance.IsArmorValueChanged(actor))
            {
                var renderActor = renderActors.GetSafe(actor.Identity);
                if (null != renderActor)
                {
                    var manikinCustomization = renderActor.GetComponent<ManikinCustomizationManagerBehaviour>();
                    var crouchBehaviour = renderActor.GetComponent<ActorCrouchBehaviour>();
                    // The two flags are armor above 0 and armor above 150. For example, 0 gives
                    // (false, false), 100 gives (true, false) and 200 gives (true, true).
                    manikinCustomization.SetArmorSkin(actor.Armor > 0, actor.Armor > 150);
                    crouchBehaviour.ChangeArmor();
                }
            }
        }

        private void InstantiateFrameActor(Actor actor)
        {
            // Exceptions are logged and not rethrown, so one failing actor does not stop the rest
            // of the frame.
            try
            {
                pendingRenderActor = null;
                if (LocalIdentity == actor.Identity)
                {
                    RenderLocalActor(actor);
                }
                else
                {
                    RenderRemoteActor(actor);
                }
            }
            catch (Exception exception)
            {
                WxLogger.Err(exception);
                // The half-built object is destroyed only when it never reached renderActors. It
                // then stays unregistered, so the next frame tries to instantiate it again. An
                // object that was already registered is kept.
                if (null != pendingRenderActor && !renderActors.ContainsKey(actor.Identity))
                {
                    Destroy(pendingRenderActor);
                    pendingRenderActor = null;
                    if (LocalIdentity == actor.Identity)
                    {
                        actorBehaviours = null;
                    }
                }
            }
        }

        private void UpdateActorActiveWeapon(Actor actor)
        {
            var db = SimpleStorage.Instance.Db;
            var renderActor = FindActor(actor.Identity);
            var itemsStorage = ItemsStorageBehaviour.Instance;

            if (null != renderActor)
            {
                if (null != actor.ActiveWeapon)
                {
                    var guardItem = actor.ActiveWeapon;
                    var inventory = renderActor.GetComponent<ActorInventoryBehaviour>();

                    // The weapon is re-equipped only when its item id changes, so the weapon
                    // prefab is not instantiated again on every frame.
                    if (null == inventory.CurrentItemId || inventory.CurrentItemId != guardItem.Id)
                    {
                        var itemDef = db.FindItemDef(guardItem);
                        if (null != itemDef)
                        {
                            inventory.Equip(itemsStorage.PrefabByDefId(itemDef.Id), guardItem);
                        }
                    }
                }
                else
                {
                    // An engine actor with no active weapon has its rendered weapon cleared.
                    renderActor.GetComponent<ActorInventoryBehaviour>().Clear();
                }
            }
        }

        private void RenderLocalActor(Actor engineActor)
        {
            var selfPosition = engineActor.Orientation.Position.ToVector();
            var selfRotation = engineActor.Orientation.Rotation.ToQuaternion();
            var renderActor = Instantiate(renderActorPrefab, selfPosition, selfRotation);
            // Recorded before any further setup, so a failure in the steps below can be cleaned up
            // by InstantiateFrameActor.
            pendingRenderActor = renderActor;
            renderActor.name = engineActor.ObjectName();

            var db = SimpleStorage.Instance.Db;
            var hiveActor = db.Hive.Actors.First(actor => actor.Identity == engineActor.Identity);
            // Initialize behaviours on actor.
            if (null == actorBehaviours)
            {
                actorBehaviours = ActorBehaviours.NewInstance(renderActor);
            }

            // The two true flags mark this as the local actor, unlike the false, false passed in
            // RenderRemoteActor.
            actorBehaviours.ActorBehaviour.Initialize(engineActor, db, true, true);
            actorBehaviours.ActorBehaviour.ApplyOutfit(hiveActor);
            actorBehaviours.NoiseInputBehaviour.Listener.Subscribe(OnActorNoiseReceived);
            actorBehaviours.ActorWeaponBehaviour.BufferListener.Subscribe(OnProjectilesBuffer);
            actorBehaviours.ActorWeaponBehaviour.FireCameraEffect.Subscribe(isFire =>
                OnLocalActorFireCameraEffect(actorBehaviours));
            actorBehaviours.ActorThrowBehaviour.ThrowListener.Subscribe(OnThrow);
            actorBehaviours.ActorCrouchBehaviour.CrouchListener.Subscribe(isCrouch =>
                OnLocalActorCrouch(isCrouch, actorBehaviours));

            // Subscriptions.
            uiBehaviour.TransformJoystick.InputListener.Subscribe(input =>
                OnLocalActorTransformJoystick(input, engineActor, actorBehaviours)).AddTo(renderActor);
            // The joystick and overlap subscriptions are tied with AddTo to renderActor's
            // lifetime, so they end when that object is destroyed.
            uiBehaviour.RotateJoystick.InputListener.Subscribe(input =>
                OnLocalActorRotateJoystick(input, actorBehaviours)).AddTo(renderActor);

            actorBehaviours.ActorInventoryBehaviour.OverlapEnterListener.Subscribe(OnItemsOverlapEnter)
                .AddTo(renderActor);
            actorBehaviours.ActorInventoryBehaviour.OverlapLeftListener.Subscribe(OnItemsOverlapLeft).AddTo(renderActor);

            // Melee overlap detection is switched on only for the local actor. Its enter and leave
            // events toggle the melee button.
            actorBehaviours.ActorMeleeBehaviour.OverlapEnabled = true;
            actorBehaviours.ActorMeleeBehaviour.OverlapEnterListener.Subscribe(OnMeleeOverlapEnter)
                .AddTo(renderActor);
            actorBehaviours.ActorMeleeBehaviour.OverlapLeftListener.Subscribe(OnMeleeOverlapLeft).AddTo(renderActor);

            // Registering here makes FindLocalActor and the camera see the actor. It also stops
            // RenderFrame from instantiating it again.
            renderActors.Add(LocalIdentity, renderActor);
            simpleCameraBehaviour.Initialize(renderActor);

            // Disclose remote actors by other side effects.
            var actorTransformBehaviour = renderActor.GetComponent<ActorTransformBehaviour>();
            var actorCrouchBehaviour = renderActor.GetComponent<ActorCrouchBehaviour>();
            // The step handler gets this actor's own transform and crouch behaviours, which
            // PlayStep uses to pick the surface clips and the audible range.
            actorBehaviours.ActorTransformBehaviour.StepListener.Subscribe(isLeft =>
                OnLocaActorStep(isLeft, actorTransformBehaviour, actorCrouchBehaviour));

            // Listeners are notified only after the actor is registered and the camera is
            // attached.
            actorRenderSubject.OnNext(Unit.Default);
        }

        private void RenderRemoteActor(Actor engineActor)
        {
            var enginePosition = engineActor.Orientation.Position.ToVector();
            var engineRotation = engineActor.Orientation.Rotation.ToQuaternion();
            var renderActor = Instantiate(renderActorPrefab, enginePosition, engineRotation);
            pendingRenderActor = renderActor;
            renderActor.name = engineActor.ObjectName();

            // Initialize behaviours on actor.
            var actorBehaviour = renderActor.GetComponent<ActorBehaviour>();
            var actorTransformBehaviour = renderActor.GetComponent<ActorTransformBehaviour>();
            var actorWeaponBehaviour = renderActor.GetComponent<ActorWeaponBehaviour>();
            var actorCrouchBehaviour = renderActor.GetComponent<ActorCrouchBehaviour>();

            var db = SimpleStorage.Instance.Db;
            var hiveActor = db.Hive.Actors.First(actor => actor.Identity == engineActor.Identity);

            // Whether the remote actor is an ally of the local player decides its initialization
            // and, below, whether it gets a noise emitter and the ally UI.
            var isAlly = db.Hive.Allies(engineActor.Identity, LocalIdentity);
            actorBehaviour.Initialize(engineActor, db, false, false, isAlly);
            actorBehaviour.ApplyOutfit(hiveActor);

            // Debug output and fog-of-war rendering are turned off for remote weapons.
            actorWeaponBehaviour.SetDebug(false);
            actorWeaponBehaviour.SetRenderFow(false);

            // Disclose remote actors by other side effects.
            actorTransformBehaviour.StepListener.Subscribe(isLeft =>
                OnLocaActorStep(isLeft, actorTransformBehaviour, actorCrouchBehaviour));

            // For remote actors, crouch events only set the transform's crouch flag. The local
            // actor instead goes through OnLocalActorCrouch.
            actorCrouchBehaviour.CrouchListener.Subscribe(crouch =>
            {
                actorTransformBehaviour.CrouchEnabled = crouch;
            });

            // Only non-allied actors emit noise.
            if (!actorBehaviour.Ally)
            {
                actorTransformBehaviour.EnableNoiseEmitter();
            }

            renderActors.Add(engineActor.Identity, renderActor);

            // The repository is refreshed after the new actor is registered and any emitter is
            // enabled.
            NoiseRepositoryBehaviour.Instance.Refresh();

            if (isAlly)
            {
                uiBehaviour.InitializeAlly();
            }
        }

        private void RenderItems(List<WorldItem> worldItems)
        {
            var items = worldItems ?? new List<WorldItem>();
            var itemsStorage = ItemsStorageBehaviour.Instance;
            var db = SimpleStorage.Instance.Db;

            if (!renderItems.IsNullOrEmpty())
            {
                // The loop iterates over a ToList snapshot so it can remove entries while it runs.
                // Each rendered id with no matching item in this frame is destroyed.
                renderItems.ToList().ForEach(pair =>
                {
                    if (items.All(item => item.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderItems.Remove(pair.Key);
                    }
                });
            }

            items.ForEach(item =>
            {
                // Items with a null id and items already rendered are skipped. An item whose
                // definition is not found is also skipped, and since it is not added it is tried
                // again next frame.
                if (null != item?.Id && !renderItems.ContainsKey(item.Id))
                {
                    // Check item has already added.
                    var itemDef = db.FindItemDef(item); // definition.
                    if (null == itemDef)
                    {
                        return;
                    }

                    // Dynamic items get a prefab built from the item itself. All other items get
                    // the prefab registered for their definition id.
                    var prefab = DynamicItems.IsDynamic(item.Id)
                        ? itemsStorage.DynamicPrefabOf(item)
                        : itemsStorage.PrefabByDefId(itemDef.Id); // behaviour.

                    var position = item.Orientation.Position.ToVector();
                    var rotation = item.Orientation.Rotation.ToQuaternion();
                    position.y = ItemLiftFactor;

                    var behaviour = Instantiate(prefab, position, rotation);
                    behaviour.name = item.ObjectName(); // name.

                    var itemBehaviour = behaviour.GetComponent<ItemBehaviour>();
                    if (null != itemBehaviour)
                    {
                        itemBehaviour.Initialize(item);
                    }

                    renderItems.Add(item.Id, behaviour);
                }
            });
        }

        private void RenderBoxes(List<DropBox> dropBoxes)
        {
            var boxes = dropBoxes ?? new List<DropBox>();

            if (!renderBoxes.IsNullOrEmpty())
            {
                renderBoxes.ToList().ForEach(pair =>
                {
                    if (boxes.All(item => item.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderBoxes.Remove(pair.Key);
                    }
                });
            }

            // Unlike items, boxes are rendered without looking up a definition, and every box id
            // gets an object.
            boxes.ForEach(box =>
            {
                if (!renderBoxes.ContainsKey(box.Id))
                {
                    var boxPosition = box.Orientation.Position.ToVector();
                    // The engine's height and rotation are ignored. Every box sits at height 0.1
                    // with identity rotation.
                    var position = new Vector3(boxPosition.x, 0.1f, boxPosition.z);
                    var rotation = Quaternion.identity;
                    var name = box.ObjectName();

                    var boxBehaviour = Instantiate(dropBoxPrefab, position, rotation);
                    boxBehaviour.name = name;

                    var dropBoxBehaviour = boxBehaviour.GetComponent<DropBoxBehaviour>();
                    dropBoxBehaviour.Initialize(box);

                    renderBoxes.Add(box.Id, boxBehaviour);
                }
            });
        }

        private void RenderTraps(List<TrapHook> trapHooks)
        {
            var traps = trapHooks ?? new List<TrapHook>();
            var itemsStorage = ItemsStorageBehaviour.Instance;
            var db = SimpleStorage.Instance.Db;

            if (!renderTraps.IsNullOrEmpty())
            {
                renderTraps.ToList().ForEach(pair =>
                {
                    if (traps.All(item => item.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderTraps.Remove(pair.Key);
                    }
                });
            }

            traps.ForEach(trap =>
            {
                // A trap is rendered only when its item definition and prefab both exist.
                // Otherwise it is tried again on every frame.
                if (!renderTraps.ContainsKey(trap.Id))
                {
                    var itemDef = db.FindItemDef(trap.ItemId);
                    if (null != itemDef)
                    {
                        var prefab = itemsStorage.PrefabByDefId(itemDef.Id);
                        if (null != prefab)
                        {
                            // Avoid weapon scripts.
                            var rotation = Engine.Models.Packets.Orientation.Zero.Rotation.ToQuaternion();
                            var trapPosition = trap.Position.ToVector();
                            var behaviour = Instantiate(prefab, trapPosition, rotation);
                            behaviour.name = trap.ObjectName(); // name.

                            var weaponBehaviour = behaviour.GetComponent<WeaponBehaviour>();
                            // The trap reuses a weapon prefab, so its root collider is switched on
                            // explicitly.
                            weaponBehaviour.SetRootColliderEnabled(true);

                            renderTraps.Add(trap.Id, behaviour);
                        }
                    }
                }
            });

            // Adjust states.
            renderTraps.ToList().ForEach(trapPair =>
            {
                var trapBehaviour = trapPair.Value.GetComponent<Mars.Sources.Behaviours.Items.TrapBehaviour>();
                var engineTrap = traps.FirstOrDefault(t => t.Id == trapPair.Key);
                if (null == engineTrap)
                {
                    return;
                }

                var ally = db.Hive.FindAlly(LocalIdentity);
                // True only when the local player has an ally and that ally emitted the trap.
                var isAlly = null != ally && engineTrap.Emitter == ally.Identity;

                // Traps placed by the local player or the ally are shown and blinking from the
                // moment they appear.
                if (engineTrap.Emitter == LocalIdentity || isAlly)
                {
                    if (!trapBehaviour.IsVisible)
                    {
                        trapBehaviour.Visible(true);
                        trapBehaviour.Blink(true);
                    }
                }
                else
                {
                    var localActor = FindActor(LocalIdentity);
                    var itemDef = db.FindItemDef(engineTrap.ItemId);
                    if (null != itemDef && null != localActor)
                    {
                        var localPosition = localActor.transform.position;
                        var trapPosition = trapPair.Value.transform.position;
                        var distance = Vector3.Distance(localPosition, trapPosition);

                        // Enemy traps are shown while the local actor is within DetectRadius and
                        // hidden beyond it. Circles are drawn only when the trap becomes visible
                        // and the actor is already inside BlastRadius. For example, with
                        // DetectRadius 5 and BlastRadius 3, a distance of 4 shows the trap without
                        // circles. Moving to 2 later adds no circles, because the trap is already
                        // visible.
                        if (distance <= itemDef.DetectRadius)
                        {
                            if (!trapBehaviour.IsVisible)
                            {
                                trapBehaviour.Visible(true);
                                trapBehaviour.Blink(true);

                                if (distance <= itemDef.BlastRadius)
                                {
                                    trapBehaviour.DrawCircles(itemDef.DetonationDelay, itemDef.BlastRadius);
                                }
                            }
                        }
                        else
                        {
                            // Hiding happens only on the change from visible, so a trap that stays
                            // out of range gets no repeated calls.
                            if (trapBehaviour.IsVisible)
                            {
                                trapBehaviour.Visible(false);
                                trapBehaviour.Blink(false);
                            }
                        }
                    }
                }
            });
        }

        private void RenderSprays(List<SprayDraw> sprayDraws)
        {
            var sprays = sprayDraws ?? new List<SprayDraw>();

            if (!renderSprays.IsNullOrEmpty())
            {
                renderSprays.ToList().ForEach(pair =>
                {
                    if (sprays.All(s => s.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderSprays.Remove(pair.Key);
                    }
                });
            }

            sprays.ForEach(spray =>
            {
                if (!renderSprays.ContainsKey(spray.Id))
                {
                    var world = WorldProvider.Instance.CurrentWorld;
                    var actor = world.FindActor(spray.Emitter);
                    var hiveActor = SimpleStorage.Instance.Db.Hive.Actors.FirstOrDefault(a => a.Identity == spray.Emitter);
                    // A spray is drawn only once its emitter exists both in the engine world and
                    // in the hive actor list. Until then it stays unrendered and is tried again
                    // each frame.
                    if (null != actor && null != hiveActor)
                    {
                        // The decal uses the emitter's SpraySkin from the hive data.
                        var behaviour = sprayBehaviour.Render(spray.Position, hiveActor.SpraySkin);
                        behaviour.name = spray.ObjectName(); // name.
                        renderSprays.Add(spray.Id, behaviour);
                    }
                }
            });
        }

        /// <summary>
        /// Hide render actors outside FOW areas.
        /// </summary>
        /// <param name="actors">The engine actors.</param>
        private void RenderActorsOcclusion(List<Actor> actors)
        {
            if (null != actors) // Use null pattern to confirm that FOW is rendered.
            {
                foreach (var renderActorPair in renderActors)
                {
                    var renderActor = renderActorPair.Value;
                    var actorBehaviour = renderActor.GetComponent<ActorBehaviour>();
                    var engineActor = actors.FirstOrDefault(a => a.Identity == renderActorPair.Key);

                    // An actor present in the frame is revealed at its engine orientation. An
                    // absent actor is occluded. SetOccluded is called only when the state actually
                    // changes.
                    if (null != engineActor)
                    {
                        if (actorBehaviour.Occluded)
                        {
                            actorBehaviour.SetOccluded(false, engineActor.Orientation);
                        }
                    }
                    else
                    {
                        if (!actorBehaviour.Occluded)
                        {
                            actorBehaviour.SetOccluded(true);
                        }
                    }
                }
            }
        }

        public void TakeItem(byte whoIdentity, string whatId = null)
        {
            var worldProvider = WorldProvider.Instance;
            var renderActor = FindActor(whoIdentity);
            if (null != renderActor)
            {
                var inventory = renderActor.GetComponent<ActorInventoryBehaviour>();
                // With no id, the actor's first overlapped item is used. With an id, the item is
                // looked up in the current engine world.
                var overlapItem = string.IsNullOrEmpty(whatId)
                    ? inventory.FirstOverlapItem
                    : new ActorInventoryBehaviour.OverlapItem(worldProvider.CurrentWorld.FindItem(whatId));

                if (null != overlapItem?.Item && !string.IsNullOrEmpty(overlapItem.Item.Id))
                {
                    // Only a take request is sent. The local inventory is not changed here.
                    wireBehaviour.SendTake(overlapItem.Item.Id);
                }
                else
                {
                    WxLogger.Warn($"First overlap is null -> who: {whoIdentity} what: {whatId}");
                }
            }
        }

        /// <summary>
        /// Returns true when a take request was sent for a random item flagged for automatic
        /// pickup. In that case OnItemsOverlapEnter skips the nearby UI.
        /// </summary>
        private bool TryTakeItemsAutomatic(byte whoIdentity)
        {
            var renderActor = FindActor(whoIdentity);
            if (null != renderActor)
            {
                var inventory = renderActor.GetComponent<ActorInventoryBehaviour>();
                var overlapItem = inventory.RandomAutomaticOverlapItem;

                if (null != overlapItem)
                {
                    wireBehaviour.SendTake(overlapItem.Item.Id);
                    return true;
                }
            }

            return false;
        }

        public void RenderThrowTrigger(Throw throwTrigger)
        {
            var actor = FindActor(throwTrigger.Identity);
            // Throws by the local actor are skipped here. They are sent through OnThrow from the
            // actor's own ThrowListener.
            if (null != actor && throwTrigger.Identity != LocalIdentity)
            {
                var throwBehaviour = actor.GetComponent<ActorThrowBehaviour>();
                throwBehaviour.ThrowAt(throwTrigger.Position.ToVector());
            }
        }

        public void RenderExplodeTrigger(Explode explode)
        {
            var actor = FindActor(explode.Identity);
            // The explosion effect is drawn only when the packet asks for it and the emitting
            // actor is rendered. Damage is handled separately below.
            if (explode.Render && null != actor)
            {
                var target = explode.Position.ToVector();
                var throwBehaviour = actor.GetComponent<ActorThrowBehaviour>();
                throwBehaviour.ExplodeAt(target);
            }

            if (explode.Targets.IsNullOrEmpty())
            {
                return;
            }

            explode.Targets.ToList().ForEach(targetIdentity =>
            {
                // Damage is shown only for the local player, and not when the local player caused
                // the explosion. For example, Targets [local, other] from a third actor shows the
                // indicator and a red number on the local actor only.
                var isLocalTarget = targetIdentity == LocalIdentity && targetIdentity != explode.Identity;
                var actorTarget = isLocalTarget
                    ? FindActor(targetIdentity)
                    : null;

                if (isLocalTarget)
                {
                    // Render damage.
                    GetComponent<DamageIndicatorBehaviour>().Render();
                }

                if (null != actorTarget)
                {
                    var ui = actorTarget.GetComponent<ActorUiBehaviour>();
                    ui.RenderDamage(explode.Damage.ToString(), Color.red, true);
                }
            });
        }

        public void RenderProjectileBuffer(byte whoIdentity, ProjectilesBuffer buffer)
        {
            var db = SimpleStorage.Instance.Db;
            var worldProvider = WorldProvider.Instance;

            var renderActor = FindActor(whoIdentity);
            var engineActor = worldProvider.CurrentWorld.FindActor(whoIdentity);

            // Both the render actor and the engine actor must exist, and the actor must hold a
            // rendered weapon.
            if (null != renderActor && null != engineActor)
            {
                var actorWeaponBehaviour = renderActor.GetComponent<ActorWeaponBehaviour>();
                var inventory = renderActor.GetComponent<ActorInventoryBehaviour>();

                var weapon = inventory.GetCurrentRender();
                if (null == weapon)
                {
                    return;
                }

                var weaponBehaviour = weapon.GetComponent<WeaponBehaviour>();
                var noiseOutput = renderActor.GetComponent<NoiseOutputBehaviour>();
                var fireNoiseLevel = db.FindItemDef(weaponBehaviour.CurrentItem)?.FireNoiseLevel ?? 0f;

                // Remote shots emit noise at the weapon's FireNoiseLevel, or 0 when the definition
                // is missing.
                if (whoIdentity != LocalIdentity)
                {
                    noiseOutput.Emit(noiseOutput.Id, fireNoiseLevel);
                }

                // A buffer with angles is drawn as a spread from the position of its first listed
                // actor. Otherwise each Melee projectile fires at its target's position, and each
                // Trail projectile draws a trail.
                if (buffer.HasAngles())
                {
                    var firstMark = buffer.FirstActor();
                    var shooterFirst = FindActor(firstMark);

                    if (null != shooterFirst)
                    {
                        actorWeaponBehaviour.FireSpread(shooterFirst.transform.position, buffer);
                    }
                }
                else
                {
                    if (!buffer.IsEmpty())
                    {
                        buffer.Projectiles.ToList().ForEach(projectile =>
                        {
                            if (Projectile.Melee == projectile.Type)
                            {
                                var targetIdentity = projectile.ActorIdentity;
                                var target = FindActor(targetIdentity);
                                if (null != target)
                                {
                                    var position = target.transform.position;
                                    actorWeaponBehaviour.Fire(position);
                                }
                            }
                            else if (Projectile.Trail == projectile.Type)
                            {
                                actorWeaponBehaviour.FireTrail();
                            }
                        });
                    }
                }
            }
        }

        public void RenderConsume(Consume consume)
        {
            var renderActor = FindActor(consume.Identity);
            var engineActor = WorldProvider.Instance.CurrentWorld.FindActor(consume.Identity);

            if (null != renderActor && null != engineActor)
            {
                var uiBehaviour = renderActor.GetComponent<ActorUiBehaviour>();
                var animator = renderActor.GetComponent<Animator>();

                // Complete and Cancel both clear the progress bar and end the healing animation.
                if (Consume.States.Complete == consume.State || Consume.States.Cancel == consume.State)
                {
                    uiBehaviour.RenderProgress(0f);
                    animator.SetTrigger("HealingEnd");

                    if (engineActor.Identity == LocalIdentity)
                    {
                        Consuming = false;
                    }
                }
                else if (Consume.States.Start == consume.State)
                {
                    // Start is rendered only when the engine actor really holds the item and its
                    // definition exists. The progress bar then receives the item's ConsumeTime.
                    var inventory = engineActor.Inventory ?? new List<Item>();
                    var guardItem = inventory.FirstOrDefault(i => i.Id == consume.ItemId);

                    if (null != guardItem)
                    {
                        var itemDef = SimpleStorage.Instance.Db.FindItemDef(consume.ItemId);
                        if (null != itemDef)
                        {
                            var consumeTime = itemDef.ConsumeTime;
                            uiBehaviour.RenderProgress(consumeTime);
                            animator.SetTrigger("HealingStart");

                            // Consuming tracks only the local player, so that movement can cancel
                            // it.
                            if (engineActor.Identity == LocalIdentity)
                            {
                                Consuming = true;
                            }

                            var actorSource = renderActor.GetComponent<AudioSource>();
                            SoundsManagerBehaviour.PlaySound(Sound.HealthClip, actorSource, WxScene.Hive);
                        }
                    }
                }
            }
        }

        private void OnLocalActorTransformJoystick(JoystickInput input, Actor engineActor, ActorBehaviours behaviours)
        {
            // Any non-zero stick axis cancels assembling, consuming and trap or spray setup, and
            // the cancels are sent to the server.
            if (!RichNumber.IsZeroFloat(input.Horizontal) || !RichNumber.IsZeroFloat(input.Vertical))
            {
                if (uiBehaviour.Assembling)
                {
                    wireBehaviour.SendAssemble(Assemble.States.Cancel);
                }

                if (Consuming)
                {
                    wireBehaviour.SendConsume(Consume.States.Cancel);
                }

                if (behaviours.ActorTrapBehaviour.Animating)
                {
                    behaviours.ActorTrapBehaviour.Interrupt();
                    wireBehaviour.SendSpray(Spray.States.Cancel);
                    wireBehaviour.SendTrap(Trap.States.Cancel);
                }
            }

            // Movement is applied even for zero input, which is how the actor comes to a stop.
            behaviours.ActorTransformBehaviour.SprintEnabled = input.Force;
            behaviours.ActorTransformBehaviour.Move(input.Horizontal, input.Vertical);
        }

        private void OnLocalActorRotateJoystick(JoystickInput input, ActorBehaviours behaviours)
        {
            Actor actor = null;
            var world = WorldProvider.Instance.CurrentWorld;

            if (null != world)
            {
                actor = world.FindActor(LocalIdentity);
            }

            // Rotation input is ignored until the local actor exists in the current engine world.
            if (null == actor)
            {
                return;
            }

            // Rotation.
            behaviours.ActorTransformBehaviour.Rotate(input.Horizontal, input.Vertical);

            // Pressing the rotate stick while crouched stands the actor up.
            if (behaviours.ActorTransformBehaviour.CrouchEnabled && input.Down)
            {
                behaviours.ActorTransformBehaviour.CrouchEnabled = false;
            }

            // The press state drives aiming, weapon firing input and camera normalization
            // together.
            behaviours.ActorTransformBehaviour.AimEnabled = input.Down;
            behaviours.ActorWeaponBehaviour.SetInputDown(input.Down);
            simpleCameraBehaviour.Normalize = input.Down;

            var db = SimpleStorage.Instance.Db;
            var itemDef = null != actor.ActiveWeapon ? db.FindItemDef(actor.ActiveWeapon) : null;

            // Pressing enables the weapon's CameraElevation field of view and releasing disables
            // it, but only while a weapon is active.
            if (input.Down)
            {
                if (null != actor.ActiveWeapon)
                {
                    simpleCameraBehaviour.SetElevationFieldOfView(true, itemDef.CameraElevation);
                }
            }
            else
            {
                if (null != actor.ActiveWeapon)
                {
                    simpleCameraBehaviour.SetElevationFieldOfView(false, itemDef.CameraElevation);
                }
            }

            // When a throw is ready, holding the stick adjusts the throw distance and releasing it
            // throws, unless the input marks a cancel. The cancel button is shown only while the
            // stick is held.
            if (behaviours.ActorThrowBehaviour.Initialized)
            {
                if (input.Down)
                {
                    behaviours.ActorThrowBehaviour.Adjust(input.Distance, input.IsCancelThrow);
                }
                else
                {
                    behaviours.ActorThrowBehaviour.Throw(input.IsCancelThrow);
                }

                if (null != uiBehaviour.RotateJoystick.ThrowCancelObject)
                {
                    uiBehaviour.RotateJoystick.ThrowCancelObject.SetActive(input.Down);
                }
            }
            else
            {
                behaviours.ActorThrowBehaviour.CancelThrow();
                if (null != uiBehaviour.RotateJoystick.ThrowCancelObject)
                {
                    uiBehaviour.RotateJoystick.ThrowCancelObject.SetActive(false);
                }
            }

            // The camera's sight shift follows the active weapon's definition, and is 1 when there
            // is none.
            if (null != actor.ActiveWeapon && null != itemDef)
            {
                simpleCameraBehaviour.Shift = itemDef.WeaponSightsShift;
            }
            else
            {
                simpleCameraBehaviour.Shift = 1f;
            }
        }

        private void OnLocalActorCrouch(bool isCrouch, ActorBehaviours behaviours)
        {
            var rotateDown = uiBehaviour.TransformJoystick.Down;
            // A crouch change is ignored while the transform joystick is held and the actor is not
            // already crouched. Standing up from a crouch is always applied.
            if (!rotateDown || behaviours.ActorTransformBehaviour.CrouchEnabled)
            {
                behaviours.ActorTransformBehaviour.CrouchEnabled = isCrouch;
            }

            // The crouch behaviour receives the live render-actor dictionary.
            behaviours.ActorCrouchBehaviour.Actors = Actors;
        }

        private void OnLocalActorFireCameraEffect(ActorBehaviours behaviours)
        {
            var db = SimpleStorage.Instance.Db;

            Actor actor = null;
            var world = WorldProvider.Instance.CurrentWorld;

            if (null != world)
            {
                actor = world.FindActor(LocalIdentity);
            }

            if (null == actor)
            {
                return;
            }

            // Each shot gives a field-of-view kick unless the weapon's subkind is "sniper-rifle".
            // Recoil uses the weapon behaviour's current item, with its transform as the fire
            // point.
            if (null != db)
            {
                if (null != actor.ActiveWeapon)
                {
                    var itemDef = db.FindItemDef(actor.ActiveWeapon);
                    if (null != itemDef)
                    {
                        if (itemDef.Subkind != "sniper-rifle")
                        {
                            simpleCameraBehaviour.SetFieldOfView();
                        }
                    }
                }

                if (null != behaviours.ActorWeaponBehaviour.CurrentItem)
                {
                    var itemDef = db.FindItemDef(behaviours.ActorWeaponBehaviour.CurrentItem);
                    if (null != itemDef)
                    {
                        var firePoint = behaviours.ActorWeaponBehaviour.transform;
                        simpleCameraBehaviour.SetRecoil(itemDef.WeaponRecoil, firePoint);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by local and remote actors as their footstep handler.
        /// </summary>
        private void OnLocaActorStep(bool isLeft, ActorTransformBehaviour transformBehaviour,
            ActorCrouchBehaviour crouchBehaviour)
        {
            if (null != transformBehaviour)
            {
                var source = transformBehaviour.GetComponent<AudioSource>();
                PlayStep(isLeft, source, crouchBehaviour, transformBehaviour);
            }
        }

        private void OnActorNoiseReceived(NoiseInputBehaviour.NoiseInputArgs args)
        {
            uiBehaviour.RenderNoise(args.Target, args.Strenght, args.OutputId);
        }

        private void OnProjectilesBuffer(ProjectilesBuffer buffer)
        {
            wireBehaviour.SendProjectileBuffer(buffer);
        }

        /// <summary>
        /// Entering item range first tries an automatic pickup. The nearby list is shown only when
        /// nothing was picked up automatically.
        /// </summary>
        private void OnItemsOverlapEnter(Unit unit)
        {
            var actor = FindActor(LocalIdentity);
            var autoTake = TryTakeItemsAutomatic(LocalIdentity);
            if (!autoTake && null != actor)
            {
                var inventory = actor.GetComponent<ActorInventoryBehaviour>();
                uiBehaviour.SetNearbyEnabled(true, inventory.OverlapItems);
            }
        }

        private void OnItemsOverlapLeft(Unit unit)
        {
            uiBehaviour.SetNearbyEnabled(false);
        }

        private void OnMeleeOverlapEnter(Unit unit)
        {
            uiBehaviour.SetMeleeButtonEnabled(true);
        }

        private void OnMeleeOverlapLeft(Unit unit)
        {
            uiBehaviour.SetMeleeButtonEnabled(false);
        }

        private void OnThrow(ActorThrowBehaviour.ThrowResult result)
        {
            wireBehaviour.SendThrow(result.ItemId, result.Position, result.Delay);
        }

        private static void PlayStep(bool isLeft, AudioSource source,
            ActorCrouchBehaviour actorCrouchBehaviour, ActorTransformBehaviour actorTransformBehaviour)
        {
            // The left foot plays from stepOne and the right from stepTwo, each picking one random
            // clip.
            var stepOne = new[] {Sound.StepOneClip1, Sound.StepOneClip2};
            var stepTwo = new[] {Sound.StepTwoClip1, Sound.StepTwoClip2};

            if (actorCrouchBehaviour.IsBush)
            {
                stepOne = new[] {Sound.StepOneBushClip};
                stepTwo = new[] {Sound.StepTwoBushClip};
            }

            // Checked after the bush check, so being under a roof overrides bush clips.
            if (actorTransformBehaviour.UnderRoof)
            {
                stepOne = new[] {Sound.StepOneHouseClip};
                stepTwo = new[] {Sound.StepTwoHouseClip};
            }

            // The audible range equals the actor's current Noise value.
            source.maxDistance = actorTransformBehaviour.Noise;
            SoundsManagerBehaviour.PlayOneRandomSound(source, WxScene.Hive, false, isLeft ? stepOne : stepTwo);
        }
    }
}
