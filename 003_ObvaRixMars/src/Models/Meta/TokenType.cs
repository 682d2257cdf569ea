namespace ObvaRix.Mars.Models.Meta
{
	/// <summary>
	/// The weapon cards; None, the default, stands for an unknown id.
	/// </summary>
	public enum TokenType
	{
		None,
		PistolRevolver,
		PistolPM,
		PistolDE,
		PistolGlock19,
		PistolLuger,
		SmgUZI,
		SmgMP5,
		SmgTompson,
		SmgPP2000,
		SmgVector,
		ShotgunsawOff,
		ShotgunbreakAction,
		ShotgunsemiAuto,
		ShotgunBoomstick,
		ShotgunFabarm12,
		AssaultRiflem16,
		AssaultRifleAK,
		AssaultRifleSCAR,
		AssaultRifleTKB408,
		AssaultRifleHCAR,
		SniperRifleVSS,
		SniperRifleScout,
		SniperRifleAWP,
		SniperRifleVal,
		SniperRifleHK241,
		MachinegunMG42,
		MachinegunRPK,
		Machinegun50BMG,
		MachinegunLewis,
		MachinegunL86
	}
}
