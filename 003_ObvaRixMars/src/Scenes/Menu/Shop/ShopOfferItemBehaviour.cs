/*
 * Displays one shop offer: its title, icon, regular and discounted prices, a countdown for a
 * time-limited action, and a buy button. Assigning CurrentItem drives the whole refresh, which
 * resets or starts the timer, sets the title, requests the prices and swaps the icon. Each price
 * label first shows a label built from the offer's own cost. It is then overwritten with the
 * string emitted by the store's price observable. Those subscriptions are kept so that the next
 * refresh disposes them before starting new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;
using UniRx; 

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
	public class ShopOfferItemBehaviour : MonoBehaviour
	{
		[SerializeField] private Text title;
		[SerializeField] private Image image;
		[SerializeField] private Button buyButton;
		[SerializeField] private TimerBehaviour timerBehaviour;
		[SerializeField] private GameObject timerWorkLayout;
		[SerializeField] private GameObject timeOutLayout;
		[SerializeField] private Text[] pricesWithOutSale;
		[SerializeField] private Text[] pricesWithSale;

		private OfferDef currentItem;
		/// <summary>
		/// Price subscriptions from the latest UpdatePriceText call. ClearGettingPrice disposes
		/// them before each refresh, so a price that arrives late for the previous offer cannot
		/// overwrite the labels of the new one.
		/// </summary>
		private readonly List<IDisposable> gettingPriceDisposable =  new List<IDisposable>();

		public OfferDef CurrentItem
		{
			get {
				return currentItem;	
			}
			// Setting expects a non-null offer, because UpdatedItem reads its Action, Currency and
			// cost fields directly.
			set {
				currentItem = value;
				UpdatedItem(value);
			}
		}

		private void Awake()
		{
			// AddTo ties the click subscription to this component's lifetime.
			buyButton.OnClickAsObservable().Subscribe(_ => BuyItem()).AddTo(this);
		}

		private void UpdatedItem(OfferDef value)
		{
			
			// An offer whose Action has a TimeLeft shows the running-timer layout until the
			// timer's observable emits, then switches to the time-out layout. Any other offer
			// resets the timer and shows the time-out layout at once.
			if (null != timerBehaviour && null != timeOutLayout)
			{
				if (value.Action != null && value.Action.TimeLeft.HasValue)
				{
					TimeIn();
					timerBehaviour.StartTimer(value.Action.TimeLeft.Value, Strings.StarterpackProccesingTime).Subscribe(_ => TimeOut());
				}
				else
				{
					timerBehaviour.ResetTimer();
					TimeOut();
				}
			}
			
			
			
			
			if (null != title)
			{
				title.text = Strings.GetTitleActions(value);
			}

			UpdatePriceText(value);
			
			if (null != image)
			{
				image.sprite = MenuItemStorageBehaviour.Instance.GetShopOfferIcon(value);
			}
		}

		private void UpdatePriceText(OfferDef value)
		{
			ClearGettingPrice();
			
			if (value.Action != null)
			{
				// Discounted labels are filled only for offers that have an Action, using the
				// action's cost and product name. Null entries in the array are skipped.
				foreach (var x in pricesWithSale.Where(x => null != x))
				{
					// Local copy captured by the price callback.
					var localTextPrice = x;
					// This is the text shown until the store answers. If the store emits null, the
					// text stays.
					x.text = value.Currency.GetPriceLabel(value.Action.Cost);
					var d = Store.GetProductPrice(value.Action.Name)
						.Subscribe(x1 =>
						{
							if (localTextPrice != null && x1 != null)
							{
								localTextPrice.text = x1;
							}
						}, ex =>
						{
							// Store errors are only logged, and the label keeps the locally built
							// price.
							WxLogger.Err(ex);
						});
					gettingPriceDisposable.Add(d);
				}
			}
			
			// Regular-price labels are filled for every offer from its own Cost and Name.
			foreach (var x in pricesWithOutSale.Where(x => null != x))
			{
				var localTextPrice = x;
				x.text = value.Currency.GetPriceLabel(value.Cost);
				var d = Store.GetProductPrice(value.Name)
					.Subscribe(x1 =>
					{
						if (localTextPrice != null && x1 != null)
						{
							localTextPrice.text = x1;
						}
					}, ex =>
					{
						WxLogger.Err(ex);
					});
				gettingPriceDisposable.Add(d);
			}
		}

		private void BuyItem()
		{
			var action = CurrentItem;
			// The click sound plays even when no offer is assigned.
			SoundsManagerBehaviour.PlaySoundNotDuplicate(ObvaRix.Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
			if (action == null)
			{
				return;
			}
			
			// Only this offer name leads to a purchase; clicks on any other offer do nothing
			// further.
			if ("starterPack1".Equals(action.Name))
			{
				// The starter-pack flow emits a bool, and only true values reach
				// ShopManager.BuyItem. The subscription ends when this component is destroyed.
				Scenes.Menu.Navigation.RootMenuNavigationBehaviour.Instance.BuyStarterPackBehaviour
					.BuyStarterpack(action)
					.Where(x => x)
					.Subscribe(x => ShopManager.Instance.BuyItem(action), ex => WxLogger.Err(ex))
					.AddTo(this);
			}
		}


		private void ClearGettingPrice()
		{
			foreach (var x in gettingPriceDisposable)
			{
				x.DisposeSafe();
			}
			gettingPriceDisposable.Clear();
		}

		private void TimeIn()
		{
			timerWorkLayout.gameObject.SetActive(true);
			timeOutLayout.gameObject.SetActive(false);
		}
		
		private void TimeOut()
		{
			// TimeOut checks its own references because it also runs from the timer callback and
			// from UpdatedItem.
			if (null == timerWorkLayout || null == timeOutLayout) return;
			timerWorkLayout.gameObject.SetActive(false);
			timeOutLayout.gameObject.SetActive(true);
		}
	}
}
