/*
 * Loot listed in a reply, which GetLoots turns into LootItem entries: soft first and only when
 * above zero, then one token item per card.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta.BoxOpenening;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Models.Meta
{
	public class LootDef : IJsonSerializable
	{
		
		private LootDef()
		{
		}	
		
		[JsonProperty("soft")] 
		public int Soft { get; private set; }	

		[JsonProperty("cards")] 
		private IEnumerable<BlueprintDef> Cards { get; set; }			 

		[JsonIgnore]
		public IEnumerable<BlueprintDef> Blueprints
		{
			// Cards with a null Item are dropped, and a new array is built on each read.
			get { return Cards.Where(x=>!(null == x.Item)).ToArray();}
		}

		public List<LootItem> GetLoots()
		{
			var obj = this;
			var loots = new List<LootItem>();

			if (obj.Soft > 0)
			{
				var soft = new LootItem()
				{
					LootType  = LootItemType.Soft,
					Count = obj.Soft
				};

				loots.Add(soft);
			}

			foreach (var tokens in obj.Blueprints)
			{
				// Matches the card in the current metadata by token; if none matches, Blueprint
				// stays null.
				var metaCard = MetaManager.Instance.MetaData.Cards.FirstOrDefault(x => x.Token == tokens.Token);
				var item = new LootItem 
				{ 
					LootType = LootItemType.Tocken, 
					Count = tokens.Count,
					Blueprint = metaCard
				};
				loots.Add(item);
			}
			return loots;
		}
	}
}
