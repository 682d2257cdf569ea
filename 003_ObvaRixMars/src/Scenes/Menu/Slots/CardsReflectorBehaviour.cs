/*
 * Fills its own children with card views for the player's blueprints. Owned cards are filtered,
 * sorted by LevelAvailable and shown in CardBehaviour children. Root blueprints that are not owned
 * are shown in NotAvalibleCardBehaviour children placed after them. Existing children are reused
 * first, and prefabs are instantiated only for the surplus; nothing is destroyed, and spare views
 * are just deactivated. Any filter's FilterUpdated event reruns the same pass on the last stored
 * card list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class CardsReflectorBehaviour : MetaReflectorBehaviour
    {
        /// <summary>
        /// Instantiated when there are more owned cards than existing CardBehaviour children, so it
        /// must carry a CardBehaviour.
        /// </summary>
        [SerializeField] private GameObject slotsPrefab;
        /// <summary>
        /// Each object is searched for an IFilter&lt;BlueprintDef&gt; component, and entries
        /// without one are dropped.
        /// </summary>
        [SerializeField] private GameObject[] gameObjectsCardFilters;
        [SerializeField] private GameObject slotUnavailablePrefab;
        
        private IFilter<BlueprintDef>[] filters;
        /// <summary>
        /// Last owned card list, already sorted, kept so a filter change can redraw without new
        /// data.
        /// </summary>
        private BlueprintDef[] currentValue;

        /// <summary>
        /// Built once on first use and then cached, so later changes to gameObjectsCardFilters are
        /// not picked up; filters run in array order.
        /// </summary>
        private IFilter<BlueprintDef>[] BlueprintFilters => filters ?? (filters =
                                                                gameObjectsCardFilters.Select(x => x.GetComponent<IFilter<BlueprintDef>>())
                                                                    .Where(x => x != null).ToArray());

        private void Start()
        {
            // Init is handed the Cards selectors, with UpdateCards as the handler for new card
            // lists.
            Init(x => x.Cards, x => x.Cards, UpdateCards);
            foreach (var filter in BlueprintFilters)
            {
                var localFilter = filter;
                // AddTo binds each subscription to this component, so it is disposed when this
                // object is destroyed.
                Observable
                    .FromEvent(
                        x => localFilter.FilterUpdated += x,
                        x => localFilter.FilterUpdated -= x)
                    .Subscribe(x => UpdatedPropertyValue(currentValue))
                    .AddTo(this);
            }
        }

        private void UpdateCards(IEnumerable<BlueprintDef> value)
        {
            // OrderBy is stable, so cards with an equal LevelAvailable keep their incoming order.
            currentValue = value.OrderBy(x => x.LevelAvailable).ToArray();
            UpdatedPropertyValue(currentValue);
        }

        private void UpdatedPropertyValue(BlueprintDef[] value)
        {
            var filtering = Filtering(value);
            var queue = new Queue<BlueprintDef>(filtering);
            // Inactive children are included, so views hidden by an earlier pass are reused.
            var cards = gameObject.GetComponentsInChildren<CardBehaviour>(true);

            foreach (var card in cards)
            {
                // With 3 children and 5 filtered cards, all 3 children are shown and refilled and
                // 2 cards stay queued; with 2 cards, the third child is deactivated.
                var isActive = queue.Count > 0;
                card.gameObject.SetActive(isActive);
                if (isActive)
                {
                    card.SetCard(queue.Dequeue());
                }
            }

            // Leftover cards get new views, which stay as children and are reused on later passes.
            foreach (var item in queue)
            {
                var go = Instantiate(slotsPrefab, gameObject.transform, false);
                var script = go.GetComponent<CardBehaviour>();
                script.SetCard(item);
            }
            
            // The unfiltered list is passed, so the unowned set is worked out from every owned
            // card, not only the shown ones.
            UpdateUnavailableBlueprints(value);
        }

        private void UpdateUnavailableBlueprints(BlueprintDef[] avalibles)
        {
            if (avalibles != null)
            {
                var cards = gameObject.GetComponentsInChildren<NotAvalibleCardBehaviour>(true);

                foreach (var notActiveStep in cards)
                {
                    // Detaching and then reattaching moves each unavailable view to the end of the
                    // sibling order, keeping their relative order, so they sit after every owned
                    // card view, including ones just instantiated.
                    notActiveStep.transform.SetParent(null, false);
                }

                foreach (var notActiveStep in cards)
                {
                    notActiveStep.transform.SetParent(gameObject.transform, false);
                }

                var tockenTypes = TokenTypeExtensions.GetAllRootBlueprints();

                // Keeps the root blueprints whose Token matches no owned card.
                var blueprints = tockenTypes.Where(x => avalibles.All(a => a.Token != x.Token)).ToArray();

                var filtering = Filtering(blueprints).OrderBy(x => x.LevelAvailable);
                var queue = new Queue<BlueprintDef>(filtering);

                foreach (var card in cards)
                {
                    var isActive = queue.Count > 0;
                    card.gameObject.SetActive(isActive);
                    if (isActive)
                    {
                        card.SetCard(queue.Dequeue());
                    }
                }

                // New unavailable views are appended last, after the reattached ones.
                foreach (var item in queue)
                {
                    var go = Instantiate(slotUnavailablePrefab, gameObject.transform, false);
                    var script = go.GetComponent<NotAvalibleCardBehaviour>();
                    script.SetCard(item);
                }
            }
        }

        private IEnumerable<BlueprintDef> Filtering(IEnumerable<BlueprintDef> collection)
        {
            // Each filter wraps the previous result, and with no filters the input comes back
            // unchanged; nothing runs until the result is enumerated.
            var col = collection;
            foreach (var filter in BlueprintFilters)
            {
                col = filter.Filtering(col);
            }

            return col;
        }

        public void CloseAllInfo()
        {
            var cards = gameObject.GetComponentsInChildren<CardBehaviour>(true);
            foreach (var card in cards)
            {
                card.CloseInfoSlot();
            }
        }
    }
}
