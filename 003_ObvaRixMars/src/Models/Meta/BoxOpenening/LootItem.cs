/*
 * One loot entry from a box: its type, its count and, for tokens, a blueprint.
 */
namespace ObvaRix.Mars.Models.Meta.BoxOpenening
{
	public class LootItem
	{
		public LootItem()
		{

		}

		public LootItemType LootType { get; set; }

		public long Count { get; set; }

		public RequestModels.BlueprintDef Blueprint { get; set; }

	}
}
