/*
 * Fills this sub-shop with the shop items whose ProductType is in the configured types, keeping
 * their order. Existing ShopItemBehaviour children are reused first and spare ones are hidden. A
 * new prefab instance is created for each item that is left over. The parent is kept inactive
 * during the rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class SubShopBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject itemPrefab;
        [SerializeField] private ProductType[] type;

        public ProductType[] Types
        {
            get { return type; }
        }

        public void ItemsUpdated(IEnumerable<ShopElementIdentificator> shopItems)
        {
            transform.parent.gameObject.SetActive(false);

            // A null list is treated as empty, so every child is hidden and the parent is still
            // reactivated.
            shopItems = shopItems ?? new ShopElementIdentificator[] { };
            var activeItems = new Queue<ShopElementIdentificator>(shopItems.Where(x => type.Contains(x.ProductType)));

            // Inactive children are included so items hidden by an earlier call can be reused.
            var behaviours = gameObject.GetComponentsInChildren<ShopItemBehaviour>(true);
            foreach (var behaviour in behaviours)
            {
                if (activeItems.Count > 0)
                {
                    behaviour.CurrentItem = activeItems.Dequeue();
                    behaviour.gameObject.SetActive(true);
                }
                else
                {
                    behaviour.gameObject.SetActive(false);
                }
            }

            foreach (var activeItem in activeItems)
            {
                // New instances become children, so the next call reuses them instead of creating
                // more.
                var item = Instantiate(itemPrefab, gameObject.transform, false);
                var itemBehaviour = item.GetComponent<ShopItemBehaviour>();
                itemBehaviour.CurrentItem = activeItem;
            }

            transform.parent.gameObject.SetActive(true);
        }
    }
}
