/*
 * Scrolls a horizontally laid-out shop panel so the section holding a requested product type
 * slides into the viewport, and highlights the button of whichever section is most visible. Button
 * clicks and outside calls to SetAnchor only record a target in nextType. Each frame, Update
 * reselects a button through ChangeAnchor. Unless the primary mouse button is held, it then eases
 * the panel toward the target in UpdatedScroling. The i-th active section child is matched with
 * the i-th active button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class SetAnchorInShopLayout : MonoBehaviour
    {
        /// <summary>
        /// Lerp rate per second: each frame covers Time.deltaTime times this of the remaining
        /// distance, about 0.083 at 60 frames per second.
        /// </summary>
        private const float Speed = 5f;

        [SerializeField]
        private ShopRadioButtonBehaviour[] supShopButtons;

        [SerializeField]
        private RectTransform viewPort;

        private RectTransform rectTransform;
        private HorizontalLayoutGroup horizontalLayoutGroup;
        /// <summary>
        /// Pending scroll target; None means idle. It is reset to None on arrival, while the mouse
        /// is pressed, or when no section holds it.
        /// </summary>
        private ProductType nextType;

        /// <summary>
        /// Skips null entries and buttons whose own GameObject is inactive, so the indices can be
        /// matched against ChildList.
        /// </summary>
        private ShopRadioButtonBehaviour[] ActiveSupShopButtons
        {
            get
            {
                return supShopButtons
                    .Where(x => null != x && x.gameObject.activeSelf)
                    .ToArray();
            }
        }

        /// <summary>
        /// Builds one entry per active direct child, in hierarchy order. A child with a
        /// SubShopBehaviour contributes its Types. Otherwise a child with a ShopOffersBehaviour
        /// contributes only Actions. A child with neither is left out.
        /// </summary>
        private List<Tuple<ProductType[], RectTransform>> ChildList
        {
            get
            {
                horizontalLayoutGroup.enabled = false;

                var result = new List<Tuple<ProductType[], RectTransform>>();
                foreach (Transform x in transform)
                {
                    if (!x.gameObject.activeSelf)
                        continue;

                    var subShopBehaviour = x.GetComponentInChildren<SubShopBehaviour>();
                    var rtx = x.GetComponent<RectTransform>();
                    if (null != subShopBehaviour)
                    {
                        result.Add(new Tuple<ProductType[], RectTransform>(subShopBehaviour.Types, rtx));
                    }
                    else
                    {
                        var offersBehaviour = x.GetComponentInChildren<ShopOffersBehaviour>();
                        if (offersBehaviour != null)
                        {
                            result.Add(new Tuple<ProductType[], RectTransform>(new[] { ProductType.Actions }, rtx));
                        }
                    }
                }

                horizontalLayoutGroup.enabled = true;
                return result;
            }
        }

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();
            foreach (var product in supShopButtons)
            {
                var filterType = product.ProductType;
                var button = product.gameObject.GetComponent<Button>();
                // filterType is read once here, so the type each button scrolls to is fixed at
                // Awake.
                button.onClick.AsObservable().Subscribe(_ =>
                {
                    SetAnchor(filterType);
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(ObvaRix.Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
                }).AddTo(this);
            }
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            // Runs before the press check, so the highlight keeps following the content while the
            // user drags it.
            ChangeAnchor();

            // Holding the primary button cancels the pending scroll, so the automatic scroll does
            // not fight a manual drag.
            if (Input.GetMouseButton(0))
            {
                nextType = ProductType.None;
                return;
            }

            UpdatedScroling();
        }

        private void UpdatedScroling()
        {
            if (nextType != ProductType.None)
            {
                // If no section holds nextType, the pending scroll is dropped.
                var childList = ChildList;
                var nextIndex = childList.FindIndex(x => x.Item1.Contains(nextType));
                if (nextIndex < 0)
                {
                    nextType = ProductType.None;
                    return;
                }
                var nextTypeActTransform = childList[nextIndex];
                // Furthest left the panel may move. For example, content 2000 wide, a viewport of
                // 800 and spacing of 20 give 2000 - 800 - 10 = 1190.
                var maxWidth = rectTransform.rect.width - viewPort.rect.width - horizontalLayoutGroup.spacing / 2;
                var toPosition = -nextTypeActTransform.Item2.anchoredPosition.x + horizontalLayoutGroup.spacing;

                // Clamps into [-maxWidth, 0]. With the numbers above, a section at x = 1500 gives
                // -1480, clamped to -1190. A section at x = 0 gives 20, clamped to 0.
                toPosition = System.Math.Min(System.Math.Max(-maxWidth, toPosition), 0);

                var currentPosition = rectTransform.anchoredPosition;
                var nextPosition = Vector2.Lerp(currentPosition, new Vector2(toPosition, 0), Time.deltaTime * Speed);
                // Once a step stays within the 0.05 tolerance, the panel snaps to the exact target
                // and the pending type is cleared.
                if (!nextPosition.IsEqual(currentPosition, 0.05f))
                {
                    rectTransform.anchoredPosition = nextPosition;
                    return;
                }else
                {
                    rectTransform.anchoredPosition = new Vector2(toPosition, 0);
                    nextType = ProductType.None;
                }
            }
        }

        private void ChangeAnchor()
        {
            var childList = ChildList;
            // OrderByDescending is stable, so the earliest section wins a tie in visibility.
            var maxPercentVisibleElement = childList.OrderByDescending(x => GetPercentVisible(x.Item2.anchoredPosition.x, x.Item2.rect.width)).FirstOrDefault();
            var index = childList.IndexOf(maxPercentVisibleElement);
            // Index is -1 when there are no active sections, and an extra section without a
            // matching active button has no button; nothing is selected then.
            var activeButtons = ActiveSupShopButtons;
            if (index < 0 || index >= activeButtons.Length)
                return;
            activeButtons[index].Selected();
        }

        public void SetAnchor(ProductType type)
        {
            nextType = type;
        }

        private float GetPercentVisible(float leftX, float width)
        {
            // Left edge of the viewport in content coordinates; a panel offset of -300 gives 300.
            var rectLeft = -rectTransform.anchoredPosition.x;
            var rectWidth = viewPort.rect.width;
            var rectRight = rectLeft + rectWidth;
            var rightX = leftX + width;
            // notVisible actually holds the visible width: the child's width minus the parts cut
            // off on each side, floored at 0. For example, a viewport spanning 100 to 900 and a
            // child at 50 with width 200 give 200 - 50 - 0 = 150, which is 0.75.
            var notVisible = Mathf.Max(0, width - Mathf.Max(0, rectLeft - leftX) -
                                       Mathf.Max(0, rightX - rectRight));

            var percent = notVisible / width;
            return percent;
        }
    }
}
