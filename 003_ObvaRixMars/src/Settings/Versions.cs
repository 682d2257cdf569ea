/*
 * Holds one compile-time string constant giving a build version and platform.
 */
namespace ObvaRix.Mars.Settings
{
	public static class Versions
	{
		public const string Generated = "0.10.4-104 (Android)";
	}
}
