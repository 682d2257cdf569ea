/*
 * Translates between TokenType values, their six-digit string IDs, the display names passed
 * through _.GetString, and a WeaponType category, using three tables filled once in the static
 * constructor. The runtime finishes that constructor before any member of the class is used, so
 * every lookup sees complete tables. IdsDictionary is read in both directions:
 * GetCardTypeFromString does a keyed lookup from string to token, and GetId scans its values to go
 * back. GetAllRootBlueprints walks the same table, so it yields one blueprint per registered ID.
 */
using System.Collections.Generic;
using System.Linq;

using ObvaRix.Mars.Util;
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Models.Meta
{
	public static class TokenTypeExtensions
	{
		/// <summary>
		/// Keys are ID strings and each TokenType appears as a value at most once, so the reverse
		/// lookup in GetId finds a single entry. TokenType.None has no ID here.
		/// </summary>
		private static readonly Dictionary<string, TokenType> IdsDictionary;

		public static string GetId(this TokenType tokenType)
		{
			// Linear scan over the 30 entries. First throws InvalidOperationException when the
			// token has no ID, for example TokenType.None.
			return IdsDictionary.First(x => x.Value == tokenType).Key;
		}

		public static TokenType GetCardTypeFromString(string stringCardType)
		{
			TokenType result;
			// On an unknown string the miss is logged and result keeps default(TokenType), the
			// enum's zero value, so callers get a value rather than an exception. A null string
			// makes TryGetValue throw ArgumentNullException.
			if (!IdsDictionary.TryGetValue(stringCardType, out result))
			{
				WxLogger.Err(string.Format("do not have a token ID '{0}'", stringCardType));
			}
			return result;
		}

		/// <summary>
		/// Holds 31 entries: every token in IdsDictionary plus TokenType.None, which is named
		/// "Empty slot".
		/// </summary>
		private static readonly Dictionary<TokenType, string> WeaponTokenNamesDictionary;

		public static string GetLocalizationName(this TokenType tokenType)
		{
			// The indexer throws KeyNotFoundException for a token that has no entry in the names
			// table.
			return WeaponTokenNamesDictionary[tokenType];
		}

		/// <summary>
		/// TokenType.None is not in this table, so GetWeaponType(TokenType.None) throws
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<TokenType, WeaponType> WeaponTypeDictionary;

		public static WeaponType GetWeaponType(this TokenType tokenType)
		{
			return WeaponTypeDictionary[tokenType];
		}

		public static BlueprintDef[] GetAllRootBlueprints()
		{
			// Produces 30 blueprints, one per ID key, each passed as the key string to
			// BlueprintDef.GetUnAvalibleCard.
			return IdsDictionary.Select(x => BlueprintDef.GetUnAvalibleCard(x.Key)).ToArray();
		}

		/// <summary>
		/// Add throws on a duplicate key, and an exception in a static constructor surfaces as
		/// TypeInitializationException on first use of the class. A new weapon therefore needs
		/// exactly one entry in each of the three tables. If it is missing from the names table or
		/// the weapon-type table, GetLocalizationName or GetWeaponType throws for it.
		/// </summary>
		static TokenTypeExtensions()
		{
			var idsDictionary = new Dictionary<string, TokenType>();
			idsDictionary.Add("100101", TokenType.PistolRevolver);
			idsDictionary.Add("100701", TokenType.SmgUZI);
			idsDictionary.Add("100601", TokenType.ShotgunsawOff);
			idsDictionary.Add("101401", TokenType.SniperRifleVSS);
			idsDictionary.Add("100401", TokenType.ShotgunbreakAction);
			idsDictionary.Add("101001", TokenType.AssaultRiflem16);
			idsDictionary.Add("101601", TokenType.MachinegunMG42);
			idsDictionary.Add("100201", TokenType.PistolPM);
			idsDictionary.Add("101301", TokenType.SniperRifleScout);
			idsDictionary.Add("101201", TokenType.AssaultRifleAK);
			idsDictionary.Add("100801", TokenType.SmgMP5);
			idsDictionary.Add("101701", TokenType.MachinegunRPK);
			idsDictionary.Add("101101", TokenType.AssaultRifleSCAR);
			idsDictionary.Add("100501", TokenType.ShotgunsemiAuto);
			idsDictionary.Add("101501", TokenType.SniperRifleAWP);
			idsDictionary.Add("100301", TokenType.PistolDE);
			idsDictionary.Add("100901", TokenType.SmgTompson);
			idsDictionary.Add("101801", TokenType.Machinegun50BMG);
			idsDictionary.Add("101901", TokenType.PistolGlock19);
			idsDictionary.Add("102001", TokenType.PistolLuger);
			idsDictionary.Add("102101", TokenType.ShotgunBoomstick);
			idsDictionary.Add("102201", TokenType.ShotgunFabarm12);
			idsDictionary.Add("102301", TokenType.SmgPP2000);
			idsDictionary.Add("102401", TokenType.SmgVector);
			idsDictionary.Add("102501", TokenType.AssaultRifleTKB408);
			idsDictionary.Add("102601", TokenType.AssaultRifleHCAR);
			idsDictionary.Add("102701", TokenType.SniperRifleVal);
			idsDictionary.Add("102801", TokenType.SniperRifleHK241);
			idsDictionary.Add("102901", TokenType.MachinegunLewis);
			idsDictionary.Add("103001", TokenType.MachinegunL86);
			IdsDictionary = idsDictionary;

			var dictionary = new Dictionary<TokenType, string>();
			// Each name goes through _.GetString once, at type initialization, so the stored
			// strings stay fixed for the rest of the run.
			dictionary.Add(TokenType.None, _.GetString("Empty slot"));
			dictionary.Add(TokenType.PistolRevolver, _.GetString("Lawson LW-29"));
			dictionary.Add(TokenType.SmgUZI, _.GetString("IDE Ez-E 9mm"));
			dictionary.Add(TokenType.ShotgunsawOff, _.GetString("CombiArms HACC-12"));
			dictionary.Add(TokenType.SniperRifleVSS, _.GetString("Mosin M1891 Mk.5"));
			dictionary.Add(TokenType.ShotgunbreakAction, _.GetString("Bloomberg 600"));
			dictionary.Add(TokenType.AssaultRiflem16, _.GetString("Arma AR15"));
			dictionary.Add(TokenType.MachinegunMG42, _.GetString("IDE M228 5.56"));
			dictionary.Add(TokenType.PistolPM, _.GetString("Taiga MP-884"));
			dictionary.Add(TokenType.SniperRifleScout, _.GetString("Messer&Krieg LSR-10"));
			dictionary.Add(TokenType.AssaultRifleAK, _.GetString("AK-420"));
			dictionary.Add(TokenType.SmgMP5, _.GetString("Messer&Krieg T-50"));
			dictionary.Add(TokenType.MachinegunRPK, _.GetString("Taiga M99"));
			dictionary.Add(TokenType.AssaultRifleSCAR, _.GetString("CombiArms SFAR-N"));
			dictionary.Add(TokenType.ShotgunsemiAuto, _.GetString("Taiga C-20 M"));
			dictionary.Add(TokenType.SniperRifleAWP, _.GetString("Neotech .308 ASR"));
			dictionary.Add(TokenType.PistolDE, _.GetString("IDE Falcon"));
			dictionary.Add(TokenType.SmgTompson, _.GetString("Lawson LW-1945"));
			dictionary.Add(TokenType.Machinegun50BMG, _.GetString("CombiArms M3"));
			dictionary.Add(TokenType.PistolGlock19, _.GetString("VX Ballistics FP-18"));
			dictionary.Add(TokenType.PistolLuger, _.GetString("Borchardt M1898"));
			dictionary.Add(TokenType.ShotgunBoomstick, _.GetString("OIW-2800-SA"));
			dictionary.Add(TokenType.ShotgunFabarm12, _.GetString("Wellington FA12-S"));
			dictionary.Add(TokenType.SmgPP2000, _.GetString("VX Ballistics PP-2007"));
			dictionary.Add(TokenType.SmgVector, _.GetString("MP7 Arrowhead"));
			dictionary.Add(TokenType.AssaultRifleTKB408, _.GetString("Taiga MCB-400"));
			dictionary.Add(TokenType.AssaultRifleHCAR, _.GetString("Neotech M4 Avalanche"));
			dictionary.Add(TokenType.SniperRifleVal, _.GetString("IDE SSR-1 9mm"));
			dictionary.Add(TokenType.SniperRifleHK241, _.GetString("Arma AHW-351"));
			dictionary.Add(TokenType.MachinegunLewis, _.GetString("Lewis M1913"));
			dictionary.Add(TokenType.MachinegunL86, _.GetString("Neotech Z82"));
			WeaponTokenNamesDictionary = dictionary;

			// Every token with an ID gets a category, five each for Pistol, Shotgun, Smg, Assault,
			// Sniper and Machinegun.
			var weaponTypeDictionary = new Dictionary<TokenType, WeaponType>();
			weaponTypeDictionary.Add(TokenType.PistolRevolver, WeaponType.Pistol);
			weaponTypeDictionary.Add(TokenType.PistolPM, WeaponType.Pistol);
			weaponTypeDictionary.Add(TokenType.PistolDE, WeaponType.Pistol);
			weaponTypeDictionary.Add(TokenType.ShotgunbreakAction, WeaponType.Shotgun);
			weaponTypeDictionary.Add(TokenType.ShotgunsemiAuto, WeaponType.Shotgun);
			weaponTypeDictionary.Add(TokenType.ShotgunsawOff, WeaponType.Shotgun);
			weaponTypeDictionary.Add(TokenType.SmgUZI, WeaponType.Smg);
			weaponTypeDictionary.Add(TokenType.SmgMP5, WeaponType.Smg);
			weaponTypeDictionary.Add(TokenType.SmgTompson, WeaponType.Smg);
			weaponTypeDictionary.Add(TokenType.AssaultRiflem16, WeaponType.Assault);
			weaponTypeDictionary.Add(TokenType.AssaultRifleSCAR, WeaponType.Assault);
			weaponTypeDictionary.Add(TokenType.AssaultRifleAK, WeaponType.Assault);
			weaponTypeDictionary.Add(TokenType.SniperRifleScout, WeaponType.Sniper);
			weaponTypeDictionary.Add(TokenType.SniperRifleVSS, WeaponType.Sniper);
			weaponTypeDictionary.Add(TokenType.SniperRifleAWP, WeaponType.Sniper);
			weaponTypeDictionary.Add(TokenType.MachinegunMG42, WeaponType.Machinegun);
			weaponTypeDictionary.Add(TokenType.MachinegunRPK, WeaponType.Machinegun);
			weaponTypeDictionary.Add(TokenType.Machinegun50BMG, WeaponType.Machinegun);
			weaponTypeDictionary.Add(TokenType.PistolGlock19, WeaponType.Pistol);
			weaponTypeDictionary.Add(TokenType.PistolLuger, WeaponType.Pistol);
			weaponTypeDictionary.Add(TokenType.ShotgunBoomstick, WeaponType.Shotgun);
			weaponTypeDictionary.Add(TokenType.ShotgunFabarm12, WeaponType.Shotgun);
			weaponTypeDictionary.Add(TokenType.SmgPP2000, WeaponType.Smg);
			weaponTypeDictionary.Add(TokenType.SmgVector, WeaponType.Smg);
			weaponTypeDictionary.Add(TokenType.AssaultRifleTKB408, WeaponType.Assault);
			weaponTypeDictionary.Add(TokenType.AssaultRifleHCAR, WeaponType.Assault);
			weaponTypeDictionary.Add(TokenType.SniperRifleVal, WeaponType.Sniper);
			weaponTypeDictionary.Add(TokenType.SniperRifleHK241, WeaponType.Sniper);
			weaponTypeDictionary.Add(TokenType.MachinegunLewis, WeaponType.Machinegun);
			weaponTypeDictionary.Add(TokenType.MachinegunL86, WeaponType.Machinegun);
			WeaponTypeDictionary = weaponTypeDictionary;
		}
	}
}
