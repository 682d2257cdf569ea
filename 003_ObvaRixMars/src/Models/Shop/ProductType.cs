/*
 * Lists the kinds of shop product, with None meaning no type.
 */
namespace ObvaRix.Mars.Models.Shop
{
	public enum ProductType
	{
		None,
		Currency,
		Inapp,
		Consumable,
		Chest,
		Token,
		Actions
	}
}
