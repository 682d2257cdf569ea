/*
 * Displays a leaderboard as a recycled list: only rows whose indices fall inside the visible
 * window of a ScrollRect get an active PlayerItemBehaviour, and rows that leave that window are
 * deactivated and reused for other indices. Setting Items resizes the content through CountItems
 * and UpdatedCollection. Every scroll change runs UpdatedScroll, which recomputes the visible
 * index range in RecyclingItemsViews. A pinned player is shown in a top or bottom pin overlay when
 * its row lies outside that range, and scrolling beyond the bottom raises ScrollToUpdate once per
 * crossing. Row height is measured in Awake, so layout computed before Awake uses a height of
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard.Scroll
{
    public class ScrollContentBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Pairs a pooled row view with the item index it currently shows; Index -1 marks the view
        /// as free for GetRecyclingView.
        /// </summary>
        private class RecyclingView
        {
            public int Index { get; set; }

            public readonly PlayerItemBehaviour View;

            public RecyclingView(PlayerItemBehaviour view)
            {
                View = view;
                Index = -1;
            }
        }

        [SerializeField] private GameObject itemPrefab;

        [SerializeField] private PlayerItemBehaviour topPin;

        [SerializeField] private PlayerItemBehaviour bottomPin;

        [SerializeField] private RectTransform content;

        [SerializeField] private ScrollRect scrollRect;

        [SerializeField] private float spacing;


        /// <summary>
        /// Row height read from the prefab in Awake; rows are laid out at a stride of heightOfItem
        /// + spacing.
        /// </summary>
        private float heightOfItem;

        /// <summary>
        /// Last result of the scrolled-beyond-bottom test, kept so ScrollToUpdate fires only on a
        /// false-to-true change.
        /// </summary>
        private bool previusScrollToUpdate;

        private readonly List<RecyclingView> recyclingViews = new List<RecyclingView>();

        private readonly Subject<Unit> scrollToUpdateSubject = new Subject<Unit>();

        private uint countItems;

        /// <summary>
        /// Visible index range from the last RecyclingItemsViews pass; -1 forces the next pass to
        /// rebind rows.
        /// </summary>
        private int previusFirstIndex = -1;
        private int previusLastIndex = -1;

        private LeaderboardPlayerDef[] items;
        private LeaderboardPlayerDef pinnedItem;

        /// <summary>
        /// Setting Items hides both pins, then assigning CountItems resizes the content and redraws
        /// the rows; null counts as zero items.
        /// </summary>
        public LeaderboardPlayerDef[] Items
        {
            get { return items; }
            set
            {
                items = value;
                HideAllPinned();
                CountItems = (uint) (items != null ? items.Length : 0);
            }
        }

        public IObservable<Unit> ScrollToUpdate
        {
            get { return scrollToUpdateSubject; }
        }

        /// <summary>
        /// Pushes the player data to both pins without changing their visibility, which is decided
        /// on the next RecyclingItemsViews pass.
        /// </summary>
        public LeaderboardPlayerDef PinnedItem
        {
            get { return pinnedItem; }
            set
            {
                pinnedItem = value;
                UpdatedPinedItem(pinnedItem);
            }
        }

        private RectTransform ScrollRectTransform
        {
            get { return (RectTransform) scrollRect.transform; }
        }

        /// <summary>
        /// The smaller of content height and scroll rect height, e.g. 300 of content in a 500
        /// viewport gives 300, so a short list never counts empty space as viewport.
        /// </summary>
        private float ViewPortHeight
        {
            get
            {
                return content.sizeDelta.y < ScrollRectTransform.rect.height ? content.sizeDelta.y : ScrollRectTransform.rect.height;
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
        /// Edge-triggered: the subject emits only when the value turns from false to true; staying
        /// true or turning false emits nothing.
        /// </summary>
        private bool PreviusScrollToUpdate
        {
            
            get { return previusScrollToUpdate; }
            set
            {
                if (!previusScrollToUpdate && value)
                {
                    
                    WxLogger.Info("scroll to update");
                    scrollToUpdateSubject.OnNext(Unit.Default);
                }
                previusScrollToUpdate = value;
            }
        }

        private void Awake()
        {
            // This view exists only to measure row height; it stays in the pool with Index -1, so
            // GetRecyclingView can reuse it later.
            var prefabInstance = CreateRecyclingView();
            prefabInstance.View.gameObject.SetActive(false);
            heightOfItem = prefabInstance.View.RectTransform.sizeDelta.y;
            // AddTo ties the subscription's lifetime to this component.
            scrollRect.OnValueChangedAsObservable().Subscribe(x => { UpdatedScroll(); }).AddTo(this);
            HideAllPinned();
        }

        public void ScrollToPinnedItem()
        {
            // Total height is n rows plus n-1 gaps, e.g. 10 rows of 100 with spacing 10 give 1090.
            var fullHeightContent = CountItems * heightOfItem + Mathf.Max(0, (int) CountItems - 1) * spacing;
            // ViewPortHeight is the smaller of the two heights, so this holds only when the
            // content is taller than the scroll rect.
            if (content.sizeDelta.y > ViewPortHeight)
            {
                var indexOf = Items.IndexOf(x => x != null && x.PlayerId.Equals(PinnedItem.PlayerId));
                // Bottom edge of the pinned row, e.g. index 4 with height 100 and spacing 10 gives
                // 500 + 40 = 540.
                var posOfWPIem = (indexOf + 1) * heightOfItem + indexOf * spacing;
                // Centers the row in the viewport, clamped between 0 and the maximum offset, e.g.
                // 540 - 250 = 290 in a 500 viewport, capped at 1090 - 500 = 590.
                var goodPos = Mathf.Min(
                    Mathf.Max(0, posOfWPIem - ViewPortHeight / 2),
                    fullHeightContent - ViewPortHeight);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, goodPos);
            }
        }

        private void UpdatedCollection()
        {
            // Clearing the stored range and freeing every view makes RecyclingItemsViews rebind
            // all visible rows to the new data, even when the range is unchanged.
            previusFirstIndex = -1;
            previusLastIndex = -1;
            InvalidateAllRecyclingViews(recyclingViews);
            var fullHeightContent = CountItems * heightOfItem + Mathf.Max(0, (int) CountItems - 1) * spacing;
            // Runs before sizeDelta is updated below, so ViewPortHeight here still reflects the
            // previous content height.
            if (fullHeightContent < content.anchoredPosition.y - ViewPortHeight)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x,
                    fullHeightContent - ViewPortHeight);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, fullHeightContent);
            RecyclingItemsViews();
        }

        private void UpdatedScroll()
        {

            // An offset beyond the maximum scroll position counts as scrolled past the bottom.
            PreviusScrollToUpdate = content.anchoredPosition.y > content.sizeDelta.y - ViewPortHeight;
            RecyclingItemsViews();
        }

        private void RecyclingItemsViews()
        {
            // Offset divided by the row stride, e.g. offset 250 with stride 110 gives floor(2.27)
            // = 2 as the first index, and (250 + 500) / 110 = 6.8 rounds up to 7 as the last.
            var firstVisibleIndex = Mathf.FloorToInt(Mathf.Max(0, content.anchoredPosition.y /
                                                                  (heightOfItem + spacing)));
            var lastVisibleIndex = Mathf.CeilToInt(Mathf.Min(countItems - 1,
                (content.anchoredPosition.y + ViewPortHeight) / (heightOfItem + spacing)));

            // Pins are updated on every pass, even when the range is unchanged, because their
            // visibility also depends on the exact offset.
            UpdatedVisiblePinnedItems(firstVisibleIndex, lastVisibleIndex);

            if (firstVisibleIndex != previusFirstIndex || lastVisibleIndex != previusLastIndex)
            {
                previusFirstIndex = firstVisibleIndex;
                previusLastIndex = lastVisibleIndex;
                

                // Views holding indices outside the new range are freed first, so the loop below
                // can reuse them through GetRecyclingView.
                var needInvalidateViews = recyclingViews.Where(x => x.Index != -1 &&
                                                                    (x.Index < firstVisibleIndex || x.Index > lastVisibleIndex));

                InvalidateAllRecyclingViews(needInvalidateViews);

                // ToArray fixes the set of views that already show an in-range row before the loop
                // binds new ones, so those rows are skipped rather than bound twice.
                var stayingViews = recyclingViews.Where(x => x.Index != -1
                                                             && x.Index >= firstVisibleIndex
                                                             && x.Index <= lastVisibleIndex).ToArray();

                for (var i = firstVisibleIndex; i <= lastVisibleIndex; i++)
                {
                    if (Items == null || i >= Items.Length || stayingViews.Any(x => x.Index == i)) continue;
                    var rv = GetRecyclingView();
                    rv.Index = i;
                    // Only y changes; GetPosition stacks rows downward from the top of the
                    // content.
                    rv.View.RectTransform.anchoredPosition = new Vector2(rv.View.RectTransform.anchoredPosition.x,
                        GetPosition(i));
                    rv.View.gameObject.SetActive(true);
                    rv.View.UpdateValue(Items[i]);
                }
            }
        }

        /// <summary>
        /// A negative offset from the content top, e.g. index 3 with height 100 and spacing 10
        /// gives -330.
        /// </summary>
        private float GetPosition(int index)
        {
            return -index * (heightOfItem + spacing);
        }

        private void InvalidateAllRecyclingViews(IEnumerable<RecyclingView> views)
        {
            foreach (var view in views)
            {
                view.Index = -1;
                view.View.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reuses the first free view and creates a new one only when all views are bound, so the
        /// pool grows but never shrinks.
        /// </summary>
        private RecyclingView GetRecyclingView()
        {
            var view = recyclingViews.FirstOrDefault(x => x.Index == -1) ??
                       CreateRecyclingView();
            return view;
        }

        private RecyclingView CreateRecyclingView()
        {

            // The view is parented to content, with worldPositionStays set to false.
            var gObj = Instantiate(itemPrefab, content, false);
            var rv = new RecyclingView(gObj.GetComponent<PlayerItemBehaviour>());
            recyclingViews.Add(rv);
            return rv;
        }


        /// <summary>
        /// The top pin covers a pinned row at or above the first visible index, shown only while
        /// the offset is not negative. The bottom pin covers a row at or beyond lastVisibleIndex -
        /// 1, shown only while the offset has not passed its maximum.
        /// </summary>
        private void UpdatedVisiblePinnedItems(int firstVisibleIndex, int lastVisibleIndex)
        {
            if (PinnedItem == null || Items == null)
            {
                HideAllPinned();
                return;
            }

            var indexOf = Items.IndexOf(x => (x != null && x.PlayerId.Equals(PinnedItem.PlayerId)));
            if (indexOf == -1)
            {
                HideAllPinned();
                return;
            }

            if (firstVisibleIndex >= indexOf)
            {
                topPin.gameObject.SetActive(content.anchoredPosition.y >= 0);
                bottomPin.gameObject.SetActive(false);
            }
            else if (lastVisibleIndex - 1 <= indexOf)
            {
                topPin.gameObject.SetActive(false);
                bottomPin.gameObject.SetActive(content.anchoredPosition.y <=
                                               content.sizeDelta.y - ViewPortHeight);
            }
            else
            {
                HideAllPinned();
            }
        }
        
        private void HideAllPinned()
        {
            topPin.gameObject.SetActive(false);
            bottomPin.gameObject.SetActive(false);
        }

        private void UpdatedPinedItem(LeaderboardPlayerDef localItem)
        {
            // Null leaves the pins showing their previous data.
            if (localItem != null)
            {
                topPin.UpdateValue(localItem);
                bottomPin.UpdateValue(localItem);
            }
        }
    }
}
