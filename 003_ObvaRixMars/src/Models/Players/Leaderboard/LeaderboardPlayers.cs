/*
 * Response shapes for leaderboard data: a list of players, each extending PlayerMetaDataDef with
 * ranking fields, and one player's position with its date. Setters are private, so values come
 * only from JSON through the JsonProperty-marked properties.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using ObvaRix.Mars.Models.Meta;

// ReSharper disable once CheckNamespace
namespace ObvaRix.Mars.Models.Players.Leaderboard
{
	public class LeaderboardPlayerDef : PlayerMetaDataDef
	{
		/// <summary>
		/// Index and SearchParam are JsonIgnore, so they are never read from or written to JSON and
		/// stay at their defaults until client code sets them.
		/// </summary>
		[JsonIgnore]
		public int Index { get; set; }

		[JsonIgnore]
		public string SearchParam { get; set; }

		[JsonProperty("lastUpdate")]
		public DateTime LastUpdate { get; private set; }

		/// <summary>
		/// Elements are typed as object, so each role keeps whatever shape the deserializer gives
		/// it.
		/// </summary>
		[JsonProperty("roles")]
		public List<object> Roles { get; private set; }

		[JsonProperty("version")]
		public int Version { get; private set; }

		[JsonProperty("loopIndex")]
		public int LoopIndex { get; private set; }

		[JsonProperty("countryCode")]
		public string CountryCode { get; private set; }

		[JsonProperty("weekRatingPoints")]
		public int WeekRatingPoints { get; private set; }
	}

	public class LeaderboardPlayersDef : IJsonSerializable
	{
		private LeaderboardPlayersDef()
		{
		}

		[JsonProperty("players")]
		public LeaderboardPlayerDef[] Players { get; private set; }
	}

	public class PlayerPositionDef : IJsonSerializable
	{
		private PlayerPositionDef()
		{
		}

		[JsonProperty("position")]
		public int Position { get; private set; }

		[JsonProperty("date")]
		public DateTime Date { get; private set; }
	}
}
