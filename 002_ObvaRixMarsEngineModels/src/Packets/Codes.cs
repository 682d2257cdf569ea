/*
 * Byte codes naming packet kinds, grouped by range: identity and motion from 1, item actions at 9
 * and 16–24, combat from 32, wrapper and results at 48–49, and triggers at 80–89 and 96–102. Each
 * value here is distinct.
 */
namespace ObvaRix.Mars.Engine.Models.Packets {
	public static class Codes {
		public const byte Identity = 1;
		public const byte Position = 2;
		public const byte Rotation = 3;
		public const byte Orientation = 4;
		public const byte Confirm = 5;

		public const byte Take = 9;

		public const byte Drop = 16;
		public const byte Equip = 17;
		public const byte Consume = 18;
		public const byte Throw = 19;
		public const byte Trap = 20;
		public const byte Explode = 21;
		public const byte Assemble = 22;
		public const byte Spray = 23;
		public const byte Disarm = 24;

		/// <summary>
		/// ProjectilesBuffer shares its name with the packet class that carries an array of
		/// Projectile entries.
		/// </summary>
		public const byte ProjectilesBuffer = 32;
		public const byte Melee = 33;
		public const byte Squeeze = 34;

		public const byte FrameWrapper = 48;

		public const byte HiveResults = 49;

		// triggers
		public const byte StartTrigger = 80;
		public const byte EndTrigger = 81;
		public const byte StageTrigger = 82;
		public const byte WaveTrigger = 83;
		public const byte DeathTrigger = 84;
		public const byte KillTrigger = 85;
		public const byte ThrowTrigger = 86;
		public const byte ExplodeTrigger = 87;
		public const byte ConsumeTrigger = 88;
		public const byte AssembleTrigger = 89;

		/// <summary>
		/// Several codes in this block share names with the item action codes above, such as Take,
		/// Spray, Trap and Disarm.
		/// </summary>
		public const byte ProjectileTrigger = 96;
		public const byte NoclipTrigger = 97;
		public const byte TakeTrigger = 99;
		public const byte SprayTrigger = 100;
		public const byte TrapTrigger = 101;
		public const byte DisarmTrigger = 102;
	}
}
