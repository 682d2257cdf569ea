/*
 * Null-tolerant helpers over sequences: emptiness and counting, comma-separated longs, string
 * joining, bit-flag tests, hex encoding, index search and random picks. Most of them call
 * IsNullOrEmpty first, so null acts like an empty sequence; several enumerate their input more
 * than once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ObvaRix.Mars.Util
{
  public static class RichEnumerable
  {
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
    {
      if (null == enumerable)
        return true;

      // Collections answer from Count without enumerating; other sequences are probed with Any,
      // which pulls the first element.
      if (enumerable is ICollection<T> collection)
        return collection.Count < 1;

      return !enumerable.Any();
    }

    public static int CountSafe<T>(this IEnumerable<T> enumerable)
    {
      if (null == enumerable)
        return 0;

      // Non-list sequences are copied into a list just to read Count.
      var list = enumerable as IList<T> ?? enumerable.ToList();

      return list.IsNullOrEmpty() ? 0 : list.Count;
    }

    public static string SerializeAsLongString(this IEnumerable<long> enumerable)
    {
      return string.Join(",", enumerable.Select(x => x.ToString()).ToArray());
    }

    public static IEnumerable<long> DeserializeAsLongEnumerable(this string str)
    {
      // An empty string gives an empty sequence, the inverse of serializing an empty sequence.
      if (str.Length == 0)
        return Enumerable.Empty<long>();

      // Every comma-separated part must parse as a long, so "1,,2" throws a FormatException.
      return str.Split(',').Select(long.Parse).AsEnumerable();
    }

    public static string AsString<T>(this IEnumerable<T> enumerable, string separator = "")
    {
      // Only strings use separator; any other T is joined with ", " whatever separator is passed.
      if (typeof(string) == typeof(T))
      {
        var values = (IEnumerable<string>)enumerable;

        return values.IsNullOrEmpty()
          ? string.Empty
          : string.Join(separator, values.Select(x => x).ToArray());
      }

      return enumerable.IsNullOrEmpty() ? string.Empty : string.Join(", ", enumerable.Select(x => x.ToString()).ToArray());
    }

    public static string AsString<T>(this IEnumerable<T> enumerable, Func<T, string> fn)
    {
      return enumerable.IsNullOrEmpty() ? string.Empty : string.Join(", ", enumerable.Select(fn).ToArray());
    }

    public static bool HasFlag<T>(this T valueEnum, T flagValue) where T : IComparable, IFormattable, IConvertible
    {
      // Both values become Int32 and the test needs every bit of flag set: value 5 with flag 4 is
      // true, with flag 6 false, and flag 0 is always true.
      int value = valueEnum.ToInt32(CultureInfo.CurrentCulture);
      int flag = flagValue.ToInt32(CultureInfo.CurrentCulture);
      return (value & flag) == flag;
    }

    public static string ToHex(this IEnumerable<byte> bytes, bool upperCase = false)
    {
      // Bytes {0x0A, 0xFF} give "0aff", or "0AFF" when upperCase is set.
      if (bytes.IsNullOrEmpty())
        return string.Empty;

      var result = new StringBuilder(bytes.CountSafe() * 2);
      foreach (byte b in bytes)
        result.Append(b.ToString(upperCase ? "X2" : "x2"));
      
      return result.ToString();
    }

    /// <summary>
    /// The index of the first element that matches, or -1 when none does.
    /// </summary>
    public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
    {
      var index = 0;
      foreach (var item in enumerable)
      {
        if (predicate(item))
          return index;
        ++index;
      }

      return -1;
    }

    public static T RandomElement<T>(this IEnumerable<T> enumerable)
    {
      if (enumerable.IsNullOrEmpty())
        return default(T);

      // Unity's int Range excludes its upper bound, so the index stays in 0..Count-1.
      int index = UnityEngine.Random.Range(0, enumerable.Count());
      return enumerable.ElementAt(index);
    }
  }
}
