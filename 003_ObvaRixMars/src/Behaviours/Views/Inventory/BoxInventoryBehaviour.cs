/*
 * Lists items lying nearby or in a box and relays the player's choice. Render clears the list,
 * creates one cell per overlap item, forwards each cell's action to ActionListener, and sets the
 * panel height by item count. Open places the panel at the chest or default position and shows it.
 * Close hides it and notifies CloseListener; the close button also plays a click sound.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Util;
using _ = ObvaRix.Mars.Util._;

namespace ObvaRix.Mars.Behaviours.Views.Inventory {
    public class BoxInventoryBehaviour : MonoBehaviour {
        private const int LayoutHeightMax = 520;
        private const int LayoutHeightTwo = 440;
        private const int LayoutHeightOne = 280;

        [SerializeField]
        private GameObject layout;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Transform listLayout;

        [SerializeField]
        private GameObject cellPrefab;

        [SerializeField]
        private Vector2 defaultPoisition;

        [SerializeField]
        private Vector2 openChestPosition;
        
        [SerializeField]
        private Text nearbyText;

        private readonly ISubject<Unit> closeSubject = new Subject<Unit>();

        private readonly ISubject<BoxInventoryListItemBehaviour.BoxInventoryListArgs>
            actionSubject =
                new Subject<BoxInventoryListItemBehaviour.BoxInventoryListArgs>();

        public IObservable<Unit> CloseListener => closeSubject;

        public IObservable<BoxInventoryListItemBehaviour.BoxInventoryListArgs> ActionListener
            => actionSubject;

        [UsedImplicitly]
        private void Awake() {
            closeButton.onClick.AsObservable()
                .Subscribe(_ => {
                    Close();
                    Scenes.SharedElements.Sounds.SoundsManagerBehaviour.PlaySound(Navigation.WxScene.Hive,
                        Scenes.SharedElements.Sounds.Sound.ButtonClick);
                });

            nearbyText.text = _.GetString("Nearby").ToUpper();
        }

        public void Render(List<ActorInventoryBehaviour.OverlapItem> overlapItems) {
            listLayout.ClearUnsafe(false);

            var itemCount = 0;

            overlapItems.ForEach(overlapItem => {
                var behaviour = cellPrefab
                    .CreateObject(listLayout)
                    .GetComponent<BoxInventoryListItemBehaviour>();

                // Loose world items go with the unboxed id; a cell's click is handed on as this
                // panel's action.
                behaviour.Render(overlapItem.DropBox?.Id ?? BoxInventoryListItemBehaviour.BoxInventoryListArgs.UnboxedId, overlapItem.Item);
                behaviour.ActionListener.Subscribe(actionSubject.OnNext);

                ++itemCount;
            });
            
            // Only the width is carried over; the height is replaced below.
            var oldSize = layout.GetComponent<RectTransform>().sizeDelta.x;
            // One item gives 280, two give 440, and three or more give 520. An empty list also
            // falls through to 440.
            var newSize = itemCount > 2 ? LayoutHeightMax : itemCount == 1 ? LayoutHeightOne : LayoutHeightTwo;
            
            layout.GetComponent<RectTransform>().sizeDelta = new Vector2(oldSize, newSize);
        }

        public void Open(bool isBox = false) {
            // The position is reapplied on every Open, even if the panel is already visible.
            layout.GetComponent<RectTransform>().localPosition = isBox ? openChestPosition : defaultPoisition;
            GameObjects.Active(layout);
        }

        public void Close() {
            GameObjects.NotActive(layout);
            // Notifies on every call, including when the panel is already hidden.
            closeSubject.OnNext(Unit.Default);
        }
    }
}
