/*
 * Shows a long vertical list by creating views only for rows in the visible range and reusing them
 * from a pool. Setting Items resets the pool and resizes the content. Each scroll event recomputes
 * the visible index range and fills in views for newly visible rows. A pinned item gets copies in
 * topPin or bottomPin while its row is scrolled out above or below. ScrollToUpdate fires once each
 * time the list is pulled past its last page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Scroll
{
    /// <summary>
    /// TView supplies each row's RectTransform and UpdateValue, through which a row view receives
    /// its data.
    /// </summary>
    public class BaseScrollContentBehaviour<TData, TView> : MonoBehaviour where TView : MonoBehaviour, IScrollCell<TData>
    {
        [SerializeField] private GameObject itemPrefab;

        [SerializeField] private TView topPin;
        [SerializeField] private TView bottomPin;

        [SerializeField] private RectTransform content;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private float spacing;
        /// <summary>
        /// Measured once in Awake from the prefab. Every row is laid out with this same height.
        /// </summary>
        private float heightOfItem;
        private bool previusScrollToUpdate;
        /// <summary>
        /// A value of -1 forces the next RecyclingItemsViews call to rebuild the rows even if the
        /// range is unchanged.
        /// </summary>
        private int previusFirstIndex = -1;
        private int previusLastIndex = -1;

        private uint countItems;
        private TData[] items;
        private TData pinnedItem;
        private readonly List<RecyclingView> recyclingViews = new List<RecyclingView>();
        private readonly Subject<Unit> scrollToUpdateSubject = new Subject<Unit>();

        private RectTransform ScrollRectTransform
        {
            get { return (RectTransform)scrollRect.transform; }
        }

        private float ViewPortHeight
        {
            // The smaller of the content height and the scroll rect height. For example, 3 rows of
            // 100 with spacing 10 give 320, and in a 500-tall rect this returns 320.
            get { return content.sizeDelta.y < ScrollRectTransform.rect.height ? content.sizeDelta.y : ScrollRectTransform.rect.height; }
        }


        public TData[] Items
        {
            get { return items; }
            set
            {
                items = value;
                HideAllPinned();
                // Null items count as an empty list. Changing the count triggers the full rebuild
                // in UpdatedCollection.
                CountItems = (uint)(null == items ? 0 : items.Length);
            }
        }

        public IObservable<Unit> ScrollToUpdate
        {
            get { return scrollToUpdateSubject; }
        }

        public TData PinnedItem
        {
            get { return pinnedItem; }
            set
            {
                pinnedItem = value;
                UpdatedPinedItem(pinnedItem);
            }
        }


        private uint CountItems
        {
            get { return countItems; }
            set
            {
                countItems = value;
                UpdatedCollection();
            }
        }
        

        /// <summary>
        /// Emits only on a false-to-true change, so staying past the bottom fires once until the
        /// list is scrolled back.
        /// </summary>
        private bool PreviusScrollToUpdate
        {
            get { return previusScrollToUpdate; }
            set
            {
                if(!previusScrollToUpdate && value)
                {
                    WxLogger.Info("scroll to update");
                    scrollToUpdateSubject.OnNext(Unit.Default);
                }
                previusScrollToUpdate = value;
            }
        }
        

        #region Unity events

        private void Awake()
        {
            // The first pooled view is created only to measure row height. It stays hidden with
            // index -1, so it is free for reuse.
            var item = CreateRecyclingView();
            item.View.gameObject.SetActive(false);
            heightOfItem = item.View.RectTransform.sizeDelta.y;

            scrollRect.OnValueChangedAsObservable().Subscribe(x => UpdatedScroll()).AddTo(this);
            HideAllPinned();
        }

        #endregion

        public void ScrollToPinnedItem()
        {
            // n rows plus n-1 gaps. For example, 5 rows of 100 with spacing 10 give 540.
            var maxContentHeight = CountItems * heightOfItem + (CountItems > 0 ? CountItems - 1 : 0) * spacing;
            if (content.sizeDelta.y > ViewPortHeight)
            {
                var pinIndex = Array.IndexOf(Items, PinnedItem);
                // Bottom edge of the pinned row. For index 3 it is 4*100+3*10=430. With a 200
                // viewport, 430-100=330 is clamped to [0, 540-200=340], so the row is centred. An
                // item that is not found gives index -1, which clamps to the top.
                var pinOrd = (pinIndex + 1) * heightOfItem + (pinIndex * spacing); 
                var newPos = Mathf.Min(Mathf.Max(0, pinOrd - (ViewPortHeight / 2)), maxContentHeight - ViewPortHeight);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, newPos);
            }
        }

        private void UpdatedCollection()
        {
            previusFirstIndex = -1;
            previusLastIndex = -1;
            InvalidateAllRecyclingViews(recyclingViews);

            var maxContentHeight = CountItems * heightOfItem + (CountItems > 0 ? CountItems - 1 : 0) * spacing;
            // If the list shrank so far that the offset minus a viewport exceeds the new height,
            // the offset is pulled back to the last full page.
            if (maxContentHeight < content.anchoredPosition.y - ViewPortHeight)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, maxContentHeight - ViewPortHeight);
            }

            content.sizeDelta = new Vector2(content.sizeDelta.x, maxContentHeight);

            RecyclingItemsViews();
        }

        private void UpdatedScroll()
        {
            // anchoredPosition.y grows as the list scrolls down. The flag is true only when the
            // list is dragged beyond the last page.
            PreviusScrollToUpdate = content.anchoredPosition.y > content.sizeDelta.y - ViewPortHeight;

            RecyclingItemsViews();
        }


        /// <summary>
        /// Pairs a pooled view with the row it shows. Index -1 marks the view as free.
        /// </summary>
        private class RecyclingView
        {
            public readonly TView View;
            public RecyclingView(TView view)
            {
                View = view;
                Index = -1;
            }
            public int Index { get; set; }
        }

        private void RecyclingItemsViews()
        {
            // With stride 110, offset 250 and viewport 200 on a long list, first is
            // floor(250/110)=2 and last is ceil(450/110)=5. The row loop also stops at
            // Items.Length.
            var firstVisibleIndex = Mathf.FloorToInt(Mathf.Max(0, (content.anchoredPosition.y) / (heightOfItem + spacing)));
            var lastVisibleIndex = Mathf.CeilToInt(Mathf.Min(countItems - 1, ((Mathf.Max(0, content.anchoredPosition.y)) + ViewPortHeight) / (heightOfItem + spacing)));


            UpdatedVisiblePinnedItems(firstVisibleIndex, lastVisibleIndex);

            // Pin visibility above is refreshed on every call, but rows are rebuilt only when the
            // range moves.
            if (firstVisibleIndex != previusFirstIndex || lastVisibleIndex != previusLastIndex)
            {
                previusFirstIndex = firstVisibleIndex;
                previusLastIndex = lastVisibleIndex;

                // Views whose rows left the range are returned to the pool before new rows take
                // views.
                var invalidViews = recyclingViews.Where(x => x.Index != -1 && (x.Index < firstVisibleIndex || x.Index > lastVisibleIndex));
                InvalidateAllRecyclingViews(invalidViews);

                var validViews = recyclingViews.Where(x => x.Index != -1 && x.Index >= firstVisibleIndex && !(x.Index > lastVisibleIndex)).ToArray();

                for (var index = firstVisibleIndex; index <= lastVisibleIndex; index++)
                {
                    if (Items == null || index >= Items.Length) break;

                    // Rows that already have a view keep it. Only rows without one get a pooled
                    // view.
                    if (!validViews.All(x => x.Index != index))
                    {
                        continue;
                    }

                    var itemView = GetRecyclingView();
                    itemView.Index = index;
                    // Rows run downward from the top anchor, so y is negative. Index 2 with stride
                    // 110 sits at -220.
                    itemView.View.RectTransform.anchoredPosition = new Vector2(itemView.View.RectTransform.anchoredPosition.x, GetPosition(index));
                    itemView.View.gameObject.SetActive(true);
                    itemView.View.UpdateValue(Items[index]);

                }
            }
        }

        private float GetPosition(int index)
        {
            return -(index * (heightOfItem + spacing));
        }

        private void InvalidateAllRecyclingViews(IEnumerable<RecyclingView> views)
        {
            foreach (var view in views)
            {
                view.Index = -1;
                view.View.gameObject.SetActive(false);
            }
        }

        private RecyclingView GetRecyclingView()
        {
            // Reuses a free view, or else instantiates a new one. The pool only grows and never
            // destroys views.
            return recyclingViews.FirstOrDefault(x => x.Index == -1) ?? CreateRecyclingView();
        }

        private RecyclingView CreateRecyclingView()
        {
            var item = Instantiate(itemPrefab, content, false);
            var itemView = new RecyclingView(item.GetComponent<TView>());
            recyclingViews.Add(itemView);
            return itemView;
        }

        private void UpdatedVisiblePinnedItems(int firstVisibleIndex, int lastVisibleIndex)
        {
            // Pins are hidden if nothing is pinned, there are no items, or either pin is
            // unassigned.
            if (null == PinnedItem || null == Items || topPin == null || bottomPin == null)
            {
                HideAllPinned();
            }
            else
            {
                var pinIndex = Array.IndexOf(Items, PinnedItem);

                if (pinIndex == -1)
                {
                    HideAllPinned();
                }
                else if (firstVisibleIndex >= pinIndex)
                {
                    // The pinned row is at or above the first visible row. The top copy is shown
                    // unless the list is overscrolled past the top.
                    topPin.gameObject.SetActive(content.anchoredPosition.y >= 0);
                    bottomPin.gameObject.SetActive(false);
                }
                else if (lastVisibleIndex - 1 <= pinIndex)
                {
                    topPin.gameObject.SetActive(false);
                    // The pinned row is near or below the last visible row. The bottom copy is
                    // hidden while the list is overscrolled past the bottom.
                    bottomPin.gameObject.SetActive(content.anchoredPosition.y <= content.sizeDelta.y - ViewPortHeight);
                }
                else
                {
                    // The pinned row lies inside the visible range, so no copy is needed.
                    HideAllPinned();
                }
            }
        }

        private void HideAllPinned()
        {
            if (topPin != null && bottomPin != null)
            {
                topPin.gameObject.SetActive(false);
                bottomPin.gameObject.SetActive(false);
            }
        }

        private void UpdatedPinedItem(TData localItem)
        {
            // A null item leaves the pins showing their previous value.
            if (null != localItem && topPin != null && bottomPin != null)
            {
                topPin.UpdateValue(localItem);
                bottomPin.UpdateValue(localItem);
            }
        }
    }
}
