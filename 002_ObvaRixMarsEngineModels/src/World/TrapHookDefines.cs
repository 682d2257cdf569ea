/*
 * Name prefix "wx:traphook:" for trap hooks in the world.
 */
namespace ObvaRix.Mars.Engine.Models.World {
	public static class TrapHookDefines {
		public const string NamePrefix = "wx:traphook:";
	}
}
