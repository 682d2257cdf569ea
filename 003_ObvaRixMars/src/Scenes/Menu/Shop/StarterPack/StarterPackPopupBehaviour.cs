/*
 * Runs the starter-pack popup. When offers change, it decides whether to open the popup, fills the
 * regular and sale prices of the "starterPack1" offer, and shows a countdown for its time-limited
 * action. Opening swaps the customization manikin to the starter-pack model, and Close reverts it.
 * Both buying and closing set DidShowStarterPack, after which offer updates refresh the popup only
 * while it is open. Price labels show a locally built label until the store's price string
 * arrives, and old price subscriptions are disposed before new ones start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using UniRx; 

namespace ObvaRix.Mars.Scenes.Menu.Shop.StarterPack
{
	public class StarterPackPopupBehaviour : MonoBehaviour
	{
		/// <summary>
		/// These layout arrays may hold null entries, which TimeIn and TimeOut skip.
		/// </summary>
		[SerializeField] private GameObject[] timerWorkLayouts;
		[SerializeField] private GameObject[] timeOutLayouts;
		[SerializeField] private Text[] pricesWithOutSale;
		[SerializeField] private Text[] pricesWithSale;
		[SerializeField] private Button[] closeButtons;
		[SerializeField] private Button[] buyButtons;
		[SerializeField] private Text valueText;
		[SerializeField] private TimerBehaviour timerBehaviour;
		[SerializeField] private UiNavogationItemBehaviour navigationItem;
		[SerializeField] private ManikinCustomizationManagerBehaviour manikinBehaviour;
		private OfferDef starterpack;
		private readonly List<IDisposable> gettingPriceDisposable = new List<IDisposable>();

		[UsedImplicitly]
		private void Awake()
		{
			// Unassigned buttons are skipped, and every buy click goes to BuyPack.
			foreach (var x in buyButtons)
			{
				if (x != null)
				{
					x.OnClickAsObservable().Subscribe(_ => BuyPack())
						.AddTo(this);
				}
			}
			
			foreach (var x in closeButtons)
			{
				if (x != null)
				{
					// The pack is marked as shown before closing, so later offer updates no longer
					// open the popup while it is closed.
					x.OnClickAsObservable().Subscribe(_ =>
					{
						PrefsStorage.Instance.DidShowStarterPack = true;
						Close();
					});
				}
			}
		}

		[UsedImplicitly]
		private void Start()
		{
			valueText.text = @_.GetString("Value");
		}


		private void BuyPack()
		{
			// Clicks before any starter-pack offer has been found do nothing. The popup closes
			// before the purchase starts.
			if (starterpack != null)
			{
				PrefsStorage.Instance.DidShowStarterPack = true;
				Close();
				ShopManager.Instance.BuyItem(starterpack);
			}
		}

		public void ActionsUpdated(OfferDef[] offers)
		{
			
			// The timer is reset on every update, even when the popup is then left untouched.
			timerBehaviour.ResetTimer();
			// The update is handled if the pack has not been marked as shown or the popup is
			// already open. For example, once the pack is marked and the popup closed, nothing
			// else happens.
			var didHidden = !PrefsStorage.Instance.DidShowStarterPack;
			if (didHidden || navigationItem.IsOpen)
			{
				
				// Null offers, or no offer with this name, leave starterpack null and close the
				// popup.
				starterpack = offers?.FirstOrDefault(x => "starterPack1".Equals(x.Name));
				if (starterpack != null)
				{
				
					manikinBehaviour.ShowStarterPackModel();
					// Open is called only when the popup is closed, so refreshing an open popup
					// does not reopen it.
					if (!navigationItem.IsOpen)
					{
						navigationItem.Open();
					}
					UpdatePriceText(starterpack);
					AddedTimer(starterpack);
				}
				else
				{
					// Close also reverts the manikin, even if the popup was not showing.
					Close();
				}
			}
			
		}

		private void Close()
		{
			navigationItem.Close();
			manikinBehaviour.RevertFromStarterPack();
		}

		private void UpdatePriceText(OfferDef starterPack)
		{
			ClearGettingPrice();

			// Entries here are not null-checked, so every array slot must be assigned.
			foreach (var x in pricesWithOutSale)
			{
				var localTextPrice = x;
				x.text = starterPack.Currency.GetPriceLabel(starterPack.Cost);
				var d = Store.GetProductPrice(starterPack.Name)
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
            
			if (starterPack.Action != null)
			{
				foreach (var x in pricesWithSale)
				{
					var localTextPrice = x;
					x.text = starterPack.Currency.GetPriceLabel(starterPack.Action.Cost);
					var d = Store.GetProductPrice(starterPack.Action.Name)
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
		}

		private void AddedTimer(OfferDef starterpackOffer)
		{
			// A null or zero TimeLeft counts as no timer and shows the time-out layout at once. A
			// positive value starts the countdown, which switches layouts when the timer's
			// observable emits.
			if (starterpackOffer.Action != null && (starterpackOffer.Action.TimeLeft??0) > 0)
			{
				TimeIn();
				timerBehaviour.StartTimer( starterpackOffer.Action.TimeLeft??0, Strings.StarterpackPopupProccesingTime).Subscribe(_ => TimeOut());
			}
			else
			{
				TimeOut();
			}
		}
		
		private void TimeIn()
		{
			foreach (var x in timerWorkLayouts)
			{
				if (null != x)
				{
					x.gameObject.SetActive(true);
				}
			}
			foreach (var x in timeOutLayouts)
			{
				if (null != x)
				{
					x.gameObject.SetActive(false);
				}
			}
		}
		
		private void TimeOut()
		{
			foreach (var x in timerWorkLayouts)
			{
				if (null != x)
				{
					x.gameObject.SetActive(false);
				}
			}
			foreach (var x in timeOutLayouts)
			{
				if (null != x)
				{
					x.gameObject.SetActive(true);
				}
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
	}
}
