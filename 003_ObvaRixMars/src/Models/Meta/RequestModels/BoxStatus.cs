/*
 * Lists a box's states: Lock, Processing and Unlock.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public enum BoxStatus
	{
		Lock,
		Processing,
		Unlock
	}
}
