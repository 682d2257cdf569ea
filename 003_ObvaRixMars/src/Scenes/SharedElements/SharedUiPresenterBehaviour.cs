/*
 * Keeps one presenter per scene in a static registry and lets any code show shared UI for a scene
 * by passing its scene value: a processing indicator, a find-game indicator, pooled popups, and
 * other views moved onto the canvas. Each static method looks up the first live presenter whose
 * serialized scene matches and forwards to that presenter's private instance method. It returns
 * null or false when no presenter for that scene exists. The two indicators are created from
 * prefabs on first use and tracked by a count of outstanding show calls, so nested shows keep them
 * visible until each has a matching hide. Hidden views are parked, inactive, under the presenter's
 * own transform.
 */
namespace ObvaRix.Mars.Scenes.SharedElements
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Menu.Matching.MatchSetting;
    using Navigation;
    using Popups;
    using UnityEngine;

    public class SharedUiPresenterBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Tags entries in processingObjects. None is the enum default, which FirstOrDefault
        /// returns when no matching entry exists, so in HideProcessingViwer it means there is
        /// nothing to remove.
        /// </summary>
        private enum ProcessingType
        {
            None,
            Request,
            SearchGame
        }

        /// <summary>
        /// Filled in Awake and emptied in OnDestroy, so scene lookups only find presenters that are
        /// still registered.
        /// </summary>
        private static readonly List<SharedUiPresenterBehaviour> istances = new List<SharedUiPresenterBehaviour>(3);

        /// <summary>
        /// Holds one entry for each show call not yet matched by a hide; the number of entries of
        /// each type decides when that indicator is hidden.
        /// </summary>
        private readonly List<ProcessingType> processingObjects = new List<ProcessingType>();

        private GameObject processingViwer;

        private GameObject findGameView;

        /// <summary>
        /// Popup pool: an inactive popup is handed out again before a new one is instantiated.
        /// </summary>
        private List<PopupBehaviour> popups = new List<PopupBehaviour>();

        [SerializeField]
        private Transform currentCanvasTransform;

        [SerializeField]
        private WxScene scene;

        [SerializeField]
        private GameObject popupPrefab;

        [SerializeField]
        private GameObject processingViwerPrefab;

        [SerializeField]
        private GameObject findGamePrefab;

        private void Awake()
        {
            if (!istances.Contains(this))
            {
                istances.Add(this);
            }
        }

        private void OnDestroy()
        {
            popups.Clear();

            if (istances.Contains(this))
            {
                istances.Remove(this);
            }
        }

        public static GameObject ShowProcessing(WxScene scene, bool isFindGame = false)
        {
            GameObject result = null;

            var target = GetTargetSharedShower(scene);
            if (target != null)
            {
                result = isFindGame
                    ? target.ShowFindGameViwer()
                    : target.ShowProcessingViwer();
            }

            return result;
        }

        public static void HideProcessing(WxScene scene, bool isFindGame = false)
        {
            var target = GetTargetSharedShower(scene);
            if (target != null)
            {
                target.HideProcessingViwer(isFindGame);
            }
        }

        public static PopupBehaviour CreatePopup(WxScene scene)
        {
            PopupBehaviour result = null;
            var target = GetTargetSharedShower(scene);
            if (target != null)
            {
                result = target.CreatePopup();
            }

            return result;
        }

        public static bool PresetView(WxScene scene, GameObject view)
        {
            var result = false;
            var target = GetTargetSharedShower(scene);
            if (target != null)
            {
                result = target.PresetView(view);
            }

            return result;
        }

        public static bool HideView(WxScene scene, GameObject view)
        {
            var result = false;
            var target = GetTargetSharedShower(scene);
            if (target != null)
            {
                result = target.HideView(view);
            }

            return result;
        }

        /// <summary>
        /// Picks the first registered presenter with the requested scene; the null check skips
        /// presenters Unity has already destroyed. If two presenters share a scene, the one whose
        /// Awake ran first is used.
        /// </summary>
        private static SharedUiPresenterBehaviour GetTargetSharedShower(WxScene scene)
        {
            return istances.FirstOrDefault(x => x != null && x.scene == scene);
        }

        private GameObject ShowFindGameViwer()
        {
            if (findGameView == null)
            {
                // Instantiated once and then reused; PresetView reparents it to the canvas and
                // activates it again even after HideView has parked it.
                findGameView = Instantiate(findGamePrefab, currentCanvasTransform, false);
            }

            PresetView(findGameView);
            // Each show adds an entry, so three shows need three hides before the view goes away.
            processingObjects.Add(ProcessingType.SearchGame);

            return findGameView;
        }

        private GameObject ShowProcessingViwer()
        {
            if (processingViwer == null)
            {
                processingViwer = Instantiate(processingViwerPrefab, currentCanvasTransform, false);
            }

            PresetView(processingViwer);
            processingObjects.Add(ProcessingType.Request);

            return processingViwer;
        }

        private void HideProcessingViwer(bool isFindGame)
        {
            if (isFindGame)
            {
                if (findGameView != null)
                {
                    // If no SearchGame entry remains, item is None and nothing is removed or
                    // hidden, so extra hides are ignored. Example: show, show, hide leaves one
                    // entry and the view stays; the next hide removes it and hides the view.
                    var item = processingObjects.FirstOrDefault(x => x == ProcessingType.SearchGame);
                    if (item != ProcessingType.None)
                    {
                        processingObjects.Remove(item);
                    }

                    // Hides only when this call removed an entry and no SearchGame entry is left.
                    if (item == ProcessingType.SearchGame
                        && processingObjects.All(x => x != ProcessingType.SearchGame))
                    {
                        HideView(findGameView);
                    }
                }
            }
            else
            {
                if (processingViwer != null)
                {
                    var item = processingObjects.FirstOrDefault(x => x == ProcessingType.Request);
                    if (item != ProcessingType.None)
                    {
                        processingObjects.Remove(item);
                    }

                    // Same counting as the find-game branch, applied to Request entries and the
                    // processing view.
                    if (item == ProcessingType.Request
                        && processingObjects.All(x => x != ProcessingType.Request))
                    {
                        HideView(processingViwer);
                    }
                }
            }
        }

        private PopupBehaviour CreatePopup()
        {
            // Reuses a popup whose GameObject is inactive. New popups are parented to the
            // presenter rather than the canvas and get this presenter's scene once, on creation.
            var result = popups.FirstOrDefault(x => !x.gameObject.activeSelf);
            if (result == null)
            {
                var popup = Instantiate(popupPrefab, transform, false);
                result = popup.GetComponent<PopupBehaviour>();
                result.Scene = scene;
                popups.Add(result);
            }

            return result;
        }

        private bool PresetView(GameObject view)
        {
            // Returns false and leaves the view untouched when no canvas is assigned.
            var isExists = currentCanvasTransform != null;
            var context = currentCanvasTransform;
            if (context != null)
            {
                // Passing false keeps the view's local position, rotation and scale, so it keeps
                // its prefab layout under the new parent.
                view.transform.SetParent(context, false);
                view.SetActive(true);
            }

            return isExists;
        }

        private bool HideView(GameObject view)
        {
            // Returns whether the view was active beforehand, so callers can tell whether anything
            // was actually hidden.
            var isOldActive = view.activeSelf;
            var findGameScreenBehaviour = view.GetComponent<FindGameViewBehaviour>();
            if (findGameScreenBehaviour != null)
            {
                // Views carrying a FindGameViewBehaviour get HideApproximate called before they
                // are deactivated.
                findGameScreenBehaviour.HideApproximate();
            }

            view.SetActive(false);
            view.transform.SetParent(gameObject.transform, false);
            return isOldActive;
        }
    }
}
