/*
 * Drives the inventory screen: resource counters, equipped slots, the item list padded with empty
 * cells, crafting formulas, a crafting-available indicator and a timed notification banner. Awake
 * forwards events from the doll behaviour and the overlay slot items into subjects exposed as
 * listeners. Cells created while rendering are wired into the item, drop and assemble subjects.
 * Open sets Opened and renders the actor before showing the layout, while Close hides it and
 * brings back the doll overlay. All definitions, sizes and formulas come from the SimpleStorage
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    using Actor = ObvaRix.Mars.Engine.Models.World.Actor;
    public class InventoryBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject inventoryLayout;
        [SerializeField] private GameObject assemblePanel;
        [SerializeField] private GameObject dollPanel;
        [SerializeField] private GameObject inventoryPanel;
        [SerializeField] private GameObject dollOverlayLayout;
        [SerializeField] private Button closeButton;
        [SerializeField] private Text resource1Text;
        [SerializeField] private Text resource2Text;
        [SerializeField] private Text resource1UiPanelText;
        [SerializeField] private Text resource2UiPanelText;
        [SerializeField] private GameObject rootAssembleListLayout;
        [SerializeField] private List<Text> inventorySizeText;
        [SerializeField] private Image inventoryFullnessImage;
        [SerializeField] private GameObject assembleCellPrefab;
        [SerializeField] private GameObject rootInventoryListLayout;
        [SerializeField] private GameObject inventoryCellPrefab;

        [SerializeField] private InventoryDollBehaviour dollBehaviour;
        [SerializeField] private GameObject assamblingEnabledIndicator;
        [SerializeField] private GameObject assamblingAnimationIndicator;
        [SerializeField] private Text assamblingElementsCountText;

        [Header("Notification")]
        [SerializeField] private GameObject inventoryNotificationObject;
        [SerializeField] private Text inventoryNotificationText;

        [Header("Localization")]
        [SerializeField] private Text craftingTitleText;
        [SerializeField] private Text equippedTitleText;
        [SerializeField] private Text inventoryTittleText;
        [SerializeField] private Text closeButtonText;

        /// <summary>
        /// Recomputed on every access with a new list. By Unity's default, only components on
        /// active children are returned.
        /// </summary>
        public List<OverlayDollListItemBehaviour> DollItems => dollOverlayLayout.GetComponentsInChildren<OverlayDollListItemBehaviour>().ToList();
        public IObservable<int> OverlayDollListener => overlayDollSubject;
        public IObservable<string> InventoryActionListener => inventoryActionSubject;
        public IObservable<string> InventoryDropListener => inventoryDropSubject;
        public IObservable<RootFormula> AssembleListener => assembleSubject;
        public IObservable<InventoryDollBehaviour.InventoryDollEvent> DollActionListener => dollActionSubject;
        /// <summary>
        /// Exposed as a full subject rather than an observable, so outside code can also push
        /// values into it.
        /// </summary>
        public ISubject<string> DollUnequipListener { get { return dollUnequipSubject; } }
        public ISubject<string> DollDropListener { get { return dollDropSubject; } }
        
        public GameObject InventoryLayout { get { return inventoryLayout; } }
        public GameObject InventoryNotificationObject { get { return inventoryNotificationObject; } }

        public bool Opened { get; private set; }

        private readonly ISubject<int> overlayDollSubject = new Subject<int>();
        private readonly ISubject<RootFormula> assembleSubject = new Subject<RootFormula>();
        private readonly ISubject<string> inventoryActionSubject = new Subject<string>();
        private readonly ISubject<string> inventoryDropSubject = new Subject<string>();
        private readonly ISubject<InventoryDollBehaviour.InventoryDollEvent> dollActionSubject = new Subject<InventoryDollBehaviour.InventoryDollEvent>();
        private readonly ISubject<string> dollUnequipSubject = new Subject<string>();
        private readonly ISubject<string> dollDropSubject = new Subject<string>();
        /// <summary>
        /// Milliseconds, so notification banners stay up for 5 seconds.
        /// </summary>
        private const int InventoryNortificationDelay = 5000;

        /// <summary>
        /// Number of craftable formulas found by the previous RenderAssmbleIndicator call, used to
        /// detect when that number grows.
        /// </summary>
        private int currentAssamblingItemsCount = 0;

        /// <summary>
        /// Handle to the pending hide timer started by Notify, kept so a newer message can cancel
        /// it.
        /// </summary>
        private System.IDisposable notifyDisposable;

        [UsedImplicitly]
        private void Awake()
        {
            closeButton.onClick.AsObservable()
                .Subscribe(_ =>
                {
                    Close();
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });

            // Re-publishes the doll behaviour's events so subscribers only need this component.
            dollBehaviour.ActionListener.Subscribe(dollActionSubject.OnNext);
            dollBehaviour.UnequipListener.Subscribe(dollUnequipSubject.OnNext);
            dollBehaviour.DropListener.Subscribe(dollDropSubject.OnNext);
            // Only the slot items found at Awake are wired, so slots added to the overlay later do
            // not report clicks.
            DollItems.ForEach(item => item.ClickListener.Subscribe(overlayDollSubject.OnNext));

            DoLocalize();
        }

        private void DoLocalize()
        {
            craftingTitleText.text = @_.GetString("Crafting").ToUpper();
            equippedTitleText.text = @_.GetString("Equipped").ToUpper();
            inventoryTittleText.text = @_.GetString("Inventory").ToUpper();
            closeButtonText.text = @_.GetString("Close").ToUpper();
        }

        public void Render(Actor actor, bool dollOnly = false)
        {
            resource1Text.text = actor.Resource1.ToString();
            resource2Text.text = actor.Resource2.ToString();
            resource1UiPanelText.text = actor.Resource1.ToString();
            resource2UiPanelText.text = actor.Resource2.ToString();

            // Each slot takes the first doll entry of its own type. The slot is highlighted when
            // that entry's item has the same id as the actor's active weapon.
            DollItems.ForEach(item =>
            {                
                var doll = actor.Doll?.FirstOrDefault(i => i.DollType == item.EngineDollType);
                if (doll != null)
                {
                    item.Render(actor, doll.Item);
                    item.SetSelected(actor.ActiveWeapon != null && actor.ActiveWeapon.Id == doll.Item.Id);
                }
                else
                {
                    item.Empty();
                    item.SetSelected(false);
                }
            });

            // With dollOnly the list cells are not rebuilt, but the count, crafting indicator and
            // doll below are always refreshed.
            if (!dollOnly)
            {
                RenderInventory(actor);
                RenderAssemble(actor);
            }

            RenderInventoryCount(actor);
            RenderAssmbleIndicator(actor);
            dollBehaviour.Render(actor);
        }

        public void UpdateResources(Actor actor)
        {
            resource1Text.text = actor.Resource1.ToString();
            resource2Text.text = actor.Resource2.ToString();
            resource1UiPanelText.text = actor.Resource1.ToString();
            resource2UiPanelText.text = actor.Resource2.ToString();
        }

        public void UpdateText(Actor actor)
        {
            DollItems.ForEach(item =>
            {
                var doll = actor.Doll?.FirstOrDefault(i => i.DollType == item.EngineDollType);
                if (doll != null)
                {
                    item.UpdateText(actor, doll.Item);
                }
            });
        }

        /// <summary>
        /// Destroys the cells of both lists and clears the doll and every overlay slot.
        /// </summary>
        public void Empty()
        {
            rootAssembleListLayout.transform.ClearUnsafe();
            rootInventoryListLayout.transform.ClearUnsafe();
            dollBehaviour.Empty();
            DollItems.ForEach(item => item.Empty());
        }

        public void Open(Actor actor, bool isOverlay = false)
        {
            Opened = true;
            // The actor is rendered before the layout becomes visible. The overlay mode then shows
            // only the item list panel, without the crafting and doll panels.
            Render(actor);
            GameObjects.Active(inventoryLayout);
            GameObjects.NotActive(dollOverlayLayout);

            if (isOverlay)
            {
                GameObjects.NotActive(assemblePanel, dollPanel);
                GameObjects.Active(inventoryPanel);
            }
            else
            {
                GameObjects.Active(assemblePanel, dollPanel, inventoryPanel);
            }
        }

        public void Close()
        {
            Opened = false;
            GameObjects.NotActive(inventoryLayout);
            GameObjects.Active(dollOverlayLayout);
            // Closing also clears any doll slot selection.
            SelectDollLayout(false);
        }

        public void Notify(string message)
        {
            // The earlier timer is cancelled so it cannot hide this new message before its own 5
            // seconds are up.
            if (notifyDisposable != null)
            {
                notifyDisposable.Dispose();
                notifyDisposable = null;
            }

            inventoryNotificationObject.SetActive(true);
            inventoryNotificationText.text = message;

            var delay = System.TimeSpan.FromMilliseconds(InventoryNortificationDelay);

            // ObserveOnMainThread makes the hide run on Unity's main thread, where GameObject
            // calls must be made.
            notifyDisposable = Observable.Timer(delay)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    inventoryNotificationObject.SetActive(false);
                });            
        }

        public void SelectDollLayout(bool isSelected, int dollLayout = 0)
        {
            dollBehaviour.Select(isSelected, dollLayout);
        }

        private void RenderInventory(Actor actor)
        {
            rootInventoryListLayout.transform.ClearUnsafe();

            var db = SimpleStorage.Instance.Db;
            // The used size can exceed the maximum, and Math.Max then clamps the padding to zero.
            // For example, a maximum of 20 with 14 used gives 6 empty cells, and 22 used gives 0.
            var inventorySize = actor.CalculateInventorySize(db);
            var maxInventorySize = db.FindActorDef(actor.Identity).InventorySize;

            var distinct = actor.InventoryDistinct(db);
            var emptySlots = System.Math.Max(maxInventorySize - inventorySize, 0);

            // One cell is created per entry returned by InventoryDistinct, so the number of cells
            // can differ from the used size.
            distinct.ForEach((item) =>
            {
                var cell = Object.Instantiate(inventoryCellPrefab);
                // The parent is set with world position kept, then scale is forced to one and
                // local z to zero, so the cell sits flat in the layout whatever the parent's
                // transform is.
                cell.transform.SetParent(rootInventoryListLayout.transform, true);
                cell.transform.localScale = Vector3.one;

                var lpX = cell.transform.localPosition.x;
                var lpY = cell.transform.localPosition.y;
                cell.transform.localPosition = new Vector3(lpX, lpY, 0f);

                var listItemBehaviour = cell.GetComponent<InventoryListItemBehaviour>();
                listItemBehaviour.Render(actor, item);
                listItemBehaviour.ActionListener.Subscribe(inventoryActionSubject.OnNext);
                listItemBehaviour.DropListener.Subscribe(inventoryDropSubject.OnNext);
            });

            // Padding cells are cleared and get no subscriptions, so they never raise item or drop
            // events.
            for (int i = 0; i < emptySlots; i++)
            {
                var cell = Object.Instantiate(inventoryCellPrefab);
                cell.transform.SetParent(rootInventoryListLayout.transform, true);
                cell.transform.localScale = Vector3.one;

                var lpX = cell.transform.localPosition.x;
                var lpY = cell.transform.localPosition.y;
                cell.transform.localPosition = new Vector3(lpX, lpY, 0f);

                var listItemBehaviour = cell.GetComponent<InventoryListItemBehaviour>();
                listItemBehaviour.Empty();
            }
        }

        private void RenderInventoryCount(Actor actor)
        {
            var db = SimpleStorage.Instance.Db;
            var inventoryMaxSize = db.FindActorDef(actor.Identity).InventorySize;
            // The count is clamped to the maximum. With a maximum of 20 and 25 used, the text
            // reads "20/20" and the fill is 1.
            var currentInventorySize = System.Math.Min(inventoryMaxSize, actor.CalculateInventorySize(db));

            // Every text in the list shows the same "used/max" string.
            inventorySizeText.ForEach(a => a.text = currentInventorySize + "/" + inventoryMaxSize);
            inventoryFullnessImage.fillAmount = (float)currentInventorySize / inventoryMaxSize;
        }

        private void RenderAssemble(Actor actor)
        {
            rootAssembleListLayout.transform.ClearUnsafe();

            var storage = SimpleStorage.Instance;
            var db = storage.Db;          
            var formulas = db.FetchActorFormulas(actor.Identity);
            formulas.ForEach(formula =>
            {
                var cell = Object.Instantiate(assembleCellPrefab);
                cell.transform.SetParent(rootAssembleListLayout.transform, true);

                cell.transform.localScale = Vector3.one;

                var lpX = cell.transform.localPosition.x;
                var lpY = cell.transform.localPosition.y;
                cell.transform.localPosition = new Vector3(lpX, lpY, 0f);

                // Formulas for real weapons get an interactive cell whose clicks go to
                // AssembleListener. The empty-weapon formula gets a separate cell type with no
                // listener.
                if (formula.RootItemDefId != Engine.Models.Settings.ItemDef.EmptyWeapon)
                {
                    var itemDef = db.FindItemDef(formula.RootItemDefId);
                    var projectileDef = db.FindProjectileDef(itemDef?.ProjectileDefId);
                    var listItemBehaviour = cell.GetComponent<AssembleListItemBehaviour>();
                    listItemBehaviour.Render(new AssembleListItemBehaviour.AssembleListItemArgs(formula, actor));
                    listItemBehaviour.ActionListener.Subscribe(assembleSubject.OnNext);
                }
                else
                {
                    var listItemBehaviour = cell.GetComponent<AssembleEmptyListItemBehaviour>();
                    listItemBehaviour.Render(formula, actor);
                }
            });
        }

        private void RenderAssmbleIndicator(Actor actor)
        {
            // Counts the formulas the actor could craft right now. A formula counts when its frame
            // item is among the equipped or carried items, both resource balances cover its costs,
            // and its root item id is not "2000".
            var assemblingCount = 0;
            var db = SimpleStorage.Instance.Db;

            var formulas = db.FetchActorFormulas(actor.Identity);
            formulas.ForEach(formula =>
            {
                var args = new AssembleListItemBehaviour.AssembleListItemArgs(formula, actor);

                // A null doll or inventory is treated as empty, so an actor with neither never has
                // a frame.
                var dollItems = actor.Doll ?? new List<DollItem>();
                var actorInventoryItems = actor.Inventory ?? new List<Item>();
                var allItems = new List<Item>();
                allItems.AddRange(dollItems.Select(i => i.Item));
                allItems.AddRange(actorInventoryItems);

                var frameExists = allItems.Any(item =>
                {
                    var frameDef = db.FindItemDef(item);
                    // An item without a definition cannot serve as the frame.
                    return frameDef != null && frameDef.Id == formula.FrameDefId;
                });

                var enoughResource1Balance = actor.Resource1 >= formula.Resource1;
                var enoughResource2Balance = actor.Resource2 >= formula.Resource2;

                var disable = args.Formula.RootItemDefId == "2000";

                if (frameExists && enoughResource1Balance && enoughResource2Balance && !disable)
                {
                    assemblingCount += 1;
                }
            });

            // The banner appears only when the count grows compared with the last call. The stored
            // count starts at 0, so any craftable formula on the first render shows it. This timer
            // is not kept in notifyDisposable, so Notify does not cancel it.
            if (currentAssamblingItemsCount < assemblingCount)
            {
                inventoryNotificationObject.SetActive(true);
                inventoryNotificationText.text = @_.GetString("You can craft new weapon!");

                var delay = System.TimeSpan.FromMilliseconds(InventoryNortificationDelay);

                Observable.Timer(delay)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    inventoryNotificationObject.SetActive(false);
                });
            }

            // Stored after the comparison so the next call compares against this render.
            currentAssamblingItemsCount = assemblingCount;

            // Both indicators appear only while at least one formula is craftable, and the text
            // shows how many.
            assamblingEnabledIndicator.SetActive(assemblingCount > 0);
            assamblingAnimationIndicator.SetActive(assemblingCount > 0);
            assamblingElementsCountText.text = assemblingCount.ToString();
        }
    }
}
