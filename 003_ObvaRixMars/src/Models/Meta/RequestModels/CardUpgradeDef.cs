/*
 * Adds no fields to BaseAuthResult; its private constructor keeps outside code from creating it.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class CardUpgradeDef : BaseAuthResult
	{
		private CardUpgradeDef()
		{
		}
	}
}
