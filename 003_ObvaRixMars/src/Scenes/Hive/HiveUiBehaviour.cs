/*
 * Drives the in-match HUD for the local player: other hive components push frames, damage,
 * assemble, kill, stage, squeeze and noise events into its public Render and Show methods, and it
 * turns UI input from the inventory, doll slots, drop box, melee, spray and spawn-position picker
 * into sends on the wire component. Awake caches sibling components, Start wires the buttons, and
 * Initialize must run once the local actor is rendered, because it reads that actor and starts the
 * one-second RTT loop. State shared between calls includes the noise source list, the pending
 * inventory selection, the heartbeat and safe-zone latches, the ally and the static match timer.
 * RenderResultsLayout ends the match view by clearing the disposables, which stops the RTT loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using Stage = ObvaRix.Mars.Engine.Models.Packets.Triggers.Stage;

namespace ObvaRix.Mars.Scenes.Hive
{
    public class HiveUiBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Period of OnUiLoopTick, which refreshes the RTT text and warning.
        /// </summary>
        private static readonly TimeSpan UiLoopDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Pause between hiding the play layout and showing the results layout.
        /// </summary>
        private static readonly TimeSpan ResultsDelay = TimeSpan.FromSeconds(1.5f);

        /// <summary>
        /// Capacity handed to the ObjectBuffer that pools noise indicators.
        /// </summary>
        private const int NoiseIndicatorCount = 3;

        /// <summary>
        /// Seconds a noise indicator lives. It is also how long its source id stays in
        /// noiseSources, blocking a second indicator from the same source.
        /// </summary>
        private const float NoiseIndicatorLiveTime = 2f;

        /// <summary>
        /// RTT above this value, not equal to it, turns on the warning object.
        /// </summary>
        private const int WarningRtt = 350;

        /// <summary>
        /// Health strictly below this starts the heartbeat once. Health strictly above it re-arms
        /// the heartbeat. Exactly 250 changes nothing.
        /// </summary>
        private const int CriticalHealthCount = 250;

        private const int MapCriticalPosition = 380;

        /// <summary>
        /// The ally indicator shows only when the ally is strictly farther than this and strictly
        /// nearer than MaxAllyDistance.
        /// </summary>
        private const float MinAllyDistance = 10f;

        private const float MaxAllyDistance = 600f;

        /// <summary>
        /// Static, so it is shared by every instance and readable through the static Timer
        /// property. It holds the last Timeline.Slice in milliseconds.
        /// </summary>
        private static long timer;

        [SerializeField]
        private GameObject playLayout;

        [SerializeField]
        private OverlayLayoutBehaviour overlayLayout;

        [SerializeField]
        private PositionLayoutBehaviour positionLayout;

        [SerializeField]
        private ResultsLayoutBehaviour resultsLayout;

        [SerializeField]
        private JoystickViewBehaviour transformJoystick;

        [SerializeField]
        private JoystickViewBehaviour rotateJoystick;

        [SerializeField]
        private GameObject defaultNoisePrefab;

        [SerializeField]
        private Transform defaultNoiseTransform;

        [SerializeField]
        private BoxInventoryBehaviour boxInventoryBehaviour;

        [SerializeField]
        private NotifyLayoutBehaviour notifyLayoutBehaviour;

        [SerializeField]
        private Button inventoryButton;

        [SerializeField]
        private Text playersCountText;

        [SerializeField]
        private Text killsCountText;

        [SerializeField]
        private Text timerText;

        [SerializeField]
        private Text healthText;

        [SerializeField]
        private DynamicSlider healthSlider;

        [SerializeField]
        private Text armorText;

        [SerializeField]
        private DynamicSlider armorSlider;

        [SerializeField]
        private Button meleeButton;

        [SerializeField]
        private LayerMask obstacleMask;

        [SerializeField]
        private GameObject debugLayout;

        [SerializeField]
        private Text rttText;

        [SerializeField]
        private GameObject rttWarningObject;

        [SerializeField]
        private GameObject connectLayout;

        [SerializeField]
        private Text connectText;

        [SerializeField]
        private Button sprayButton;

        [SerializeField]
        private NoiseIndicatorBehaviour allyActorIndicator;

        /// <summary>
        /// Output ids with a noise indicator on screen. Each id is removed after
        /// NoiseIndicatorLiveTime.
        /// </summary>
        private readonly List<string> noiseSources = new List<string>();

        /// <summary>
        /// Only the UI loop interval is added here, so clearing it stops that loop. The other
        /// subscriptions made in Start and Initialize are not tracked here.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        private AssembleViewBehaviour assembleViewBehaviour;

        /// <summary>
        /// Created in Start, so RenderNoise must not run before Start.
        /// </summary>
        private ObjectBuffer noiseIndicatorBuffer;

        private HiveWireBehaviour wireBehaviour;

        private HiveRenderBehaviour renderBehaviour;

        private InventoryBehaviour inventoryBehaviour;

        private MapBehaviour mapBehaviour;

        private StatusEffectsUiBehaviour statusEffectsUiBehaviour;

        /// <summary>
        /// Latch that keeps the heartbeat to one play per dip below CriticalHealthCount.
        /// </summary>
        private bool isPlayHeartbeat;

        /// <summary>
        /// Latch that keeps the safe-zone notice from repeating until ShowUnsafeNotify clears it.
        /// </summary>
        private bool isSafeNotify;

        /// <summary>
        /// Inventory item tapped and waiting for a doll slot. Tapping the same item again clears
        /// it.
        /// </summary>
        private string lastInventorySelectedItemId;

        /// <summary>
        /// Ally entry from the hive metadata. Its Health is used as the ally's maximum health,
        /// while live values come from each frame.
        /// </summary>
        private HiveActor allyActor;

        [UsedImplicitly]
        private void Awake()
        {
            wireBehaviour = this.GetComponent<HiveWireBehaviour>();
            renderBehaviour = this.GetComponent<HiveRenderBehaviour>();
            inventoryBehaviour = this.GetComponent<InventoryBehaviour>();
            assembleViewBehaviour = this.GetComponent<AssembleViewBehaviour>();
            mapBehaviour = this.GetComponent<MapBehaviour>();
            statusEffectsUiBehaviour = this.GetComponent<StatusEffectsUiBehaviour>();
        }

        [UsedImplicitly]
        private void Start()
        {
            // Captured by the inventory button closure, so the singletons are read once here.
            var storage = SimpleStorage.Instance;
            var provider = WorldProvider.Instance;

            // The button plays a click, opens the inventory for the local actor and re-renders it,
            // so the panel shows current contents.
            noiseIndicatorBuffer = new ObjectBuffer(defaultNoisePrefab, NoiseIndicatorCount);
            inventoryButton.onClick.AsObservable().Subscribe(_ =>
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                inventoryBehaviour.Open(provider.FindActor(storage.LocalIdentity));
                UpdateInventoryUi();
            });

            // Cancelling an assembly sends state 2, the same state RenderAssemble answers by
            // closing the assemble panel.
            assembleViewBehaviour.CancelListener.Subscribe(_ => wireBehaviour.SendAssemble(2));

            positionLayout.SelectListener.Subscribe(OnPositionSelect);
            meleeButton.OnClickAsObservable().Subscribe(OnMeleeClick);
            sprayButton.OnClickAsObservable().Subscribe(OnSprayClick);

            // The debug layout is only switched on through WxDebug.Apply.
            WxDebug.Apply(() => GameObjects.Active(debugLayout));

            // Called with no text, so the connect layout starts hidden.
            RenderConnectLayout();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Stops the UI loop when the object is destroyed.
            disposables.Clear();
        }

        /// <summary>
        /// Clear disposes the tracked subscriptions but leaves the CompositeDisposable usable,
        /// unlike Dispose. RenderResultsLayout calls it to stop the RTT loop before results appear.
        /// </summary>
        public void ClearDisposablesUnsafe()
        {
            disposables.Clear();
        }

        /// <summary>
        /// Resets the inventory view, then subscribes to the inventory and drop-box events. These
        /// subscriptions are not tracked, so a second call would make every handler run twice and
        /// start a second UI loop.
        /// </summary>
        public void Initialize()
        {
            inventoryBehaviour.Empty();

            inventoryBehaviour.OverlayDollListener.Subscribe(OnOverlayDollButtonClick);
            inventoryBehaviour.AssembleListener.Subscribe(OnAssembleAction);
            inventoryBehaviour.InventoryActionListener.Subscribe(OnInventoryAction);
            inventoryBehaviour.InventoryDropListener.Subscribe(OnInventoryDrop);
            inventoryBehaviour.DollActionListener.Subscribe(OnInventoryDollAction);
            inventoryBehaviour.DollUnequipListener.Subscribe(OnInventoryDollSelectedUnequip);
            inventoryBehaviour.DollDropListener.Subscribe(OnInventoryDollSelectedDrop);

            boxInventoryBehaviour.ActionListener.Subscribe(OnDropBoxItemClick);
            boxInventoryBehaviour.CloseListener.Subscribe(OnDropBoxInventoryClose);

            // GetSafe yields null when the local actor has no rendered object. In that case the
            // map player marker and the sprint, crouch and invisible icons are not wired.
            var actor = renderBehaviour.Actors.GetSafe(LocalIdentity);
            if (null != actor)
            {
                mapBehaviour.InitPlayer(actor.transform);

                actor.GetComponent<ActorTransformBehaviour>().SprintListener.Subscribe(x => { statusEffectsUiBehaviour.SetActiveIcon(statusEffectsUiBehaviour.SprintIcon, x); });
                actor.GetComponent<ActorCrouchBehaviour>().CrouchListener.Subscribe(x => { statusEffectsUiBehaviour.SetActiveIcon(statusEffectsUiBehaviour.CrouchIcon, x); });
                actor.GetComponent<ActorCrouchBehaviour>().InvisibleListener.Subscribe(x => { statusEffectsUiBehaviour.SetActiveIcon(statusEffectsUiBehaviour.InvisibleIcon, x); });
            }

            // Switches to the spawn-position phase: the overlay is hidden and the position picker
            // is shown until the match starts in RenderFrame.
            GameObjects.NotActive(overlayLayout);
            GameObjects.Active(positionLayout);

            // ObserveOnMainThread is needed because the tick touches Unity UI objects, and
            // Interval fires on a timer thread.
            Observable.Interval(UiLoopDelay).ObserveOnMainThread().Subscribe(OnUiLoopTick).AddTo(disposables);

            AnalyticsWrapper.LogPosition(SearchMatchManager.Instance.FindingMatchMode, SearchMatchManager.Instance.IsRandomCoop);
            UpdateInventoryUi();
        }

        /// <summary>
        /// Runs once per incoming frame. The local world actor feeds health, armor and inventory.
        /// The timeline feeds the counters, the clock and the pre-start picker. The ally is
        /// rendered last. Nothing happens unless the local actor has a rendered object.
        /// </summary>
        public void RenderFrame(FrameWrapper frameWrapper)
        {
            var db = WorldProvider.Instance;
            var localActor = db.FindActor(LocalIdentity);

            var renderActor = renderBehaviour.FindActor(LocalIdentity);
            if (null == renderActor)
            {
                return; // illegal state
            }

            // Re-renders the inventory when the doll, inventory or active weapon changed. While
            // the panel is closed only the doll part is redrawn, because dollOnly is the negation
            // of Opened.
            if ((null != localActor && (db.IsActorDollChanged(localActor) || db.IsActorInventoryChanged(localActor, true)) || db.IsActiveWeaponChanged(localActor)))
            {
                UpdateInventoryUi(!inventoryBehaviour.Opened);
            }

            if (null != localActor)
            {
                var armor = localActor.Armor;
                healthText.text = localActor.Health.ToString();
                healthSlider.SetSliderValue(localActor.Health);

                // Example: health drops to 240, so the heartbeat plays and latches. Further frames
                // at 240 stay silent. The latch resets only after health exceeds 250.
                if (localActor.Health < CriticalHealthCount && !isPlayHeartbeat)
                {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.Heartbeat);
                    isPlayHeartbeat = true;
                }
                else if (localActor.Health > CriticalHealthCount && isPlayHeartbeat)
                {
                    isPlayHeartbeat = false;
                }

                // Zero or negative armor shows blank text instead of "0".
                armorText.text = armor <= 0 ? string.Empty : armor.ToString();
                armorSlider.SetSliderValue(armor);
                // Pins the armor slider next to the health slider, offset by the width of the
                // health text. SetParentSize then sizes the pair from both values.
                armorSlider.SetSliderPivot(healthSlider.GetComponent<RectTransform>(), healthSlider.TextTransform.sizeDelta.x);
                healthSlider.SetParentSize(localActor.Health, armor);

                inventoryBehaviour.UpdateResources(localActor);

                // Seeds the position picker with the actor's current position the first time only.
                if (!positionLayout.Initialized)
                {
                    positionLayout.Initialize(localActor.Orientation.Position);
                }
            }

            if (null != frameWrapper.Timeline)
            {
                if (null != playersCountText && null != killsCountText)
                {
                    playersCountText.text = frameWrapper.Timeline.ActorsAlive.ToString();
                    killsCountText.text = frameWrapper.Timeline.ActorsKilled.ToString();
                }

                // Stored in the static field so Timer reflects the latest frame.
                timer = frameWrapper.Timeline.Slice;
                timerText.text = RichTime.mmss(TimeSpan.FromMilliseconds(timer));

                if (positionLayout.gameObject.activeSelf)
                {
                    // The start notice is flagged only in the last 3000 ms before start.
                    var hasStartNotice = frameWrapper.Timeline.StartsAfter <= 3000;
                    var waiting = TimeSpan.FromMilliseconds(frameWrapper.Timeline.StartsAfter);

                    positionLayout.RenderNoticeText(RichTime.ss(waiting), hasStartNotice);

                    if (!frameWrapper.Ready.IsNullOrEmpty())
                    {
                        var actors = SimpleStorage.Instance.Db.Hive.Actors;
                        // Maps each ready identity to its hive actor. First throws if an identity
                        // is missing from Hive.Actors.
                        var readyActors = frameWrapper.Ready
                            .Select(i => actors.First(a => a.Identity == i))
                            .ToList();

                        positionLayout.RenderActors(readyActors, actors);
                    }
                    else
                    {
                        var actors = SimpleStorage.Instance.Db.Hive.Actors;
                        // With nobody ready, the list is cleared and only the total actor count is
                        // shown.
                        positionLayout.ClearActorList(actors.Count.ToString());
                    }

                    // This block is reached only while the picker is active, and it deactivates
                    // the picker. So the hide, the stuck-flag timer and the analytics call run
                    // once per match.
                    if (frameWrapper.Timeline.StartsAfter <= 0)
                    {
                        GameObjects.NotActive(positionLayout);

                        // Fifteen seconds after start, IsStuckEnamble is switched off on the local
                        // actor's object. The timer is not tracked in disposables.
                        Observable.Timer(TimeSpan.FromSeconds(15)).Subscribe(x =>
                        {
                            if (null != renderActor)
                            {
                                renderActor.GetComponent<ActorTransformBehaviour>().IsStuckEnamble = false;
                            }
                        });

                        AnalyticsWrapper.LogEnterMatch(SearchMatchManager.Instance.FindingMatchMode, SearchMatchManager.Instance.IsRandomCoop);
                    }
                }
            }

            RenderAllyFrame(frameWrapper);
        }

        /// <summary>
        /// Shows a directional indicator toward a noise source for the local player. Sources at
        /// strength distance or beyond, or nearer than 12 units, get none. Example: strength 50,
        /// distance 30 gives an indicator; distance 8 or 60 gives none.
        /// </summary>
        public void RenderNoise(Transform target, float strenght, string outputId)
        {
            var localPlayer = renderBehaviour.FindLocalActor();
            // Falls back to the origin only so the distance can be computed. The null check below
            // still returns before anything is shown.
            var playerPosition = null != localPlayer ? localPlayer.transform.position : Vector3.zero;

            var noiseDistance = Vector3.Distance(playerPosition, target.position);

            if (noiseDistance > strenght || noiseDistance < 12f)
            {
                return;
            }

            if (null == localPlayer)
            {
                return;
            }

            // Only one indicator per outputId at a time. A repeat within the lifetime is dropped.
            var exist = noiseSources.FirstOrDefault(s => s == outputId);
            if (exist == null)
            {
                noiseSources.Add(outputId);
            }
            else
            {
                return;
            }

            var instance = noiseIndicatorBuffer.Instantiate();
            // SetParent keeps world scale by default, so localScale is reset to one after
            // parenting.
            instance.transform.SetParent(defaultNoiseTransform);
            instance.transform.localScale = Vector3.one;
            var indicatorBehaviour = instance.GetComponent<NoiseIndicatorBehaviour>();
            indicatorBehaviour.Init(localPlayer.transform, target);

            // The buffer takes the instance back after the lifetime. The matching timer frees
            // outputId at the same time, so the source can be shown again.
            noiseIndicatorBuffer.Destroy(this, instance, NoiseIndicatorLiveTime);
            var timeSpan = TimeSpan.FromSeconds(NoiseIndicatorLiveTime);
            Observable.Timer(timeSpan).ObserveOnMainThread().Subscribe(_ => noiseSources.Remove(outputId));
        }

        /// <summary>
        /// Opens the drop-box panel listing only the items that are not automatic. It closes the
        /// panel when disabled, when items is null or empty, or when every item is automatic.
        /// </summary>
        public void SetNearbyEnabled(bool isEnabled, List<ActorInventoryBehaviour.OverlapItem> items = null)
        {
            if (isEnabled && !items.IsNullOrEmpty())
            {
                var db = SimpleStorage.Instance.Db;
                var manualyItems = items.Where(i => !i.Item.IsAutomatic(db)).ToList();

                if (!manualyItems.IsNullOrEmpty())
                {
                    boxInventoryBehaviour.Render(manualyItems);
                    boxInventoryBehaviour.Open(false);

                    return;
                }
            }

            boxInventoryBehaviour.Close();
        }

        /// <summary>
        /// Does nothing if the local actor is not in the current world. dollOnly redraws just the
        /// doll part.
        /// </summary>
        public void UpdateInventoryUi(bool dollOnly = false)
        {
            var actor = WorldProvider.Instance.FindActor(LocalIdentity);
            if (null != actor)
            {
                inventoryBehaviour.Render(actor, dollOnly);
            }
        }

        /// <summary>
        /// Handles assemble updates for the local actor only. The inventory is re-rendered first
        /// for every state. State 3 queues a pickup notice for the formula's root item with "?" as
        /// its text, plays the finish sound and closes the panel. State 2 just closes the panel.
        /// State 1 opens the panel with the formula's AssemblesAfter and the root item icon. First
        /// throws if FormulaId is not among the actor's formulas.
        /// </summary>
        public void RenderAssemble(Assemble assemble)
        {
            if (assemble.Identity == LocalIdentity)
            {
                UpdateInventoryUi();

                if (assemble.State == 3)
                {
                    var db = SimpleStorage.Instance.Db;
                    var provider = WorldProvider.Instance;
                    var actor = provider.CurrentWorld.FindActor(assemble.Identity);
                    if (null != actor)
                    {
                        var formulas = db.FetchActorFormulas(actor.Identity);
                        var formula = formulas.First(f => f.Id == assemble.FormulaId);

                        var gameObject = renderBehaviour.FindActor(LocalIdentity);
                        if (null != gameObject)
                        {
                            var actorTakeQueue = gameObject.GetComponent<ActorTakeQueueBehaviour>();

                            actorTakeQueue.Enqueue(formula.RootItemDefId, "?");
                            SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.FinishAssemble);
                        }
                    }

                    assembleViewBehaviour.CloseAssemblePanel();
                }
                else if (assemble.State == 2)
                {
                    assembleViewBehaviour.CloseAssemblePanel();
                }
                else if (assemble.State == 1)
                {
                    var db = SimpleStorage.Instance.Db;
                    var provider = WorldProvider.Instance;
                    var actor = provider.CurrentWorld.FindActor(assemble.Identity);
                    if (null != actor)
                    {
                        var formulas = db.FetchActorFormulas(actor.Identity);
                        var formula = formulas.First(f => f.Id == assemble.FormulaId);
                        var icon = ItemsStorageBehaviour.Instance.IconByDefId(formula.RootItemDefId);

                        assembleViewBehaviour.Render(formula.AssemblesAfter, icon);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the result of a hit. Nothing happens if the emitter is not in the current world.
        /// Nonzero damage on a rendered target plays the hit sound (except for a value of 200),
        /// shows a colored number, and flashes the damage indicator when the target is the local
        /// player. Zero damage on a rendered target shows a gray localized "Miss".
        /// </summary>
        public void RenderProjectile(Damage damage)
        {
            var db = SimpleStorage.Instance.Db;
            var provider = WorldProvider.Instance;

            var emitter = provider.CurrentWorld.FindActor(damage.Emitter);
            var target = provider.CurrentWorld.FindActor(damage.Target);

            var emitterGameObject = renderBehaviour.FindActor(damage.Emitter);
            var targetGameObject = renderBehaviour.FindActor(damage.Target);

            if (emitter == null)
            {
                return;
            }

            var weapon = emitter.ActiveWeapon;
            var itemDef = weapon != null ? db.FindItemDef(weapon) : null;
            // The reference value for coloring is the weapon def's DamageMultiplier. Without a
            // weapon or def, it is the damage itself, which always colors yellow unless the hit is
            // critical.
            var total = itemDef != null ? itemDef.DamageMultiplier : damage.Health;
            var color = DamageColor(damage.Health, (int) Mathf.Round(total), damage.Critical);

            if (null != emitterGameObject)
            {
                // Both the emitter's and the hit target's crouch components get
                // GetDellayForInvisible(true) when a hit lands.
                emitterGameObject.GetComponent<ActorCrouchBehaviour>().GetDellayForInvisible(true);
            }

            if (damage.Emitter == LocalIdentity)
            {
                inventoryBehaviour.UpdateText(emitter);
            }

            if (null != targetGameObject && damage.Health != 0)
            {
                var audio = targetGameObject.GetComponent<AudioSource>();

                if (damage.Health != 200)
                {
                    SoundsManagerBehaviour.PlaySound(Sound.HitClip, audio, WxScene.Hive, false, 10);
                }

                if (target != null)
                {
                    targetGameObject.GetComponent<ActorUiBehaviour>().RenderDamage(damage.Health.ToString(), color, damage.Critical, false);
                    targetGameObject.GetComponent<ActorCrouchBehaviour>().GetDellayForInvisible(true);
                }

                if (damage.Target == LocalIdentity)
                {
                    GetComponent<DamageIndicatorBehaviour>().Render();
                }
            }
            else if (null != targetGameObject)
            {
                var text = @_.GetString("Miss").ToUpper();
                var component = targetGameObject.GetComponent<ActorUiBehaviour>();
                component.RenderDamage(text, Color.gray, false, true);
            }
        }

        /// <summary>
        /// Counts and saves a finished game, stops the UI loop, hides the play and inventory
        /// layouts, and shows results after ResultsDelay. Stats are reset from the killer's object
        /// for Place 2 and from the results identity's object for Place 1. Other places reset
        /// nothing.
        /// </summary>
        public void RenderResultsLayout(HiveResults results)
        {
            PlayerPreferencesManager.Instance.PlayerPreferences.CountFinishedGame++;
            PlayerPreferencesManager.Instance.SavePlayerPreferences();
            ClearDisposablesUnsafe();
            GameObjects.NotActive(playLayout, inventoryBehaviour.InventoryLayout);
            if (results.Place == 2)
            {
                var killerGameObject = renderBehaviour.FindActor(results.Killer);
                if (null != killerGameObject)
                {
                    resultsLayout.ResetActorStats(killerGameObject);
                }
            }
            else if (results.Place == 1)
            {
                var placeGameObject = renderBehaviour.FindActor(results.Identity);
                if (null != placeGameObject)
                {
                    resultsLayout.ResetActorStats(placeGameObject);
                }
            }

            Observable.Timer(ResultsDelay).ObserveOnMainThread().Subscribe(_ =>
            {
                GameObjects.Active(resultsLayout.Layout);
                resultsLayout.Render(results);
            });
        }

        public void SetMeleeButtonEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                GameObjects.Active(meleeButton);
            }
            else
            {
                GameObjects.NotActive(meleeButton);
            }
        }

        /// <summary>
        /// Disables melee and locks the rotate joystick for 700 ms. Calls are not merged. Example:
        /// calls at 0 ms and 500 ms re-enable at 700 ms, then again at 1200 ms.
        /// </summary>
        public void OnCooldownMeleeButton()
        {
            meleeButton.interactable = false;
            rotateJoystick.SetLock(true);
            var timer = TimeSpan.FromMilliseconds(700);

            Observable.Timer(timer).ObserveOnMainThread().Subscribe(_ =>
            {
                meleeButton.interactable = true;
                rotateJoystick.SetLock(false);
            });
        }

        /// <summary>
        /// First throws if the stage id is not in the hive stage metadata.
        /// </summary>
        public void RenderStageNotify(Stage stage)
        {
            var db = SimpleStorage.Instance.Db;
            var meta = db.Hive.Stages;
            var currentStage = meta.First(s => s.Id == stage.Id);

            if (stage.State == 1)
            {
                // Example: StartsAfter 60 and ShrinksAfter 120 produce 60 in the message. The
                // difference is used in whatever unit the metadata stores.
                var countDown = currentStage.ShrinksAfter - currentStage.StartsAfter;
                NotifyLayout.Enqueue(string.Format(@_.GetString("Proceed into marked zone in {0} seconds"), countDown));
            }
            else if (stage.State == 2)
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.AlarmClip);
                NotifyLayout.Enqueue(@_.GetString("Warning! Restricting play area!"));
            }
        }

        public void RenderKillNotify(Kill kill)
        {
            var db = SimpleStorage.Instance.Db;
            // FirstOrDefault gives empty names for identities missing from the hive actors, so the
            // message still appears.
            var actor = db.Hive.Actors.FirstOrDefault(a => a.Identity == kill.Target);
            var killer = db.Hive.Actors.FirstOrDefault(a => a.Identity == kill.Killer);
            var emmitedName = actor != null ? actor.DisplayName : string.Empty;
            var killerName = killer != null ? killer.DisplayName : string.Empty;

            // A killer identity of 0 gets the generic death message.
            if (kill.Killer == 0)
            {
                NotifyLayout.Enqueue(emmitedName + " " + @_.GetString("has died"));
            }
            else if (kill.Killer == 54)  //aoutzone
            {
                NotifyLayout.Enqueue(emmitedName + " " + @_.GetString("died outside of play zone"));
            }
            else if (kill.Killer == 55)  //by himself
            {
                NotifyLayout.Enqueue(emmitedName + " " + @_.GetString("committed suicide"));
            }
            else
            {
                NotifyLayout.Enqueue(killerName + " " + @_.GetString("killed") + " " + emmitedName);
            }
        }

        /// <summary>
        /// Null or empty text hides the connect overlay. Any other text shows it.
        /// </summary>
        public void RenderConnectLayout([CanBeNull] string text = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                GameObjects.NotActive(connectLayout);
            }
            else
            {
                GameObjects.Active(connectLayout);
                connectText.text = text;
            }
        }

        /// <summary>
        /// Shows squeeze damage only when the local identity is listed and the damage is nonzero.
        /// It shows a white floating number, flashes the damage indicator and tries the Geiger
        /// sound.
        /// </summary>
        public void RenderSqueezeDamage(Squeeze squeeze)
        {
            if (!squeeze.SqueezeIdentities.IsNullOrEmpty() && squeeze.SqueezeIdentities.Contains(LocalIdentity)
                                                           && squeeze.SqueezeDamage != 0)
            {
                var gameObject = renderBehaviour.Actors.GetSafe(LocalIdentity);
                if (null != gameObject)
                {
                    var component = gameObject.GetComponent<ActorUiBehaviour>();
                    component.RenderDamage(squeeze.SqueezeDamage.ToString(), Color.white, false, false);
                    GetComponent<DamageIndicatorBehaviour>().Render();
                    SoundsManagerBehaviour.TryPlayGeiger();
                }
            }
        }

        /// <summary>
        /// Queues pickup notices over the local actor. The stored def is preferred over dynamicDef,
        /// and nothing happens if neither exists or the actor is not rendered. res1 and res2 are
        /// queued independently, then exactly one of armor, ammo (for id "6000") or root id with
        /// level. Example: Resource1 5, Armor 0, another id gives "res1"/"5" plus root id with
        /// level.
        /// </summary>
        public void RenderTakeNotice(string id, ItemDef dynamicDef)
        {
            var db = SimpleStorage.Instance.Db;
            var def = db.FindItemDef(id) ?? dynamicDef;

            var gameObject = renderBehaviour.FindActor(LocalIdentity);

            if (null == gameObject || def == null)
            {
                return;
            }

            var actorTakeQueue = gameObject.GetComponent<ActorTakeQueueBehaviour>();

            if (def.Resource1 != 0)
            {
                actorTakeQueue.Enqueue("res1", def.Resource1.ToString());
            }
            if (def.Resource2 != 0)
            {
                actorTakeQueue.Enqueue("res2", def.Resource2.ToString());
            }
            if (def.Armor != 0)
            {
                actorTakeQueue.Enqueue("armor", @_.GetString("Armor").ToUpper() + " " + def.Armor);
            }
            else if (def.Id == "6000")
            {
                actorTakeQueue.Enqueue("ammo", @_.GetString("Ammo").ToUpper());
            }
            else
            {
                actorTakeQueue.Enqueue(def.RootId, def.Level.ToString());
            }
        }

        /// <summary>
        /// Finds the local player's ally in the hive metadata. The map friend marker is set only if
        /// the ally has a rendered object. If no ally is found, allyActor stays null, and
        /// RenderAllyFrame then hides the ally indicator.
        /// </summary>
        public void InitializeAlly()
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;

            allyActor = db.Hive.FindAlly(storage.LocalIdentity);

            if (allyActor != null)
            {
                var gameObject = renderBehaviour.FindActor(allyActor.Identity);

                if (null != gameObject)
                {
                    mapBehaviour.InitFriend(gameObject.transform);
                }
            }
        }

        /// <summary>
        /// Shown once per stay in the safe zone. ShowUnsafeNotify re-arms it.
        /// </summary>
        public void ShowSafeNotify()
        {
            if (!isSafeNotify)
            {
                NotifyLayout.Enqueue(@_.GetString("You are in a safe zone"));
                isSafeNotify = true;
            }
        }

        /// <summary>
        /// Shown on every call, with no latch, and it re-arms the safe notice.
        /// </summary>
        public void ShowUnsafeNotify()
        {
            NotifyLayout.Enqueue(@_.GetString("You are outside of safe zone"), true, null, true);
            isSafeNotify = false;
        }

        public void ShowInventoryNotify(string message)
        {
            if (null != inventoryBehaviour)
            {
                inventoryBehaviour.Notify(message);
            }
        }

        public void SetSprayDelay()
        {
            var spray = sprayButton.GetComponent<SprayButtonBehaviour>();
            if (null != spray)
            {
                spray.SprayButtonCooldown();
            }
        }

        /// <summary>
        /// Draws the ally's bar from live frame health and armor, with max health from the hive
        /// entry. The bar is skipped when the ally is missing from the frame world. The indicator
        /// depends only on whether the ally has a rendered object.
        /// </summary>
        private void RenderAllyFrame(FrameWrapper wrapper)
        {
            if (allyActor != null)
            {
                var actor = wrapper.World.Actors.FirstOrDefault(a => a.Identity == allyActor.Identity);
                var actorGameObject = renderBehaviour.FindActor(allyActor.Identity);

                if (actor != null && null != actorGameObject)
                {
                    var outlineBehaviour = actorGameObject.GetComponent<ActorUiBehaviour>();
                    var health = actor.Health;
                    var maxHealth = allyActor.Health;
                    var armor = actor.Armor;
                    var maxArmor = actor.MaxArmor;
                    var name = allyActor.DisplayName;
                    outlineBehaviour.RenderAllyLayout(health, maxHealth, armor, maxArmor, name);
                }

                if (null != actorGameObject)
                {
                    RenderAllyIndicator();
                }
                else
                {
                    allyActorIndicator.gameObject.SetActive(false);
                }
            }
            else
            {
                allyActorIndicator.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only reached from RenderFrame after the local render actor was found, so localPlayer is
        /// not null here. Example: distance 5 hides the indicator, 200 shows it, 600 hides it.
        /// </summary>
        private void RenderAllyIndicator()
        {
            var localPlayer = renderBehaviour.FindActor(LocalIdentity);
            var actorGameObject = renderBehaviour.FindActor(allyActor.Identity);
            var distance = Vector3.Distance(localPlayer.transform.position, actorGameObject.transform.position);
            var enableIndicator = distance > MinAllyDistance && distance < MaxAllyDistance;

            if (enableIndicator)
            {
                allyActorIndicator.Init(localPlayer.transform, actorGameObject.transform, true);
            }

            allyActorIndicator.gameObject.SetActive(enableIndicator);
        }

        /// <summary>
        /// Sends assemble state 1 for the formula and closes the inventory. The reply arrives
        /// through RenderAssemble.
        /// </summary>
        private void OnAssembleAction(RootFormula rootFormula)
        {
            wireBehaviour.SendAssemble(1, rootFormula.Id);
            inventoryBehaviour.Close();
        }

        /// <summary>
        /// Acts on the item in the doll slot matching the tapped overlay button. A held rotate
        /// joystick is released first. Empty slots do nothing. Consumables are consumed, traps are
        /// placed at the actor's position, and anything else is re-equipped into its slot.
        /// </summary>
        private void OnOverlayDollButtonClick(int uiDollType)
        {
            if (rotateJoystick.Down)
            {
                rotateJoystick.CancelDown();
            }

            var dollType = OverlayDollListItemBehaviour.UiDollTypeToDollType(uiDollType);
            var actor = WorldProvider.Instance.FindActor(LocalIdentity);
            if (null != actor)
            {
                var doll = actor.Doll ?? new List<DollItem>();
                var target = doll.FirstOrDefault(i => i.DollType == dollType);
                if (null != target && null != target.Item)
                {
                    var id = target.Item.Id;
                    var position = actor.Orientation.Position;

                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);

                    if (uiDollType == 2)  // consumable
                    {
                        wireBehaviour.SendConsume(1, id);
                    }
                    else if (uiDollType == 4) // trap
                    {
                        wireBehaviour.SendTrap(1, id, position);
                    }
                    else
                    {
                        wireBehaviour.SendEquip(dollType, id);
                    }
                }
            }
        }

        /// <summary>
        /// First tap on an item highlights the doll slot for its kind (weapon 1, throwable 2,
        /// consumable 3, trap 4) and remembers the item. Tapping it again clears the selection.
        /// Other kinds clear it too. First throws if the id is not in the inventory.
        /// </summary>
        private void OnInventoryAction(string itemId)
        {
            inventoryBehaviour.SelectDollLayout(false, 0);

            if (lastInventorySelectedItemId == itemId)
            {
                lastInventorySelectedItemId = null;
                return;
            }

            lastInventorySelectedItemId = itemId;

            var db = SimpleStorage.Instance.Db;
            var actor = WorldProvider.Instance.FindActor(LocalIdentity);

            if (null != actor)
            {
                var inventory = actor.Inventory ?? new List<Item>();
                var item = inventory.First(i => i.Id == itemId);
                var itemDef = db.FindItemDef(item);

                if (null == itemDef)
                {
                    return;
                }

                if ("weapon" == itemDef.Kind)
                {
                    inventoryBehaviour.SelectDollLayout(true, 1);
                }
                else if ("throwable" == itemDef.Kind)
                {
                    inventoryBehaviour.SelectDollLayout(true, 2);
                }
                else if ("consumable" == itemDef.Kind)
                {
                    inventoryBehaviour.SelectDollLayout(true, 3);
                }
                else if ("trap" == itemDef.Kind)
                {
                    inventoryBehaviour.SelectDollLayout(true, 4);
                }
                else
                {
                    lastInventorySelectedItemId = null;
                    inventoryBehaviour.SelectDollLayout(false, 0);
                }
            }

            UpdateInventoryUi();
        }

        /// <summary>
        /// Equips the remembered item into the tapped slot when the slot event is Selected and the
        /// item is still in the inventory. The highlight is always cleared.
        /// lastInventorySelectedItemId is left as it is.
        /// </summary>
        private void OnInventoryDollAction(InventoryDollBehaviour.InventoryDollEvent eventArgs)
        {
            if (null != lastInventorySelectedItemId && eventArgs.Selected)
            {
                var actor = WorldProvider.Instance.FindActor(LocalIdentity);
                if (null != actor)
                {
                    var inventory = actor.Inventory ?? new List<Item>();
                    var item = inventory.FirstOrDefault(i => i.Id == lastInventorySelectedItemId);
                    if (null != item)
                    {
                        wireBehaviour.SendEquip(eventArgs.Doll, item.Id);
                    }
                }
            }

            inventoryBehaviour.SelectDollLayout(false, 0);
            UpdateInventoryUi();
        }

        private void OnInventoryDrop(string itemId)
        {
            // The drop is sent as a one-item list.
            wireBehaviour.SendDrop(new List<string> { itemId });
            SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.DropLootClip);
            UpdateInventoryUi();
        }

        /// <summary>
        /// The id "__wx_unboxed" is handled by a local take on the render component instead of a
        /// send on the wire component.
        /// </summary>
        private void OnDropBoxItemClick(BoxInventoryListItemBehaviour.BoxInventoryListArgs args)
        {
            if ("__wx_unboxed" == args.DropBoxId)
            {
                renderBehaviour.TakeItem(LocalIdentity, args.ItemId);
            }
            else
            {
                wireBehaviour.SendTake(args.ItemId, args.DropBoxId);
            }
        }

        private void OnDropBoxInventoryClose(Unit unit)
        {
            inventoryBehaviour.Close();
        }

        /// <summary>
        /// Doll value 0 is sent to unequip.
        /// </summary>
        private void OnInventoryDollSelectedUnequip(string itemId)
        {
            wireBehaviour.SendEquip(0, itemId);
            UpdateInventoryUi();
        }

        private void OnInventoryDollSelectedDrop(string itemId)
        {
            // OnInventoryDrop already re-renders, so the inventory renders twice.
            OnInventoryDrop(itemId);
            UpdateInventoryUi();
        }

        /// <summary>
        /// Later checks override earlier ones, so red wins, then gray, then white. With a reference
        /// of 100: 100 or 96 give yellow, 90 gives white, 50 gives gray, 120 or any critical hit
        /// gives red.
        /// </summary>
        private static Color DamageColor(int currentDamage, int damage, bool isCritical)
        {
            var color = new Color();

            if (currentDamage <= damage)
            {
                color = Color.yellow;
            }

            if (currentDamage < damage * 0.95f)
            {
                color = Color.white;
            }

            if (currentDamage < damage * 0.6f)
            {
                color = UnityEngine.Color.gray;
            }

            if (isCritical || currentDamage > damage)
            {
                color = Color.red;
            }
            return color;
        }

        private void OnMeleeClick(Unit unit)
        {
            renderBehaviour.RenderMelee(LocalIdentity);
        }

        private void OnSprayClick(Unit unit)
        {
            var provider = WorldProvider.Instance;
            var actor = provider.FindActor(LocalIdentity);

            if (null != actor)
            {
                wireBehaviour.SendSpray(1, actor.Orientation.Position);
            }
        }

        public OverlayLayoutBehaviour OverlayLayout => overlayLayout;

        public PositionLayoutBehaviour PositionLayout => positionLayout;

        public JoystickViewBehaviour TransformJoystick => transformJoystick;

        public JoystickViewBehaviour RotateJoystick => rotateJoystick;

        public NotifyLayoutBehaviour NotifyLayout => notifyLayoutBehaviour;

        public bool Assembling => assembleViewBehaviour.Assembling;

        /// <summary>
        /// Read from storage on every access, not cached.
        /// </summary>
        private byte LocalIdentity => SimpleStorage.Instance.LocalIdentity;

        public static long Timer => timer;

        private void OnUiLoopTick(long t)
        {
            if (null != rttText)
            {
                // Shows the RTT with the frame delay in brackets, for example "120 (3)".
                rttText.text = string.Format("{0} ({1})", wireBehaviour.Rtt, wireBehaviour.FrameDelay);
            }

            var isBadRtt = wireBehaviour.Rtt > WarningRtt;
            rttWarningObject.SetActive(isBadRtt);
        }

        private void OnPositionSelect(PositionLayoutBehaviour.ReadyResult result)
        {
            var selectedPosition = result.Position.ToVector();

            // Clamps x and z to the range -380 to 380. Example: (500, 0, -420) becomes (380, 0,
            // -380).
            selectedPosition.x = selectedPosition.x > 380 ? 380 : selectedPosition.x;
            selectedPosition.z = selectedPosition.z > 380 ? 380 : selectedPosition.z;

            selectedPosition.x = selectedPosition.x < -380 ? -380 : selectedPosition.x;
            selectedPosition.z = selectedPosition.z < -380 ? -380 : selectedPosition.z;

            // Casts from one unit above to two units below the point against obstacleMask. While
            // it hits, the point steps one unit along +z.
            var isObstacle = Physics.Linecast(selectedPosition + Vector3.up, selectedPosition - Vector3.up * 2, obstacleMask);
            while (isObstacle)
            {
                selectedPosition += Vector3.forward;
                isObstacle = Physics.Linecast(selectedPosition + Vector3.up, selectedPosition - Vector3.up * 2, obstacleMask);
            }

            var position = new Position(selectedPosition);
            wireBehaviour.SendPosition(position);
        }
    }
}
