/*
 * Wraps Convert's Base64 routines with UTF-8. The byte overload returns the Base64 text as UTF-8
 * bytes, the string overload encodes the string's UTF-8 bytes, and Decode returns the raw bytes.
 */
using System;
using System.Text;

namespace ObvaRix.Mars.Util
{
    public static class Base64
    {
        public static byte[] Encode(byte[] s)
        {
            return Encoding.UTF8.GetBytes(Convert.ToBase64String(s));
        }

        public static string Encode(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        public static byte[] Decode(string base64)
        {
            return Convert.FromBase64String(base64);
        }

        public static string EncodeBase64(this string s)
        {
            return Encode(s);
        }
    }
}
