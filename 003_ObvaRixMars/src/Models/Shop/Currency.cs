/*
 * Lists the currencies a shop product can be priced in.
 */
namespace ObvaRix.Mars.Models.Shop
{
	public enum Currency
	{
		Hard,
		Real
	}
}
