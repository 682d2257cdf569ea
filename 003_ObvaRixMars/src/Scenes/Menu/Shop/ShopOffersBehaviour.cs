/*
 * Maps an offer array onto child ShopOfferItemBehaviour views. Existing children are reused in
 * order, including inactive ones, leftovers are hidden, and the prefab is instantiated for any
 * remaining offers. The section and button objects are shown only when there is at least one
 * offer.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
	public class ShopOffersBehaviour : MonoBehaviour
	{

		[SerializeField] private GameObject itemPrefab;
		[SerializeField] private GameObject sectionGameObject;
		[SerializeField] private GameObject buttonGameObject;
		

		public void ActionsUpdated(OfferDef[] offersItems)
		{
			// A null array is treated as empty, which hides every existing item.
			var queue = new Queue<OfferDef>(offersItems ?? new OfferDef[0]);
			var items = gameObject.GetComponentsInChildren<ShopOfferItemBehaviour>(true);
			foreach (var x in items)
			{
				if (queue.Count > 0)
				{
					x.CurrentItem = queue.Dequeue();
					x.gameObject.SetActive(true);
				}else
				{
					x.gameObject.SetActive(false);
				}
			}

			// Offers left after reuse get new views; for example, three children and five offers
			// create two new views.
			foreach (var x in queue)
			{
				var go = Instantiate(itemPrefab, gameObject.transform, false);
				var component = go.GetComponent<ShopOfferItemBehaviour>();
				component.CurrentItem = x;
			}

			sectionGameObject.SetActive(null != offersItems && offersItems.Length != 0);
			buttonGameObject.SetActive(null != offersItems && offersItems.Length != 0);
		}

	}
}
