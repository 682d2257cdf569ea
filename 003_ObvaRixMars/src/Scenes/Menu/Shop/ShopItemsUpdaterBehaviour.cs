/*
 * Relays shop data to the shop panels. Init, from the base class, registers one handler for the
 * item list and one for the offers. Item updates pass unchanged to every configured sub shop, and
 * offer updates to the single offers panel.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Settings.Shop.ShopDataBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopItemsUpdaterBehaviour : ShopDataReflectorBehaviour
    {
        [SerializeField]
        private SubShopBehaviour[] subShopBehaviours;

        [SerializeField]
        private ShopOffersBehaviour offersBehaviour;

        private void Start()
        {
            Init(x => x.Items, x => x.Items, ItemsUpdated);
            Init(x => x.Offers, x => x.Offers, ActionsUpdated);
        }

        private void ActionsUpdated(OfferDef[] offers)
        {
            offersBehaviour.ActionsUpdated(offers);
        }

        private void ItemsUpdated(IEnumerable<ShopElementIdentificator> items)
        {
            foreach (var subShopBehaviour in subShopBehaviours)
            {
                subShopBehaviour.ItemsUpdated(items);
            }
        }
    }
}
