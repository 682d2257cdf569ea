/*
 * Sends game analytics to Amplitude from one static entry point: gameplay, shop, reward, ad and
 * matchmaking callers hand in results, and each public method builds a string-keyed dictionary and
 * routes it through the private LogEvent overloads, which also echo the event to the debug logger.
 * Initialize must run first, because it starts the Amplitude client before any event is sent.
 * LogSingleEvent keeps a persisted set of events already sent once, so each such event gets its
 * once-ever name only the first time. Many methods pass one dictionary through several events, so
 * keys added by LogCurrency or GetCustomDataForEvent appear in the events logged after them. The
 * queue and loading methods share one static stopwatch that measures matchmaking time.
 */
namespace ObvaRix.Mars.Analytics
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Text;
	using UnityEngine;
	using ObvaRix.Mars.Accounts;
	using ObvaRix.Mars.Engine.Models.Packets.Meta;
	using ObvaRix.Mars.Engine.Models.Settings;
	using ObvaRix.Mars.Models.CustomizationActor;
	using ObvaRix.Mars.Models.DailyRewards;
	using ObvaRix.Mars.Models.Meta;
	using ObvaRix.Mars.Models.Meta.RequestModels;
	using ObvaRix.Mars.Models.Quests;
	using ObvaRix.Mars.Models.Settings;
	using ObvaRix.Mars.Models.Shop;
	using ObvaRix.Mars.Scenes.Menu.Matching;
	using static ObvaRix.Mars.Services.UnityAdsBehaviour;
	using ObvaRix.Mars.Settings;
	using ObvaRix.Mars.Settings.Meta;
	using ObvaRix.Mars.Settings.Player;
	using ObvaRix.Mars.Storage;
	using ObvaRix.Mars.Util;

	public static class AnalyticsWrapper
	{
		private const string WeaponPrefix = "w";

		private static bool isInitialized;
		private static bool isInitUser;
		/// <summary>
		/// Cached set of once-only events already reported; filled lazily from PrefsStorage by the
		/// property below.
		/// </summary>
		private static SingleEvents sentSingleEvents;
		/// <summary>
		/// Started by LogStartQueue and read by the later queue and loading events; it is null
		/// before the first start and again after an error, cancel or match entry stops it.
		/// </summary>
		private static Stopwatch loadingStopwatch;

		/// <summary>
		/// Loads the sent-events record from PrefsStorage on first access and caches it in the
		/// field, so every later check and save works on the same object.
		/// </summary>
		private static SingleEvents SentSingleEvents => sentSingleEvents ?? (sentSingleEvents = PrefsStorage.Instance.SendedSingleEvents);

		private static int SessionNumber => PrefsStorage.Instance.SessionNumber;

		public static void Initialize()
		{
			// Makes repeated calls harmless, so the client is set up and InitialisedApp is logged
			// once per run.
			if (isInitialized) return;
			isInitialized = true;
			Amplitude.Instance.init("AMPLITUDE_API_KEY");
			// Logged after init, because LogEvent sends straight to the Amplitude client.
			LogSingleEvent(SingleAnalyticEvents.InitialisedApp);
		}

		public static void UpdateUserDataIfNeeded()
		{
			// User properties need the started client and an authorized account, because
			// SetUserProperties reads CurrentAccount.
			if (!isInitialized || !AuthorizationManager.Instance.Authorized) return;
			SetUserProperties();
		}

		public static void LogSingleEvent(SingleAnalyticEvents eventItem, Dictionary<string, object> data = null)
		{
			// The caller's dictionary is modified in place, gaining SessionNumber. Because
			// Dictionary.Add throws on an existing key, the same dictionary can't pass through
			// this method twice, and it can't already hold SessionNumber.
			data = GetCustomDataForEvent(eventItem, data);
			// The regular name is logged on every call; only the single-event name below is
			// limited to once.
			LogEvent(eventItem.GetRegularEventName(), data);
			// Once the event is in the persisted set, only the regular name is sent; the first
			// time, it is recorded, logged under its single name and saved.
			if (SentSingleEvents.HaveEvents(eventItem)) return;
			SentSingleEvents.AddEvent(eventItem);
			LogEvent(eventItem.GetSingleEventName(), data);
			SentSingleEvents.SaveEventsAsSended();
		}

		public static void SetUserFacebookInfo(Dictionary<string, object> result)
		{
			// Stops on a null or empty result, so neither the event nor the properties are
			// touched.
			if (result.IsNullOrEmpty()) return;
			LogEvent(AnalyticEvents.FacebookAccount, result);
			if (result.ContainsKey("id"))
			{
				// The cast gives null when the value isn't a string, and that null is what gets
				// stored as the property.
				Amplitude.Instance.setUserProperty("facebook_id", result["id"] as string);
			}
			if (result.ContainsKey("name"))
			{
				Amplitude.Instance.setUserProperty("facebook_name", result["name"] as string);
			}
			if (result.ContainsKey("email"))
			{
				Amplitude.Instance.setUserProperty("facebook_email", result["email"] as string);
			}
		}

		public static void LogChangeNickname(PlayerNickNameUpdatedDef nickNameUpdated, long currentHard, string oldNickName)
		{
			// The server's balance after the rename, read before the difference is taken below.
			var spentHard = nickNameUpdated.PlayerMetaData.Hard;
			// The difference between the server's hard value after the rename and the hard
			// currency passed in.
			var diff = spentHard - currentHard;
			var  data = new Dictionary<string, object>
			{
				{AnalyticDataNames.NicknameChangeCount.ToString(), nickNameUpdated.PlayerMetaData.NicknameChangeCount},
				{AnalyticDataNames.OldNickname.ToString(), oldNickName},
				{AnalyticDataNames.NewNickname.ToString(), nickNameUpdated.PlayerMetaData.UserName},
				{AnalyticDataNames.HardCount.ToString(), diff},
			};
			// A spend is logged only when the balance went down. With currentHard 100 and a server
			// value of 70, diff is -30 and is logged as is, negative.
			if (diff < 0)
			{
				// HardCount is already in data, so LogCurrency leaves the diff there. This runs
				// before LogSingleEvent, so the spend event lacks the SessionNumber key that the
				// single event then adds to the same dictionary.
				LogSpentHard(diff, AnalyticEvents.SpendHardOnChangeNick, data);
			}
			LogSingleEvent(SingleAnalyticEvents.LimitedChangeNickname, data);
		}

		public static void LogAdditionalCard(BoxType boxType, AdditionalCardDef additionalCard)
		{
			// Each blueprint becomes an anonymous pair of token type and count, and the resulting
			// array is the value logged.
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.BoxType.ToString(), boxType.ToString()},
				{AnalyticDataNames.PowerLevel.ToString(), MetaManager.Instance.MetaData.PowerLevel},
				{AnalyticDataNames.Blueprints.ToString(), additionalCard.Loot.Blueprints.Select(x => new {Token = x.Token.Type, x.Count}).ToArray()},
			};
			LogEvent(AnalyticEvents.AdditionalCardByAd, data);
		}

		public static void LogOpenBox(BoxType boxType, LootDef loot)
		{
			// A null loot still logs, with a null blueprint list and a soft count of 0.
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.BoxType.ToString(), boxType.ToString()},
				{AnalyticDataNames.PowerLevel.ToString(), MetaManager.Instance.MetaData.PowerLevel},
				{AnalyticDataNames.Blueprints.ToString(), loot?.Blueprints.Select(x => new {Token = x.Token.Type, x.Count}).ToArray()},
				{AnalyticDataNames.SoftCount.ToString(), loot?.Soft ?? 0},
			};

			// LogSingleEvent adds SessionNumber to data, so the GetSoftFromBox event that follows
			// carries it too.
			LogSingleEvent(SingleAnalyticEvents.OpenBox, data);
			LogEvent(AnalyticEvents.GetSoftFromBox, data);
		}

		public static void LogSpawnBox(BoxType boxType)
		{
			var prefs = PlayerPreferencesManager.Instance.PlayerPreferences;
			// This is a plain event, so SessionNumber is added by hand here instead of by
			// GetCustomDataForEvent.
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.SessionNumber.ToString(), SessionNumber},
				{AnalyticDataNames.BoxType.ToString(), boxType.ToString()},
				{AnalyticDataNames.CountSpawnedBoxes.ToString(), prefs.CountSpawnedBoxes},
			};
			LogEvent(AnalyticEvents.SpawnBox, data);
		}

		public static void LogGetSoft(long soft, AnalyticEvents customEvent = AnalyticEvents.GetSoft, Dictionary<string, object> data = null)
		{
			// Gain and spend logging differ only in the default event name; the delta is passed on
			// unchanged, with its sign.
			LogCurrency(AnalyticDataNames.SoftCount, soft, customEvent, data);
		}

		public static void LogSpentSoft(long soft, AnalyticEvents customEvent = AnalyticEvents.SpendSoft,
			Dictionary<string, object> data = null)
		{
			LogCurrency(AnalyticDataNames.SoftCount, soft, customEvent, data);
		}

		public static void LogGetHard(long hard, AnalyticEvents customEvent = AnalyticEvents.GetHard, Dictionary<string, object> data = null)
		{
			LogCurrency(AnalyticDataNames.HardCount, hard, customEvent, data);
		}

		public static void LogSpentHard(long hard, AnalyticEvents customEvent = AnalyticEvents.SpendHard, Dictionary<string, object> data = null)
		{
			// Callers pass the raw balance difference here, so a spend arrives as a negative
			// number.
			LogCurrency(AnalyticDataNames.HardCount, hard, customEvent, data);
		}

		public static void LogBuyActionPurchase(ShopBuyUpdatedDef purchaseUpdated, OfferDef offer, long currentSoft, long currentHard)
		{
			// One dictionary gathers the keys for all the events below, and MadePurchases is sent
			// last with whatever they added.
			var data = new Dictionary<string, object> { { AnalyticDataNames.PurchaseId.ToString(), offer.Name } };
			// SoftCount is stored as the signed change, so the LogGetSoft call further down finds
			// the key already present and keeps this value.
			if (purchaseUpdated.PlayerMetaData.Soft != currentSoft)
			{
				data.Add(AnalyticDataNames.SoftCount.ToString(), purchaseUpdated.PlayerMetaData.Soft - currentSoft);
			}
			var spentHard = purchaseUpdated.PlayerMetaData.Hard;
			var diff = spentHard - currentHard;
			if (diff < 0)
			{
				// HardCount isn't in data yet, so LogCurrency adds the negative diff, and the
				// MadePurchases event carries it as well.
				LogSpentHard(diff, AnalyticEvents.SpendHardOnPurchase, data);
			}

			if (purchaseUpdated.PlayerMetaData.Soft != currentSoft)
			{
				LogGetSoft(purchaseUpdated.PlayerMetaData.Soft - currentSoft, AnalyticEvents.GetSoftFromShop, data);
			}

			LogEvent(AnalyticEvents.MadePurchases, data);
		}

		public static void LogBuySkinPurchase(BuySkinDef purchaseUpdated, SkinDef skin, long currentSoft, long currentHard)
		{
			// Follows the same steps as the offer purchase above, keyed by the skin name.
			var data = new Dictionary<string, object> { { AnalyticDataNames.PurchaseId.ToString(), skin.Name } };
			if (purchaseUpdated.PlayerMetaData.Soft != currentSoft)
			{
				data.Add(AnalyticDataNames.SoftCount.ToString(), purchaseUpdated.PlayerMetaData.Soft - currentSoft);
			}
			var spentHard = purchaseUpdated.PlayerMetaData.Hard;
			var diff = spentHard - currentHard;
			if (diff < 0)
			{
				LogSpentHard(diff, AnalyticEvents.SpendHardOnPurchase, data);
			}

			if (purchaseUpdated.PlayerMetaData.Soft != currentSoft)
			{
				LogGetSoft(purchaseUpdated.PlayerMetaData.Soft - currentSoft, AnalyticEvents.GetSoftFromShop, data);
			}

			LogEvent(AnalyticEvents.MadePurchases, data);
		}

		public static void LogMadePurchase(ShopBuyUpdatedDef purchaseUpdated, ShopProductDef product, long currentSoft, long currentHard)
		{
			// Unlike the offer and skin purchases, this handles a hard balance going up as well as
			// going down.
			var data = new Dictionary<string, object> { { AnalyticDataNames.PurchaseId.ToString(), product.Id } };
			if (purchaseUpdated.PlayerMetaData.Soft != currentSoft)
			{
				data.Add(AnalyticDataNames.SoftCount.ToString(), purchaseUpdated.PlayerMetaData.Soft - currentSoft);
			}

			var spentHard = purchaseUpdated.PlayerMetaData.Hard;
			var diff = spentHard - currentHard;
			if (diff < 0)
			{
				LogSpentHard(diff, AnalyticEvents.SpendHardOnPurchase, data);
			}
			else if (diff > 0)
			{
				// Runs only when diff is positive, so Math.Abs returns diff unchanged. With
				// currentHard 50 and a server value of 150, GetHardFromShop logs 100 and HardCount
				// is set to 100.
				LogGetHard(Math.Abs(diff), AnalyticEvents.GetHardFromShop, data);
			}

			if (purchaseUpdated.PlayerMetaData.Soft != currentSoft)
			{
				LogGetSoft(purchaseUpdated.PlayerMetaData.Soft - currentSoft, AnalyticEvents.GetSoftFromShop, data);
			}

			LogEvent(AnalyticEvents.MadePurchases, data);
		}

		public static void LogUpgradeBlueprint(BlueprintDef blueprint, long softSpend)
		{
			// Reports the item of the next level when there is one and falls back to the current
			// item. An Id of 12 is logged as "w12".
			var item = blueprint.GetNextItem() ?? blueprint.Item;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.BlueprinId.ToString(), $"{WeaponPrefix}{item.Id}"},
				{AnalyticDataNames.SoftCount.ToString(), softSpend},
				{AnalyticDataNames.SettingsCountSoftForNextLevel.ToString(), blueprint.CountSoftForNextLevel},
				{AnalyticDataNames.SettingsCountCardForNextLevel.ToString(), blueprint.CountCardForNextLevel},
				{AnalyticDataNames.UsingInSlot.ToString(), blueprint.IsUsing},
			};
			// Adds SessionNumber to data. LogSpentSoft then finds SoftCount already set to
			// softSpend and leaves it.
			LogSingleEvent(SingleAnalyticEvents.UpgradeBlueprints, data);
			LogEvent(AnalyticEvents.GetBlueprint, data);
			LogSpentSoft(softSpend, AnalyticEvents.SpendSoftOnUpgrade, data);
		}

		public static void LogSkipTime(BoxSkipTimeViaAd skipTime, BoxType boxType, long currentHard)
		{
			// The difference is only reported inside the single event; the ad path logs no
			// currency spend.
			var spentHard = skipTime.PlayerMetaData.Hard;
			var diff = spentHard - currentHard;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.BoxType.ToString(), boxType},
				{AnalyticDataNames.HardCount.ToString(), diff},
			};
			LogSingleEvent(SingleAnalyticEvents.SkipTimeByAd, data);
		}

		public static void LogSkipTime(BoxSkipTimeByHardDef skipTimeDef, BoxType boxType, long currentHard)
		{
			var spentHard = skipTimeDef.PlayerMetaData.Hard;
			var diff = spentHard - currentHard;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.BoxType.ToString(), boxType},
				{AnalyticDataNames.HardCount.ToString(), diff},
			};
			// Adds SessionNumber before LogSpentHard reuses the dictionary, which already holds
			// the negative diff as HardCount.
			LogSingleEvent(SingleAnalyticEvents.SkipTimeByHard, data);
			LogSpentHard(diff, AnalyticEvents.SpendHardOnSkipTime, data);
		}

		public static void LogFinishedGame(HiveResults hiveResults, float avgFps)
		{
			// Mixes match results with device facts and the matchmaking mode, which is read from
			// SearchMatchManager at the time of logging.
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.AssembleCount.ToString(), hiveResults.ConsumableReduces.Select(x => new {Id = x.Id, x.Count}).ToArray()},
				{AnalyticDataNames.Experience.ToString(), hiveResults.Exp},
				{AnalyticDataNames.SoftCount.ToString(), hiveResults.Soft},
				{AnalyticDataNames.VictoryPoints.ToString(), hiveResults.Honor},
				{AnalyticDataNames.Rating.ToString(), hiveResults.Rating},
				{AnalyticDataNames.Killer.ToString(), hiveResults.Killer},
				{AnalyticDataNames.BlueprinId.ToString(), hiveResults.ItemId},
				{AnalyticDataNames.Place.ToString(), hiveResults.Place},
				{AnalyticDataNames.HiveId.ToString(), hiveResults.HiveId},
				{AnalyticDataNames.RewardResultsLevelUp.ToString(), hiveResults.RewardResults.LevelUp},
				{AnalyticDataNames.AwerageFps.ToString(), avgFps},
				{AnalyticDataNames.GraphicQuality.ToString(), Quality.Current},
				{AnalyticDataNames.MemorySize.ToString(), SystemInfo.systemMemorySize},
				{AnalyticDataNames.ProcessorCount.ToString(), SystemInfo.processorCount},
				{AnalyticDataNames.ProcessorFrequency.ToString(), SystemInfo.processorFrequency},
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(SearchMatchManager.Instance.FindingMatchMode, SearchMatchManager.Instance.IsRandomCoop)},
			};
			// One dictionary is sent under three event names, so each event carries the full set
			// of match fields.
			LogEvent(AnalyticEvents.FinishedGameResult, data);
			LogEvent(AnalyticEvents.GetSoftFromBattle, data);
			LogEvent(AnalyticEvents.GetExperience, data);
		}

		public static void LogGetDailyReward(UseGiftDef gift)
		{
			var eventName = AnalyticEvents.GetDailyReward;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.DailyRewardDay.ToString(), gift.Reward.Id + 1},
				{AnalyticDataNames.DailyReward.ToString(), gift.Reward.Items.GetAnalyticsText()},
			};
			LogEvent(eventName, data);
		}

		public static void LogSpinWheelDailyReward(TwistWheelDef twistWheelDef)
		{
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.SpinWheel.ToString(), twistWheelDef.Item.Type},
			};
			// Only Soft and Hard items get a count key; every other item type logs just its type.
			if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Soft)
			{
				data.Add(AnalyticDataNames.SoftWheel.ToString(), twistWheelDef.Item.Count);
			}
			else if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Hard)
			{
				data.Add(AnalyticDataNames.HardWheel.ToString(), twistWheelDef.Item.Count);
			}
			LogEvent(AnalyticEvents.WheelSpinDailyReward, data);
		}

		public static void LogGetWheelDailyReward(TwistWheelReward twistWheelDef)
		{
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.SpinWheel.ToString(), twistWheelDef.Item.Type},
			};
			// Uses the same branching as LogSpinWheelDailyReward, applied to the reward type.
			if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Soft)
			{
				data.Add(AnalyticDataNames.SoftWheel.ToString(), twistWheelDef.Item.Count);
			}
			else if (twistWheelDef.Item.Type == WheelItem.WheelItemType.Hard)
			{
				data.Add(AnalyticDataNames.HardWheel.ToString(), twistWheelDef.Item.Count);
			}
			LogEvent(AnalyticEvents.GetWheelDailyReward, data);
		}

		public static void LogGetRewardFromQuest(QuestRevard twistWheelResult)
		{
			var eventName = AnalyticEvents.GetRewardFromQuest;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.QuestReward.ToString(), twistWheelResult.Reward.GetAnalyticsText()},
			};
			LogEvent(eventName, data);
		}

		public static void LogStartAd(AdPlace place)
		{
			var eventName = AnalyticEvents.AdStartVideo;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.AdCountStart.ToString(), ++PrefsStorage.Instance.AdCountStartedWatching},
				{AnalyticDataNames.AdCountViewed.ToString(), PrefsStorage.Instance.AdCountViewed},
				{AnalyticDataNames.AdPlace.ToString(), place},
			};
			LogEvent(eventName, data);
		}

		public static void LogFinishAd(AdPlace place)
		{
			var eventName = AnalyticEvents.AdFinishedVideo;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.AdCountStart.ToString(), PrefsStorage.Instance.AdCountStartedWatching},
				{AnalyticDataNames.AdCountViewed.ToString(), ++PrefsStorage.Instance.AdCountViewed},
				{AnalyticDataNames.AdPlace.ToString(), place},
			};
			LogEvent(eventName, data);
		}

		public static void LogError(string message, string additionalData = null)
		{
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.ErrorMessage.ToString(), message},
			};
			// The AdditionalData key is left out entirely when no extra text is given.
			if (additionalData != null)
			{
				data.Add(AnalyticDataNames.AdditionalData.ToString(), additionalData);
			}
			LogEvent(AnalyticEvents.Error, data);
		}

		public static void LogStartQueue(MatchMode mode, bool isRandom)
		{
			// A new stopwatch replaces any running one, so elapsed times in later loading events
			// count from the most recent queue start.
			loadingStopwatch = new Stopwatch();
			loadingStopwatch.Start();
			var eventName = "Loading_StartQueue";
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(mode, isRandom)},
			};
			LogEvent(eventName, data);
		}

		public static void LogErrorQueue(MatchMode mode, bool isRandom)
		{
			var eventName = "Loading_ErrorQueue";
			var data = new Dictionary<string, object>
			{
				{"stopwatch", FetchStopwatch()},
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(mode, isRandom)},
			};
			LogEvent(eventName, data);
			// Error ends the measured span; any loading event after this reports 0 until the queue
			// starts again.
			TryStopStopwatch();
		}

		public static void LogCancelQueue(MatchMode mode, bool isRandom)
		{
			var eventName = "Loading_CancelQueue";
			var data = new Dictionary<string, object>
			{
				{"stopwatch", FetchStopwatch()},
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(mode, isRandom)},
			};
			LogEvent(eventName, data);
			// Cancel also ends the span, like an error.
			TryStopStopwatch();
		}

		public static void LogStartLoading(MatchMode mode, bool isRandom)
		{
			var eventName = "Loading_StartLoading";
			var data = new Dictionary<string, object>
			{
				{"stopwatch", FetchStopwatch()},
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(mode, isRandom)},
			};
			LogEvent(eventName, data);
		}

		public static void LogPosition(MatchMode mode, bool isRandom)
		{
			var eventName = "Loading_Position";
			var data = new Dictionary<string, object>
			{
				{"stopwatch", FetchStopwatch()},
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(mode, isRandom)},
			};
			LogEvent(eventName, data);
		}

		public static void LogEnterMatch(MatchMode mode, bool isRandom)
		{
			var eventName = "Loading_EnterMatch";
			var data = new Dictionary<string, object>
			{
				{"stopwatch", FetchStopwatch()},
				{AnalyticDataNames.MatchMode.ToString(), GetMatchModeName(mode, isRandom)},
			};
			LogEvent(eventName, data);
			// Entering the match is the normal end of the span that LogStartQueue began.
			TryStopStopwatch();
		}

		private static string GetMatchModeName(MatchMode mode, bool isRandom)
		{
			// FreeForAll logs its enum name; any other mode is reported as "Coop2R" when random
			// and "Coop2F" otherwise.
			if (mode == MatchMode.FreeForAll)
				return mode.ToString();
			return isRandom ? "Coop2R" : "Coop2F";
		}

		private static long FetchStopwatch()
		{
			// Null-safe, so a queue event with no running stopwatch logs 0 and doesn't throw.
			return loadingStopwatch?.ElapsedMilliseconds ?? 0;
		}

		private static void TryStopStopwatch()
		{
			if (loadingStopwatch == null) return;
			loadingStopwatch.Stop();
			// Clearing the field makes a second stop call a no-op and makes FetchStopwatch return
			// 0.
			loadingStopwatch = null;
		}

		private static void LogEvent(AnalyticEvents eventItem, Dictionary<string, object> data = null)
		{
			// The enum member name is used as the event name sent to Amplitude.
			LogEvent(eventItem.ToString(), data);
		}

		private static void LogCurrency(AnalyticDataNames currencyName, long delta, AnalyticEvents customEvent,
			Dictionary<string, object> data = null)
		{
			// Creates a dictionary when none is given; a given one is changed in place and stays
			// changed for the caller.
			data = data ?? new Dictionary<string, object>(1);
			// A currency value the caller already set wins, and the delta is added only when the
			// key is absent.
			if (!data.ContainsKey(currencyName.ToString()))
			{
				data.Add(currencyName.ToString(), delta);
			}
			LogEvent(customEvent, data);
		}

		private static Dictionary<string, object> GetCustomDataForEvent(SingleAnalyticEvents eventsItem, Dictionary<string, object> data = null)
		{
			// Every single event gets SessionNumber; only StartGame also gets the full snapshot of
			// meta data and preferences below.
			data = data ?? new Dictionary<string, object>(1);
			data.Add(AnalyticDataNames.SessionNumber.ToString(), SessionNumber);
			if (eventsItem == SingleAnalyticEvents.StartGame)
			{
				var meta = MetaManager.Instance.MetaData;
				data.Add(AnalyticDataNames.MedKinCount.ToString(), meta.AidKitCount);
				data.Add(AnalyticDataNames.BoxCount.ToString(), meta.Boxes.Count());
				foreach (var box in meta.Boxes.GroupBy(x => x.Type))
				{
					// The key joins the enum name with the box type, so a count is added for each
					// box type the player owns.
					data.Add($"{AnalyticDataNames.BoxCount}{box.Key}", box.Count());
				}
				foreach (var card in meta.Cards)
				{
					// One key per card, built from the prefix and the item Id, or "null" when
					// there is no item. Two cards that give the same key make Add throw.
					data.Add($"{AnalyticDataNames.BlueprintCount}{WeaponPrefix}{(card.Item != null ? card.Item.Id : "null")}", card.Count);
				}
				data.Add(AnalyticDataNames.CountGameSave.ToString(), meta.CountGameSave);
				data.Add(AnalyticDataNames.Experience.ToString(), meta.Experience);
				data.Add(AnalyticDataNames.GameCount.ToString(), meta.GameCount);
				data.Add(AnalyticDataNames.HardCount.ToString(), meta.Hard);
				data.Add(AnalyticDataNames.Health.ToString(), meta.Health);
				data.Add(AnalyticDataNames.Level.ToString(), meta.Level);
				data.Add(AnalyticDataNames.NextBoxType.ToString(), meta.NextBoxType);
				data.Add(AnalyticDataNames.PowerLevel.ToString(), meta.PowerLevel);
				data.Add(AnalyticDataNames.PowerPoints.ToString(), meta.PowerPoints);
				data.Add(AnalyticDataNames.RceivedPoints.ToString(), meta.RceivedPoints);
				data.Add(AnalyticDataNames.SoftCount.ToString(), meta.Soft);
				data.Add(AnalyticDataNames.VictoryPoints.ToString(), meta.VictoryPoints);
				data.Add(AnalyticDataNames.Head.ToString(), meta.Head);
				data.Add(AnalyticDataNames.Legs.ToString(), meta.Legs);
				data.Add(AnalyticDataNames.Body.ToString(), meta.Body);
				data.Add(AnalyticDataNames.UserName.ToString(), meta.UserName);
				var prefs = PlayerPreferencesManager.Instance.PlayerPreferences;
				data.Add(AnalyticDataNames.AudioEffects.ToString(), PrefsStorage.Instance.EffectsEnabled);
				data.Add(AnalyticDataNames.NewItems.ToString(), prefs.NewItems);
				data.Add(AnalyticDataNames.SlotsIds.ToString(), prefs.SlotsIds.ToArray());
				data.Add(AnalyticDataNames.Sound.ToString(), PrefsStorage.Instance.SoundEnabled);
				data.Add(AnalyticDataNames.Effects.ToString(), PrefsStorage.Instance.EffectsEnabled);
				data.Add(AnalyticDataNames.CountFinishedGame.ToString(), prefs.CountFinishedGame);
			}
			return data;
		}

		private static void LogEvent(string eventName, Dictionary<string, object> data = null)
		{
			// The debug echo is passed as a callback, so GetString is called only when
			// WxDebug.Apply invokes it; the Amplitude call below runs either way.
			WxDebug.Apply(() =>
			{
				WxLogger.Info($"Amplitude eventName: {eventName}, data {GetString(data)}");
			});
			Amplitude.Instance.logEvent(eventName, data);
		}

		private static string GetString(Dictionary<string, object> data)
		{
			var builder = new StringBuilder();
			if (data == null)
			{
				builder.Append("null dictionary");
			}
			else if (data.Count == 0)
			{
				builder.Append("empty dictionary");
			}
			else
			{
				foreach (var keyValuePair in data)
				{
					// Each pair is written as {key,value} followed by a comma, with null values
					// shown as the text null.
					builder.Append($"{{{keyValuePair.Key},{keyValuePair.Value ?? "null"}}},");
				}
			}
			// Strips the trailing commas, so A=1 and B=null produce "{A,1},{B,null}".
			return builder.ToString().TrimEnd(",".ToCharArray());
		}

		private static void SetUserProperties()
		{
			// Reached only through UpdateUserDataIfNeeded, which checks that the client is started
			// and the account is authorized.
			var meta = MetaManager.Instance.MetaData;
			var prefs = PlayerPreferencesManager.Instance.PlayerPreferences;
			var account = AuthorizationManager.Instance.CurrentAccount;
			var instance = Amplitude.Instance;
			var data = new Dictionary<string, object>
			{
				{AnalyticDataNames.AccauntId.ToString(), account.Id},
				{AnalyticDataNames.AccauntType.ToString(), account.AccountType},
				{AnalyticDataNames.GameCount.ToString(), meta.GameCount},
				{AnalyticDataNames.ReceivedPoints.ToString(), meta.RceivedPoints},
				{AnalyticDataNames.Level.ToString(), meta.Level},
				{AnalyticDataNames.Experience.ToString(), meta.Experience},
				{AnalyticDataNames.NicknameChangeCount.ToString(), meta.NicknameChangeCount},
				{AnalyticDataNames.PowerLevel.ToString(), meta.PowerLevel},
				{AnalyticDataNames.PowerPoints.ToString(), meta.PowerPoints},
				{AnalyticDataNames.CountFinishedGame.ToString(), prefs.CountFinishedGame},
				{AnalyticDataNames.CountSpawnedBoxes.ToString(), prefs.CountSpawnedBoxes},
				{AnalyticDataNames.SoftCount.ToString(), meta.Soft},
				{AnalyticDataNames.HardCount.ToString(), meta.Hard},
				{AnalyticDataNames.SessionNumber.ToString(), SessionNumber},
			};
			// All properties go to Amplitude in one call, taken from the current meta data,
			// preferences and account.
			instance.setUserProperties(data);
		}

		public static void LogShowTutorial()
		{
			// Shares LogSingleEvent's once-ever behaviour and adds only SessionNumber.
			LogSingleEvent(SingleAnalyticEvents.ShowTutorial);
		}

		public static void LogCloseTutorial()
		{
			LogSingleEvent(SingleAnalyticEvents.CloseTutorial);
		}
	}
}
