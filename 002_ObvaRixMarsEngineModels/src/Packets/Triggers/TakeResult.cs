namespace ObvaRix.Mars.Engine.Models.Packets.Triggers {
	/// <summary>
	/// Values for Take.Result, as the engine's take reducer reports them.
	/// </summary>
	public static class TakeResult {
		public const byte Owned = 0;
		public const byte Full = 2;
		public const byte Weapon = 3;
		public const byte Armor = 4;
	}
}
