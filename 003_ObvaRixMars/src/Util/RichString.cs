namespace ObvaRix.Mars.Util
{
    public static class RichString
    {
        /// <summary>
        /// The text with its first letter in upper case, e.g. "en-US" gives "En-US".
        /// </summary>
        public static string FirstToUpper(this string text)
        {
            return string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }
}
