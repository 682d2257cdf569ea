/*
 * Base behaviour for an entry in a UI navigation hierarchy. It tracks open and active state,
 * reports opens and closes to its serialized parent container, raises Opened and Closed, and logs
 * analytics for the collections, shop and settings screens. Visibility follows IsActive through
 * ChangedStatus, which SetActive calls, and which Open and Close call when a parent is set. An
 * item without a parent can register every parented item it finds with that item's parent.
 */
using System;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Navigation.UINavigation {
    public class UiNavogationItemBehaviour : MonoBehaviour {
        /// <summary>
        /// Container that receives AddedChild, ChildOpened and ChildClosed. When it is null, Open
        /// and Close do nothing and Init logs an error.
        /// </summary>
        [SerializeField] private UiNavogationItemsBehaviour parent;
        [SerializeField] private NavigationItems navigationItem;
        [SerializeField] private bool hideBackButton;
        [SerializeField] private bool isPopup;
        [SerializeField] private Animator animatorIsEnable;

        public event Action<UiNavogationItemBehaviour> Opened;

        public event Action<UiNavogationItemBehaviour> Closed;

        /// <summary>
        /// Changed only by Open and Close, and false until the first Open.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Drives GameObject visibility. Open doesn't set it, so opening an inactive item leaves it
        /// hidden.
        /// </summary>
        public bool IsActive { get; private set; }

        public bool IsPopup {
            get { return isPopup; }
        }

        public bool HideBackButton {
            get { return hideBackButton; }
        }

        public UiNavogationItemsBehaviour Parent {
            get { return parent; }
        }

        public NavigationItems NavigationItem {
            get { return navigationItem; }
        }

        /// <summary>
        /// Works only on an item without a parent. Resources.FindObjectsOfTypeAll also returns
        /// inactive objects and assets, and Init runs on each parented item except this one.
        /// </summary>
        protected void InitAllChild() {
            if (parent == null) {
                var childs = Resources.FindObjectsOfTypeAll<UiNavogationItemBehaviour>()
                    .Where(x => x != null && x.parent != null);
                foreach (var child in childs) {
                    if (child != this) {
                        child.Init();
                    }
                }
            }
        }

        /// <summary>
        /// Without a parent, it logs the object's name, prefixed by its transform parent's name
        /// when there is one, as in "Panel.Shop".
        /// </summary>
        private void Init() {
            if (parent != null) {
                parent.AddedChild(this);
            }
            else {
                var name = gameObject.name;
                if (gameObject.transform.parent != null) {
                    name = gameObject.transform.parent.gameObject.name + "." + gameObject.name;
                }

                WxLogger.Err("Need set parent " + name);
            }
        }

        public virtual void SetActive(bool isActive) {
            IsActive = isActive;
            ChangedStatus();
        }

        /// <summary>
        /// Order: the parent is told before IsOpen flips, then analytics run, Opened is raised, and
        /// visibility is refreshed last.
        /// </summary>
        public virtual void Open() {
            if (parent != null) {
                parent.ChildOpened(this);
                IsOpen = true;
                OpenScreenLogAnalutics();
                if (Opened != null) {
                    Opened(this);
                }

                ChangedStatus();
            }
        }

        /// <summary>
        /// Also forces IsActive to false through the virtual SetActive, so any subclass override
        /// runs here, before analytics and Closed fire.
        /// </summary>
        public virtual void Close() {
            if (parent != null) {
                parent.ChildClosed(this);
                IsOpen = false;
                SetActive(IsOpen);
                CloseScreenLogAnalutics();
                if (Closed != null) {
                    Closed(this);
                }

                ChangedStatus();
            }
        }

        private void ChangedStatus() {
            gameObject.SetActive(IsActive);
        }

        /// <summary>
        /// Only collections, shop and settings log on open. Settings attaches quality, sound,
        /// effects and memory size.
        /// </summary>
        private void OpenScreenLogAnalutics() {
            switch (navigationItem) {
                case NavigationItems.CollectionScreen: {
                    AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenCollections);
                }
                    break;
                case NavigationItems.Shop: {
                    AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenShop);
                }
                    break;
                case NavigationItems.Settings: {
                    var data = new System.Collections.Generic.Dictionary<string, object>();
                    data.Add(AnalyticDataNames.GraphicQuality.ToString(), Quality.Current);
                    data.Add(AnalyticDataNames.Sound.ToString(), PrefsStorage.Instance.SoundEnabled);
                    data.Add(AnalyticDataNames.Effects.ToString(), PrefsStorage.Instance.EffectsEnabled);
                    data.Add(AnalyticDataNames.MemorySize.ToString(), SystemInfo.systemMemorySize);

                    AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenSettings, data);
                }
                    break;
            }
        }

        /// <summary>
        /// Only settings logs on close, with the same data fields as on open.
        /// </summary>
        private void CloseScreenLogAnalutics() {
            switch (navigationItem) {
                case NavigationItems.Settings: {
                    var data = new System.Collections.Generic.Dictionary<string, object>();
                    data.Add(AnalyticDataNames.GraphicQuality.ToString(), Quality.Current);
                    data.Add(AnalyticDataNames.Sound.ToString(), PrefsStorage.Instance.SoundEnabled);
                    data.Add(AnalyticDataNames.Effects.ToString(), PrefsStorage.Instance.EffectsEnabled);
                    data.Add(AnalyticDataNames.MemorySize.ToString(), SystemInfo.systemMemorySize);

                    AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.CloseSettings, data);
                }
                    break;
            }
        }

        /// <summary>
        /// Returns prefics as given, followed by this object's name and a newline.
        /// </summary>
        public virtual string LogNavigationStack(string prefics = "") {
            return prefics + gameObject.name + "\n";
        }
    }
}
