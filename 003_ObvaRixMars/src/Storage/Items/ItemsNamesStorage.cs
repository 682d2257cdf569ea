/*
 * Static lookup tables that turn item root ids, type keys and frame ids into localized display
 * names. Every name passes through _.GetString once, when the class is first used, and is kept for
 * the life of the program. Each getter returns an empty string for a null id and otherwise indexes
 * its dictionary directly, so an id missing from the table throws KeyNotFoundException.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Storage.Items
{
    public static class ItemsNamesStorage
    {
        /// <summary>
        /// Keyed by root id: the three single entries, the frame ids and the individual weapon
        /// models each map to one display name.
        /// </summary>
        private static readonly Dictionary<string, string> ItemsNames =
            new Dictionary<string, string>
            {
                {"2000", _.GetString("Medkit")},
                {"3000", _.GetString("Grenade")},
                {"4000", _.GetString("Trap")},

                //frame
                {"1101", _.GetString("Pistol Frame")},
                {"1104", _.GetString("Shotgun Frame")},
                {"1106", _.GetString("SMG Frame")},
                {"1102", _.GetString("Assault Frame")},
                {"1103", _.GetString("Sniper Frame")},
                {"1105", _.GetString("Machine Gun Frame")},

                {"100101", _.GetString("Lawson LW-29")},
                {"100701", _.GetString("IDE Ez-E 9mm")},
                {"100601", _.GetString("CombiArms HACC-12")},
                {"101401", _.GetString("Mosin M1891 Mk.5")},
                {"100401", _.GetString("Bloomberg 600")},
                {"101001", _.GetString("Arma AR15")},
                {"101601", _.GetString("IDE M228 5.56")},
                {"100201", _.GetString("Taiga MP-884")},
                {"101301", _.GetString("Messer&Krieg LSR-10")},
                {"101201", _.GetString("AK-420")},
                {"100801", _.GetString("Messer&Krieg T-50")},
                {"101701", _.GetString("Taiga M99")},
                {"101101", _.GetString("CombiArms SFAR-N")},
                {"100501", _.GetString("Taiga C-20 M")},
                {"101501", _.GetString("Neotech .308 ASR")},
                {"100301", _.GetString("IDE Falcon")},
                {"100901", _.GetString("Lawson LW-1945")},
                {"101801", _.GetString("CombiArms M3")},
                {"101901", _.GetString("VX Ballistics FP-18")},
                {"102001", _.GetString("Borchardt M1898")},
                {"102101", _.GetString("OIW-2800-SA")},
                {"102201", _.GetString("Wellington FA12-S")},
                {"102301", _.GetString("VX Ballistics PP-2007")},
                {"102401", _.GetString("MP7 Arrowhead")},
                {"102501", _.GetString("Taiga MCB-400")},
                {"102601", _.GetString("Neotech M4 Avalanche")},
                {"102701", _.GetString("IDE SSR-1.9mm")},
                {"102801", _.GetString("Arma AHW-351")},
                {"102901", _.GetString("Lewis M1913")},
                {"103001", _.GetString("Neotech Z82")}
            };

        /// <summary>
        /// Keyed by type strings such as "sniper-rifle" or "asm", not by numeric ids; the words
        /// match those FrameTypesNames gives for the same classes.
        /// </summary>
        private static readonly Dictionary<string, string> TypesNames =
            new Dictionary<string, string>
            {
                {"pistol", _.GetString("Pistol")},
                {"shotgun", _.GetString("Shotgun")},
                {"smg", _.GetString("SMG")},
                {"asm", _.GetString("Assault")},
                {"sniper-rifle", _.GetString("Sniper")},
                {"machine-gun", _.GetString("Machine Gun")},
                {"medkit", _.GetString("Consumable")},
                {"grenade", _.GetString("Throwable")},
                {"trap", _.GetString("Trap")}
            };

        /// <summary>
        /// Shares its frame keys with ItemsNames but yields only the weapon class, e.g. "1103"
        /// gives Sniper where ItemsNames gives Sniper Frame; "-1" is the key for Consumable.
        /// </summary>
        private static readonly Dictionary<string, string> FrameTypesNames =
            new Dictionary<string, string>
            {
                {"1101", _.GetString("Pistol")},
                {"1104", _.GetString("Shotgun")},
                {"1106", _.GetString("SMG")},
                {"1102", _.GetString("Assault")},
                {"1103", _.GetString("Sniper")},
                {"1105", _.GetString("Machine Gun")},
                {"-1", _.GetString("Consumable")},
                {"3000", _.GetString("Throwable")},
                {"4000", _.GetString("Trap")}
            };

        /// <summary>
        /// Example: "2000" returns the localized Medkit; null returns an empty string instead of
        /// throwing.
        /// </summary>
        public static string GetItemName(string rootId)
        {
            return null == rootId ? string.Empty : ItemsNames[rootId];
        }

        public static string GetTypeName(string typeId)
        {
            return null == typeId ? string.Empty : TypesNames[typeId];
        }

        /// <summary>
        /// Takes frame ids, not the type strings GetTypeName accepts; passing "sniper-rifle" here
        /// throws.
        /// </summary>
        public static string GetTypeNameFrame(string typeId)
        {
            return null == typeId ? string.Empty : FrameTypesNames[typeId];
        }
    }
}
