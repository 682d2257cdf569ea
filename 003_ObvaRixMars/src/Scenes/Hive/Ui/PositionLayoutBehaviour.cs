/*
 * Drives the drop-zone selection screen: the player taps or drags on a map to place a landing
 * pointer, and the ready button toggles readiness and publishes the chosen world position through
 * SelectListener. Map coordinates and world coordinates differ by the MapDelta scale, so every
 * conversion multiplies or divides by it. Initialize must be called before use; it places the
 * default pointer, decides whether the two-step tutorial runs, and starts a one-second poll that
 * moves the ally's pointer. RenderActors and RenderNoticeText are fed from outside and update the
 * player list and the ready button's blocking state, which the button handler and Update then
 * read.
 */
namespace ObvaRix.Mars.Scenes.Hive.Ui {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Engine.Models;
    using Engine.Models.Packets;
    using JetBrains.Annotations;
    using Models;
    using Models.World;
    using IJsonSerializable = ObvaRix.Mars.Models.IJsonSerializable;
    using Newtonsoft.Json;
    using SharedElements.Sounds;
    using Storage;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using ObvaRix.Mars.Util;
    using ObvaRix.Mars.Navigation;

    public class PositionLayoutBehaviour : MonoBehaviour, IPointerClickHandler, IDragHandler {
        private const string DefaultColor = "#FFCC00FF";
        private const string CancelButtonColor = "#505163FF";

        private const string TutorialStep2AnimationTriggerKey = "IsHide";

        private const float MapSize = 800f;
        private const float MiniMapSize = 1024f;
        /// <summary>
        /// 1024 / 800 = 1.28, the ratio between the minimap's units and world units.
        /// </summary>
        private const float MapDelta = MiniMapSize / MapSize;
        private const float TimeToHelp = 10f;
        private const float TimeToHideAnimation = 2f;
        private const float TimeToUnblockButton = 1.5f;
        private const float TimeToClose1StepTutorial = 16f;

        [SerializeField]
        private GameObject behaviours;

        [SerializeField]
        private RectTransform landingPointer;

        [SerializeField]
        private RectTransform landingAllyPointer;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text noticeText;

        [SerializeField]
        private Text playersCount;

        [SerializeField]
        private Transform playersListLayout;

        [SerializeField]
        private GameObject playersCellPrefab;

        [SerializeField]
        private GameObject mapTriggerObject;

        [SerializeField]
        private Button readyButton;

        [SerializeField]
        private Text readyButtonText;

        [SerializeField]
        private Text playersText;

        [SerializeField]
        private Text isReadyText;

        [SerializeField]
        private Canvas canvas;

        [Header("Tutorial")]
        [SerializeField]
        private GameObject tutorial1Object;

        [SerializeField]
        private GameObject tutorial2Object;

        [SerializeField]
        private Text tutorial1Text;

        [SerializeField]
        private Text tutorial2Text;

        /// <summary>
        /// Each ready-button click emits one ReadyResult carrying the new ready state and the
        /// position held in current at that moment.
        /// </summary>
        private readonly ISubject<ReadyResult> selectSubject = new Subject<ReadyResult>();

        private bool isReady;
        private bool isAllyReady;
        /// <summary>
        /// Set only by RenderNoticeText; while true, the delayed re-enable after a click leaves the
        /// ready button disabled.
        /// </summary>
        private bool isBlockReadyButton;

        /// <summary>
        /// Seconds since the last pointer placement while not ready; once it passes TimeToHelp,
        /// Update shows the second tutorial hint again.
        /// </summary>
        private float timeToHelp;

        /// <summary>
        /// Holds world coordinates with y fixed at 0, not map coordinates.
        /// </summary>
        private Position current = new Position(0.0F, 0.0F, 0.0F);

        /// <summary>
        /// Poll period for RenderAllyPointer.
        /// </summary>
        private static readonly TimeSpan AllyPointerDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Subscription to the ally-pointer poll, created in Initialize and ended in OnDisable.
        /// </summary>
        private IDisposable allyDisposable;

        public bool Initialized {
            get;
            private set;
        }

        public IObservable<ReadyResult> SelectListener {
            get {
                return selectSubject;
            }
        }

        [UsedImplicitly]
        private void Start() {
            this.playersText.text = ObvaRix.Mars.Util._.GetString("Preparing").ToUpper() + "...";
            this.titleText.text = ObvaRix.Mars.Util._.GetString("Select drop zone").ToUpper();
            this.readyButtonText.text = ObvaRix.Mars.Util._.GetString("Ready").ToUpper();
            this.isReadyText.text = ObvaRix.Mars.Util._.GetString("Match starts in").ToUpper();
            this.tutorial1Text.text = ObvaRix.Mars.Util._.GetString("Choose your drop zone").ToUpper();
            this.tutorial2Text.text = ObvaRix.Mars.Util._.GetString("Tap when you are ready").ToUpper();

            this.readyButton
                .onClick
                .AsObservable()
                .Subscribe(delegate(Unit x) {
                    // The first ready click while the second hint is visible marks the whole
                    // tutorial finished, which is what lets Update start its help timer.
                    if (this.tutorial2Object.activeSelf) {
                        this.tutorial2Object
                            .GetComponent<Animator>()
                            .SetTrigger(PositionLayoutBehaviour.TutorialStep2AnimationTriggerKey);
                        PrefsStorage.Instance.SelectTutorialComplete = true;
                        Observable
                            .Timer(TimeSpan.FromSeconds(PositionLayoutBehaviour.TimeToHideAnimation))
                            .Subscribe(
                                delegate {
                                    this.tutorial2Object.SetActive(false);
                                }
                            );
                    }

                    // The button is locked for TimeToUnblockButton (1.5 s) after every click so
                    // ready and cancel cannot be toggled faster than that.
                    this.readyButton.interactable = false;
                    Observable.Timer(TimeSpan.FromSeconds(PositionLayoutBehaviour.TimeToUnblockButton))
                        .Subscribe(delegate {
                            this.readyButton.interactable = !isBlockReadyButton;
                        });

                    ObvaRix.Mars.Scenes.SharedElements.Sounds.SoundsManagerBehaviour
                        .PlaySound(WxScene.Hive, Sound.ButtonClick);

                    this.isReady = !this.isReady;

                    this.readyButtonText.text = this.isReady
                        ? ObvaRix.Mars.Util._.GetString("Cancel").ToUpper()
                        : ObvaRix.Mars.Util._.GetString("Ready").ToUpper();

                    this.readyButtonText.color = this.isReady ? Color.white : Color.black;
                    this.selectSubject.OnNext(new ReadyResult(this.isReady, this.current));
                    this.readyButton.GetComponent<Image>().color = this.isReady
                        ? RichUnity.TryParseColor(PositionLayoutBehaviour.CancelButtonColor)
                        : RichUnity.TryParseColor(PositionLayoutBehaviour.DefaultColor);

                    // While ready, the map stops receiving raycasts, so RenderPointer cannot move
                    // the pointer and current stays fixed until the player cancels.
                    this.mapTriggerObject.GetComponent<Image>().raycastTarget = !this.isReady;
                });
        }

        [UsedImplicitly]
        private void Update() {
            // Runs only once the tutorial is complete and the player is not ready. Past 10 seconds
            // without a pointer placement, the hint stays shown; below that, a visible hint gets
            // its hide trigger and is deactivated after the animation time. Both RenderPointer and
            // Initialize reset the counter, which is what sends a shown hint back down the hide
            // branch.
            if (PrefsStorage.Instance.SelectTutorialComplete && !this.isReady) {
                this.timeToHelp += Time.deltaTime;

                if (this.timeToHelp > TimeToHelp) {
                    this.tutorial2Object.SetActive(true);
                } else if (this.tutorial2Object.activeSelf) {
                    this.tutorial2Object
                        .GetComponent<Animator>()
                        .SetTrigger(TutorialStep2AnimationTriggerKey);
                    Observable
                        .Timer(TimeSpan.FromSeconds(TimeToHideAnimation))
                        .Subscribe(
                            delegate {
                                this.tutorial2Object.SetActive(false);
                            }
                        );
                }
            }
        }

        [UsedImplicitly]
        void OnDisable() {
            if (this.allyDisposable != null) {
                this.allyDisposable.Dispose();
                this.allyDisposable = null;
            }
        }

        public void Initialize(Position defaultTarget) {
            // On a first run the ready button and landing pointer stay hidden until the player
            // touches the map or 16 seconds pass, whichever comes first; CloseTutorialStep then
            // reveals them.
            if (!PrefsStorage.Instance.SelectTutorialComplete) {
                this.tutorial1Object.SetActive(true);
                this.readyButton
                    .interactable = false;
                this.landingPointer
                    .gameObject
                    .SetActive(false);

                Observable.Timer(TimeSpan.FromSeconds(TimeToClose1StepTutorial))
                    .Subscribe(delegate {
                        CloseTutorialStep();
                    });
            } else {
                this.readyButton
                    .interactable = true;
                this.landingPointer
                    .gameObject
                    .SetActive(true);
            }

            // World x and z are scaled up by 1.28 onto the map's x and y. Like RenderPointer,
            // current keeps the unscaled world values.
            float x = defaultTarget.x * MapDelta,
                  y = defaultTarget.z * MapDelta;
            this.landingPointer
                .localPosition = new Vector2(x, y);
            this.current = new Position(defaultTarget.x, 0, defaultTarget.z);
            this.Initialized = true;
            this.timeToHelp = 0;

            // ObserveOnMainThread is needed because Interval ticks off the main thread and
            // RenderAllyPointer touches UI objects.
            this.allyDisposable = Observable.Interval(PositionLayoutBehaviour.AllyPointerDelay)
                .ObserveOnMainThread()
                .Subscribe(RenderAllyPointer);
        }

        public void RenderActors(List<HiveActor> readyActors, List<HiveActor> allActors) {
            this.playersText.text = ObvaRix.Mars.Util._.GetString("Ready players").ToUpper();

            // CountSafe is used for the counts, while the later Find and ForEach calls use the
            // lists directly.
            int readyPlayersCount = readyActors.CountSafe();
            int allPlayersCount = allActors.CountSafe();
            SimpleStorage storage = SimpleStorage.Instance;
            Engine.Models.World.Hive.Db db = storage.Db;
            this.playersCount.text = readyPlayersCount + "/" + allPlayersCount;
            this.playersListLayout.ClearUnsafe();

            // The ally is looked up from the local actor's identity; a ready actor is marked as
            // ally only when its identity matches that ally.
            HiveActor localActor = allActors.Find(x => x.Identity == storage.LocalIdentity);
            HiveActor allyActor = db.Hive.FindAlly(localActor.Identity);

            readyActors.ForEach(delegate (HiveActor actor) {
                GameObject cell = UnityEngine.Object.Instantiate(this.playersCellPrefab);
                cell.transform.SetParent(this.playersListLayout, true);
                cell.transform.localScale = Vector3.one;
                List<HiveActor> actors = db.Hive.Actors;
                PlayerListItemBehaviour listItem = cell.GetComponent<PlayerListItemBehaviour>();
                HiveActor hiveActor = actors.FirstOrDefault(a => a.Identity == actor.Identity);
                bool isLocalPlayer = actor.Identity == storage.LocalIdentity;
                bool isAllyPlayer = allyActor != null && actor.Identity == allyActor.Identity;
                // isAllyReady only ever turns true here, even if a later call no longer lists the
                // ally as ready; it is not cleared anywhere in this class.
                this.isAllyReady = isAllyPlayer || this.isAllyReady;

                // Ready actors missing from the stored hive get an empty cell that is never
                // rendered.
                if (hiveActor != null) {
                    listItem.Render(hiveActor, isLocalPlayer, isAllyPlayer);
                }
            });
        }

        public void ClearActorList(string allCount) {
            // The ready count is shown as 0 of the caller's total, e.g. "0/4".
            this.playersCount.text = "0/" + allCount;
            this.playersListLayout.ClearUnsafe();
        }

        public void RenderNoticeText(string text, bool isWarning = false) {
            this.noticeText.text = text;
            // A non-warning notice clears the block flag but does not itself re-enable the button;
            // that happens on the next delayed unlock after a click.
            this.isBlockReadyButton = isWarning;

            if (isWarning) {
                this.noticeText
                    .GetComponent<Animator>()
                    .SetTrigger("IsWarning");

                this.readyButton.interactable = !isWarning;
            }
        }

        public void OnDrag(PointerEventData eventData) {
            RenderPointer(eventData);
        }

        public void OnPointerClick(PointerEventData eventData) {
            RenderPointer(eventData);
        }

        private void RenderPointer(PointerEventData eventData) {
            // Only events whose entered object has the map trigger's name move the pointer; events
            // over other children are ignored.
            if (eventData != null && eventData.pointerEnter != null && eventData.pointerEnter.name == this.mapTriggerObject.name) {
                CloseTutorialStep();

                Vector2 pos;

                // The screen point is converted into the canvas's local space with the canvas
                // camera, then back to a world point so the pointer lands exactly under the
                // finger.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(this.canvas.transform as RectTransform,
                    eventData.position, this.canvas.worldCamera, out pos);
                this.landingPointer.position = this.canvas.transform.TransformPoint(pos);

                // The pointer's local position is map units; dividing by 1.28 turns a local x of
                // 256 into a world x of 200, and map y becomes world z.
                float x = this.landingPointer.localPosition.x / MapDelta,
                      z = this.landingPointer.localPosition.y / MapDelta;

                this.current = new Position(x, 0f, z);
                this.timeToHelp = 0.0F;
            }
        }

        private void CloseTutorialStep() {
            // Acts only during the first tutorial step, so repeated taps or the 16-second timer
            // after a tap do nothing more.
            if (this.tutorial1Object.activeSelf) {
                this.tutorial1Object.SetActive(false);
                // The second hint shows right away, but Update does not hide it while the tutorial
                // is still marked incomplete; the first ready click does.
                this.tutorial2Object.SetActive(true);
                this.landingPointer.gameObject.SetActive(true);

                this.readyButton
                    .interactable = true;
            }
        }

        private void RenderAllyPointer(long t) {
            SimpleStorage storage = SimpleStorage.Instance;
            Engine.Models.Hive hive = storage.Db.Hive;
            HiveActor allyActor = hive.FindAlly(storage.LocalIdentity);

            // The ally pointer is handled only in co-op hives with a known ally, and it is shown
            // only after the ally has appeared among the ready actors.
            if (allyActor != null && hive.IsCoop()) {
                this.landingAllyPointer
                    .gameObject
                    .SetActive(this.isAllyReady);

                Engine.Models.World.Actor oneActor = WorldProvider.Instance.FindActor(allyActor.Identity);

                if (oneActor != null) {
                    // The ally's live world position is scaled by 1.28 onto the map, the same
                    // mapping Initialize uses, so world (100, y, 50) becomes map (128, 64). It is
                    // updated even while the pointer is hidden.
                    Vector3 position = oneActor.Orientation.Position.ToVector();

                    Vector2 localPosition = new Vector2(position.x * MapDelta, position.z * MapDelta);
                    this.landingAllyPointer.localPosition = localPosition;
                }
            }
        }

        /// <summary>
        /// Serialized with the lowercase JSON names "ready" and "position"; the properties are set
        /// only through the constructor.
        /// </summary>
        public class ReadyResult : IJsonSerializable {
            public ReadyResult(bool ready, Position position) {
                this.Ready = ready;
                this.Position = position;
            }

            [JsonProperty("ready")]
            public bool Ready {
                get;
                private set;
            }

            [JsonProperty("position")]
            public Position Position {
                get;
                private set;
            }
        }
    }
}
