/*
 * Translates a string key through the shared Messages catalog with an extension call.
 */
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Util
{
    public static class _
    {
        public static string GetString(this string key)
        {
            return Messages.UnsafeInstance().Catalog.GetString(key);
        }
    }
}
