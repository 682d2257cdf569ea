/*
 * Shop offer list read from JSON. Each OfferDef carries its name, cohorts, durability, repetition,
 * cost, currency, timing fields, content items and an optional ActionDef. The currency arrives as
 * a string in a private property and is turned into a Currency only when read. Setters are
 * private, so values come from deserialization alone.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Shop
{
	public class OfferDef : IJsonSerializable
	{
		private OfferDef()
		{
		}

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("cohorts")]
		public List<string> Cohorts { get; private set; }

		/// <summary>
		/// Non-nullable here, unlike in ActionDef, so a missing "durability" reads as 0.
		/// </summary>
		[JsonProperty("durability")]
		public long Durability { get; private set; }

		[JsonProperty("repetition")]
		public int Repetition { get; private set; }

		[JsonProperty("cost")]
		public int Cost { get; private set; }

		/// <summary>
		/// Looked up again on every read. An unknown string throws KeyNotFoundException, and a
		/// missing "currency" key leaves CurrencyType null, which makes the lookup throw
		/// ArgumentNullException.
		/// </summary>
		public Currency Currency
		{
			get { return CurrencyExtensions.GetCurrencyFromString(CurrencyType); }
		}

		/// <summary>
		/// Private, but its JsonProperty attribute still lets the deserializer fill it.
		/// </summary>
		[JsonProperty("currency")]
		private string CurrencyType { get; set; }

		[JsonProperty("items")]
		public OfferContentItem[] Items { get; private set; }

		/// <summary>
		/// StartDate and FinishDate are nullable, so an offer without dates keeps null.
		/// </summary>
		[JsonProperty("startDate")]
		public DateTime? StartDate { get; private set; }

		[JsonProperty("finishDate")]
		public DateTime? FinishDate { get; private set; }

		[JsonProperty("timeLeft")]
		public long? TimeLeft { get; private set; }

		[JsonProperty("action")]
		public ActionDef Action { get; private set; }

		/// <summary>
		/// One content entry of an offer: an item name and how many of it.
		/// </summary>
		public class OfferContentItem : IJsonSerializable
		{
			private OfferContentItem()
			{
			}

			[JsonProperty("name")]
			public string Name { get; private set; }

			[JsonProperty("count")]
			public int Count { get; private set; }
		}
	}

	public class OffersDef : IJsonSerializable
	{
		private OffersDef()
		{
		}

		[JsonProperty("offers")]
		public OfferDef[] Offers { get; private set; }
	}
}
