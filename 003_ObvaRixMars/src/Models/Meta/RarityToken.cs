/*
 * Lists the RarityToken values, from Medkit and Frame through Common to Legendary.
 */
namespace ObvaRix.Mars.Models.Meta
{
	public enum RarityToken
	{
		Medkit,
		Frame,
		Common,
		Uncommon,
		Rare,
		Legendary
	}
}
