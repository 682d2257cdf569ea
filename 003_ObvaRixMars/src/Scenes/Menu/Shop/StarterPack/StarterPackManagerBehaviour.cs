/*
 * Forwards shop offers to the starter-pack popup, but only while the first menu view is open and
 * active. ActionsUpdated is registered through the inherited Init. It is also called with
 * Data.Offers each time that view raises Opened.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Settings.Shop.ShopDataBehaviours;
using ObvaRix.Mars.Util;


namespace ObvaRix.Mars.Scenes.Menu.Shop.StarterPack
{
	public class StarterPackManagerBehaviour : ShopDataReflectorBehaviour
	{
		[SerializeField] private StarterPackPopupBehaviour starterPackPopupBehaviour;

		[SerializeField] private FirstMenuViewNavigationBehaviour firstMenuView;


		private void Start()
		{
			Init(x => x.Offers, x => x.Offers, ActionsUpdated);
			
			Observable.FromEvent<UiNavogationItemBehaviour>(
					x => firstMenuView.Opened += x,
					x => firstMenuView.Opened -= x)
				.Subscribe(x => ActionsUpdated(Data.Offers), ex => WxLogger.Err(ex))
				.AddTo(this);
		}

		private void ActionsUpdated(OfferDef[] offers)
		{
			// Offer updates that arrive while the view is closed or inactive are dropped.
			if (firstMenuView.IsOpen && firstMenuView.IsActive)
			{
				starterPackPopupBehaviour.ActionsUpdated(offers);
			}
		}
	}
}
