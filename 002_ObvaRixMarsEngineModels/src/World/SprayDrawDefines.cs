/*
 * Name prefix "wx:spray:" for spray drawings in the world.
 */
namespace ObvaRix.Mars.Engine.Models.World {
	public static class SprayDrawDefines {
		public const string NamePrefix = "wx:spray:";
	}
}
