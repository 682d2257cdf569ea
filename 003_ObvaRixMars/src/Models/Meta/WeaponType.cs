using System;

namespace ObvaRix.Mars.Models.Meta
{
	/// <summary>
	/// Weapon classes as flags, so a filter can hold several; All holds every class.
	/// </summary>
	[Flags]
	public enum WeaponType
	{
		Pistol = 1,
		Shotgun = 2,
		Smg = 4,
		Assault = 8,
		Sniper = 16,
		Machinegun = 32,
		All = Pistol | Shotgun | Smg | Assault | Sniper | Machinegun
	}
}
