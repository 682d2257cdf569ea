/*
 * Turns skin names into BodySkin, HeadSkin and LegsSkin values and asks CustomizationManager
 * whether a skin may be used. All three parsers share SkinNames.Parse. IsCanUse passes the
 * member's own name, so a name that parses is the same string that gets checked.
 */
using System;
using System.Linq;

namespace ObvaRix.Mars.Models.CustomizationActor
{
    /// <summary>
    /// Skin names are the enum members' own names; the lookup is case-sensitive and an unknown
    /// name gives null.
    /// </summary>
    internal static class SkinNames
    {
        public static T? Parse<T>(string name) where T : struct
        {
            // Checking the name list first keeps Enum.Parse from throwing on unknown text and from
            // accepting numeric strings such as "3" or comma lists; a null name is not in the list
            // and gives null.
            return Enum.GetNames(typeof(T)).Contains(name) ? (T?) Enum.Parse(typeof(T), name) : null;
        }
    }

    public static class BodySkinExtensions
    {
        public static BodySkin? GetSkinTypeFromString(string stringSkinName)
        {
            return SkinNames.Parse<BodySkin>(stringSkinName);
        }

        public static bool IsCanUse(this BodySkin skin)
        {
            return CustomizationManager.Instance.IsCanUseSkin(skin.ToString());
        }
    }

    public static class HeadSkinExtensions
    {
        public static HeadSkin? GetSkinTypeFromString(string stringSkinName)
        {
            return SkinNames.Parse<HeadSkin>(stringSkinName);
        }

        public static bool IsCanUse(this HeadSkin skin)
        {
            return CustomizationManager.Instance.IsCanUseSkin(skin.ToString());
        }
    }

    public static class LegsSkinExtensions
    {
        public static LegsSkin? GetSkinTypeFromString(string stringSkinName)
        {
            return SkinNames.Parse<LegsSkin>(stringSkinName);
        }

        public static bool IsCanUse(this LegsSkin skin)
        {
            return CustomizationManager.Instance.IsCanUseSkin(skin.ToString());
        }
    }
}
