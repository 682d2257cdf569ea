/*
 * Lists the kinds of loot a box can yield: Soft, Card or Tocken.
 */
namespace ObvaRix.Mars.Models.Meta.BoxOpenening
{
	public enum LootItemType
	{
		Soft,
		Card,
		Tocken
	}
}
