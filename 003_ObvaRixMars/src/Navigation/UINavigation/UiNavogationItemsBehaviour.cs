/*
 * Keeps a tree of navigation items in which each container holds a stack of its opened children,
 * and normally only the top of each stack is shown. Opening a child hides the previous top and
 * pushes the new one. Closing a child pops and closes everything above it, then shows whatever
 * remains on top. Popups never stay on the container that opened them: they are forwarded to the
 * tree's root and pushed on its stack. A popup already on the root's top is closed before anything
 * else opens. Pushes and pops raise one static event shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Navigation.UINavigation {
    public class UiNavogationItemsBehaviour : UiNavogationItemBehaviour {
        private readonly List<UiNavogationItemBehaviour> childs = new List<UiNavogationItemBehaviour>();
        private readonly Stack<UiNavogationItemBehaviour> navigateStack = new Stack<UiNavogationItemBehaviour>();
        protected static event Action UpdatedNavigationTree;

        /// <summary>
        /// Walks Parent links up to the container that has no parent. Popups and the tree log are
        /// routed to this container.
        /// </summary>
        public UiNavogationItemsBehaviour Root {
            get {
                UiNavogationItemsBehaviour root = this;
                while (root.Parent != null) {
                    root = root.Parent;
                }
                return root;
            }
        }

        /// <summary>
        /// Parent of the deepest open item. When this container's stack is empty, that is this
        /// container's own Parent.
        /// </summary>
        public UiNavogationItemsBehaviour DeepParent {
            get {
                UiNavogationItemBehaviour currentItem = DeepCurrentItem;
                return currentItem.Parent;
            }
        }

        /// <summary>
        /// Descends through stack tops: a top that is itself a container is asked for its own
        /// deepest item. An empty stack stops the descent at the container itself, so the result is
        /// never null.
        /// </summary>
        public UiNavogationItemBehaviour DeepCurrentItem {
            get {
                UiNavogationItemBehaviour deepCurrentItem = this;
                if (navigateStack.Count > 0) {
                    deepCurrentItem = navigateStack.Peek();
                    var itemsBehaviour = deepCurrentItem as UiNavogationItemsBehaviour;
                    if (itemsBehaviour != null) {
                        deepCurrentItem = itemsBehaviour.DeepCurrentItem;
                    }
                }
                return deepCurrentItem;
            }
        }

        /// <summary>
        /// Top of this container's own stack only, or null when the stack is empty. Unlike
        /// DeepCurrentItem, it does not descend into nested containers.
        /// </summary>
        public UiNavogationItemBehaviour CurrentItem {
            get {
                UiNavogationItemBehaviour result = null;
                if (navigateStack.Count > 0) {
                    result = navigateStack.Peek();
                }
                return result;
            }
        }

        public void AddedChild(UiNavogationItemBehaviour child) {
            childs.Add(child);
        }

        /// <summary>
        /// Back acts on the deepest open item in the tree, not on this container's own top.
        /// </summary>
        [UsedImplicitly]
        public virtual void NavigateBack() {
            DeepCurrentItem.Close();
        }

        /// <summary>
        /// Pops until the closed child itself comes off. Example: with stack A, B, C (C on top) and
        /// B closed, C is popped, hidden and closed, and B is briefly shown again. Then B is popped
        /// and hidden, and A is shown. A child that is not on the stack is ignored and raises no
        /// event.
        /// </summary>
        public void ChildClosed(UiNavogationItemBehaviour child) {
            if (navigateStack.Contains(child)) {
                bool breaked;
                do {
                    UiNavogationItemBehaviour popItem = navigateStack.Pop();
                    popItem.SetActive(false);
                    breaked = popItem == child;
                    if (!breaked) {
                        popItem.Close();
                    }
                    if (CurrentItem != null) {
                        CurrentItem.SetActive(true);
                    }
                } while (!breaked);
                UpdatedNavigationTreeInvoke();
            }
        }

        /// <summary>
        /// Any root popup is closed first. A popup goes to the root stack. A registered child that
        /// is not already on top hides the old top, then is pushed and shown. Children never passed
        /// to AddedChild are not pushed. In every case this container then opens itself if it is
        /// not open.
        /// </summary>
        public void ChildOpened(UiNavogationItemBehaviour child) {
            ClosePopupIfPosible();
            if (child.IsPopup) {
                OpenPopup(child);
            } else if (childs.Contains(child) && CurrentItem != child) {
                if (CurrentItem != null) {
                    CurrentItem.SetActive(false);
                }
                navigateStack.Push(child);
                child.SetActive(true);
                UpdatedNavigationTreeInvoke();
            }
            if (!IsOpen) {
                Open();
            }
        }

        public override void SetActive(bool isActive) {
            // Hides every item on the stack; when shown, only the top is shown again, plus the item
            // under a popup, since a popup opens over the item below it.
            bool show = isActive;
            foreach (UiNavogationItemBehaviour _ in navigateStack) {
                _.SetActive(show);
                show = show && _.IsPopup;
            }
            base.SetActive(isActive);
        }

        /// <summary>
        /// Closes any root popup, then each stacked child from top to bottom (Stack enumeration
        /// order), and finally this container.
        /// </summary>
        public override void Close() {
            ClosePopupIfPosible();
            foreach (UiNavogationItemBehaviour _ in navigateStack) {
                _.Close();
            }
            base.Close();
        }

        /// <summary>
        /// Non-root containers forward the popup, so popups live on the root's stack. The root
        /// closes any popup already on top before pushing the new one.
        /// </summary>
        private void OpenPopup(UiNavogationItemBehaviour popup) {
            ClosePopupIfPosible();
            if (Root != this) {
                Root.OpenPopup(popup);
            } else {
                navigateStack.Push(popup);
                popup.SetActive(true);
                UpdatedNavigationTreeInvoke();
            }
        }

        /// <summary>
        /// Only the root's top item is checked, so at most one popup is closed per call.
        /// </summary>
        private void ClosePopupIfPosible() {
            if (Root != this) {
                Root.ClosePopupIfPosible();
                return;
            }
            if (CurrentItem != null && CurrentItem.IsPopup) {
                CurrentItem.Close();
            }
        }

        private void UpdatedNavigationTreeInvoke() {
            if (UpdatedNavigationTree != null) {
                UpdatedNavigationTree();
            }
        }

        /// <summary>
        /// Logging is always done from the root, so the whole tree is printed.
        /// </summary>
        [UsedImplicitly]
        private void LogNavigationTree() {
            if (Root != this) {
                Root.LogNavigationTree();
            } else {
                string navigationLog = LogNavigationStack();
                WxLogger.Info("\n" + navigationLog);
            }
        }

        /// <summary>
        /// Reversing ToArray gives bottom-to-top order, so the log runs from the first opened item
        /// to the current one. Each nesting level adds one '-' to the prefix.
        /// </summary>
        public override string LogNavigationStack(string prefics = "") {
            string result = base.LogNavigationStack(prefics);
            foreach (UiNavogationItemBehaviour item in navigateStack.ToArray().Reverse()) {
                result += item.LogNavigationStack("-" + prefics);
            }
            return result;
        }
    }
}
