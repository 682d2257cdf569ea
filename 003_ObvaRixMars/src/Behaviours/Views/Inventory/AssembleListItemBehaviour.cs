/*
 * Shows one crafting recipe in the inventory list and reports clicks on it. Render stores the
 * formula and actor, fills in name, class, costs, icons and level from the storages, then colours
 * the costs and toggles a disabled overlay depending on Available. Available checks the stored
 * actor's inventory for the recipe's frame item and compares the actor's resources with the cost.
 * A click is passed on through ActionListener with the stored formula, and plays a sound, only if
 * Available holds at that moment.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.Extensions;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Engine.Models.World.Hive;
using _ = ObvaRix.Mars.Util._;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Behaviours.Views.Inventory {
    public class AssembleListItemBehaviour : MonoBehaviour {
        [SerializeField]
        private CanvasGroup layout;

        [SerializeField]
        private Button actionButton;

        [SerializeField]
        private Image rarityLayout;

        [SerializeField]
        private Image itemImage;

        [SerializeField]
        private Image itemRarityImage;

        [SerializeField]
        private Image disableOverlay;
        [SerializeField]
        private Image frameImage;

        [SerializeField]
        private GameObject resource1Object;
        [SerializeField]
        private GameObject resource2Object;
        [SerializeField]
        private Image resource1Image;
        [SerializeField]
        private Image resource2Image;

        [SerializeField]
        private Text resource1Text;
        [SerializeField]
        private Text resource2Text;
        [SerializeField]
        private Text bulletCountText;
        [SerializeField]
        private GameObject levelIconObject;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private GameObject bulletCountObject;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemClassText;

        [SerializeField]
        private Text consumeCountText;

        private RootFormula currentRootFormula;
        private ObvaRix.Mars.Engine.Models.World.Actor currentActor;

        /// <summary>
        /// Emits the formula stored by the last Render. Nothing is sent before Render has run.
        /// </summary>
        private readonly ISubject<RootFormula> actionSubject = new Subject<RootFormula>();

        private const string InactiveTextColor = "#ff4141";
        private const string ActiveTextColor = "#ffffff";

        private const string DefaultResOneColor = "#4BC1FF";
        private const string DefaultResTwoColor = "#FFEB87";

        [UsedImplicitly]
        private void Start() {
            actionButton.onClick.AsObservable()
                .Where(_ => Available)
                .Subscribe(_ => {
                    actionSubject.OnNext(currentRootFormula);
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
        }

        public IObservable<RootFormula> ActionListener => actionSubject;

        public void Render(AssembleListItemArgs args) {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            var itemsStorage = ItemsStorageBehaviour.Instance;

            currentRootFormula = args.Formula;
            currentActor = args.Actor;

            // These only test whether the recipe costs any of each resource; a cost of 0 hides
            // that row. Affordability is decided by Available.
            var hasEnoughResOne = args.Formula.Resource1 > 0;
            var hasEnoughResTwo = args.Formula.Resource2 > 0;

            itemNameText.text = Storage.Items.ItemsNamesStorage.GetItemName(args.Formula.RootItemDefId).ToUpper();
            itemClassText.text = Storage.Items.ItemsNamesStorage.GetTypeNameFrame(args.Formula.FrameDefId).ToUpper();

            resource1Object.SetActive(hasEnoughResOne);
            resource2Object.SetActive(hasEnoughResTwo);
            resource1Text.text = args.Formula.Resource1.ToString();
            resource2Text.text = args.Formula.Resource2.ToString();

            // A ClipSize of 30 is shown as +30.
            bulletCountText.text = $"+{args.Formula.ClipSize}";
            itemImage.sprite = itemsStorage.IconByDefId(args.Formula.RootItemDefId);
            rarityLayout.sprite = itemsStorage.LayoutByDefRarity(args.Formula.Rarity());

            // Def id "2000" gets the consumable layout: it shows the medkit count and hides the
            // bullet count, level and rarity icon.
            if (args.Formula.RootItemDefId == "2000") {
                consumeCountText.text =
                    $"<size=20>{_.GetString("You have").ToUpper()}:</size> <b><color=#FFBA00>{storage.CurrentMedkitCount}</color></b>";
                GameObjects.NotActive(bulletCountObject, levelIconObject);
                GameObjects.NotActive(itemRarityImage);
                GameObjects.Active(consumeCountText);
            } else {
                // Other items show the output level computed from the database and the frame
                // rarity icon.
                itemRarityImage.sprite = itemsStorage.IconByDefRarity(Models.Meta.RarityToken.Frame);

                levelText.text = args.Formula.OutputItemLevel(db).ToString();
                GameObjects.Active(bulletCountObject, levelIconObject);
                GameObjects.Active(itemRarityImage);
            }

            // A frame id of "-1" means no frame is needed. Returning here skips the frame icon and
            // the availability colouring.
            if ("-1" == args.Formula.FrameDefId)
                return;

            frameImage.sprite = itemsStorage.IconByDefId(args.Formula.FrameDefId);

            // Affordable recipes get the default resource tints and white text. Otherwise all four
            // take the inactive colour and the overlay covers the item.
            if (Available) {
                resource1Image.color = DefaultResOneColor.TryParseColor();
                resource2Image.color = DefaultResTwoColor.TryParseColor();
                resource1Text.color = ActiveTextColor.TryParseColor();
                resource2Text.color = ActiveTextColor.TryParseColor();
                GameObjects.NotActive(disableOverlay);
            } else {
                resource1Image.color = InactiveTextColor.TryParseColor();
                resource2Image.color = InactiveTextColor.TryParseColor();
                resource1Text.color = InactiveTextColor.TryParseColor();
                resource2Text.color = InactiveTextColor.TryParseColor();
                GameObjects.Active(disableOverlay);
            }
        }

        public bool Available {
            get {
                // Reads currentActor and currentRootFormula, so Render must have run first.
                var db = SimpleStorage.Instance.Db;
                // A null inventory counts as empty, which makes any recipe that needs a frame
                // unavailable.
                var inventory = currentActor.Inventory ?? new System.Collections.Generic.List<Item>();
                var hasFrame = inventory.Any(item => {
                    // Items whose definition can't be found are ignored.
                    var def = db.FindItemDef(item);
                    return def != null && def.Id == currentRootFormula.FrameDefId;
                });

                var hasEnoughResOne = currentActor.Resource1 >= currentRootFormula.Resource1;
                var hasEnoughResTwo = currentActor.Resource2 >= currentRootFormula.Resource2;

                // With frame "-1" and a cost of 5/0, an actor holding 5/0 passes; with 4 of
                // resource one it fails.
                return (hasFrame || "-1" == currentRootFormula.FrameDefId) &&
                       hasEnoughResOne &&
                       hasEnoughResTwo;
            }
        }

        /// <summary>
        /// Bundles the recipe with the actor whose inventory and resources decide whether it is
        /// available.
        /// </summary>
        public class AssembleListItemArgs {
            public AssembleListItemArgs(Formula formula, ObvaRix.Mars.Engine.Models.World.Actor actor) {
                Formula = formula;
                Actor = actor;
            }

            public Formula Formula { get; private set; }
            public ObvaRix.Mars.Engine.Models.World.Actor Actor { get; private set; }
        }
    }
}
