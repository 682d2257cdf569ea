/*
 * Maps the device's system language to one of seven locale codes. Any language not listed falls
 * back to En.
 */
using System.Globalization;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class Locale
    {
        public const string En = "En";
        public const string Ru = "Ru";
        public const string Id = "Id";
        public const string Fr = "Fr";
        public const string Pt = "Pt";
        public const string Es = "Es";
        public const string Th = "Th";

        public static string CurrentLocale()
        {
            var systemLanguage = Application.systemLanguage;
            if (systemLanguage == SystemLanguage.English)
            {
                return En;
            }
            if (systemLanguage == SystemLanguage.Indonesian)
            {
                return Id;
            }
            if (systemLanguage == SystemLanguage.French)
            {
                return Fr;
            }
            if (systemLanguage == SystemLanguage.Portuguese)
            {
                return Pt;
            }
            if (systemLanguage == SystemLanguage.Spanish)
            {
                return Es;
            }
            if (systemLanguage == SystemLanguage.Thai)
            {
                return Th;
            }
            // Russian is checked last. Every other unmatched language returns En.
            return systemLanguage == SystemLanguage.Russian ? Ru : En;
        }

        public static CultureInfo CurrentCultureInfo()
        {
            var locale = CurrentLocale();
            // Culture names are case-insensitive, so a code such as "En" resolves to the matching
            // culture.
            return new CultureInfo(locale);
        }
    }
}
