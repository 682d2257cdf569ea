/*
 * Maps the six WeaponType categories to display strings built once in the static constructor.
 * GetWeaponName throws KeyNotFoundException for any WeaponType value outside those six.
 */
using System.Collections.Generic;

using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta
{
	public static class WeaponTypeExtensions
	{
		private static readonly Dictionary<WeaponType, string> weaponNamesTypeDictionary;

		public static string GetWeaponName(this WeaponType tokenType)
		{
			return weaponNamesTypeDictionary[tokenType];
		}

		static WeaponTypeExtensions()
		{
			var dictionary = new Dictionary<WeaponType, string>();
			// ToUpper() without arguments upper-cases using the current culture, applied to the
			// result of _.GetString.
			dictionary.Add(WeaponType.Pistol, _.GetString("Pistol").ToUpper());
			dictionary.Add(WeaponType.Shotgun, _.GetString("Shotgun").ToUpper());
			dictionary.Add(WeaponType.Smg, _.GetString("Smg").ToUpper());
			dictionary.Add(WeaponType.Assault, _.GetString("Assault rifle").ToUpper());
			dictionary.Add(WeaponType.Sniper, _.GetString("Sniper rifle").ToUpper());
			dictionary.Add(WeaponType.Machinegun, _.GetString("Machine Gun").ToUpper());
			weaponNamesTypeDictionary = dictionary;
		}
	}
}
