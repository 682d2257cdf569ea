/*
 * Party description: its Id, the players' strings read from the JSON key "string", the creation
 * time and a match id.
 */
using System;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
	public class PartyObject : IJsonSerializable
	{
		public PartyObject(){}

		[JsonProperty("id")]
		public string Id {get; private set;}

		[JsonProperty("string")] 
		public string[] Players {get; private set;}

		[JsonProperty("createAt")]
		public DateTime CreateAt { get; private set; }

		[JsonProperty("matchId")]
		public string MatchId { get; private set; }
	}
}
