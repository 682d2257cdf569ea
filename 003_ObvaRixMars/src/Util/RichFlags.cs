using UnityEngine;

namespace ObvaRix.Mars.Util
{
  public static class RichFlags
  {
    /// <summary>
    /// Checks if the given Flag is set
    /// </summary>
    /// <param name="flags">The flags to check</param>
    /// <param name="flag">The flag to search for</param>
    public static bool Has<T>(this T flags, T flag) where T : struct
    {
      // Boxing then unboxing to int only works for int-based enums; other underlying types throw
      // InvalidCastException.
      int value = (int)(object)flags;
      int other = (int)(object)flag;

      // True if any bit of flag is set, unlike RichEnumerable.HasFlag, which needs all bits.
      return (value & other) != 0;
    }

    /// <summary>
    /// Set a Flag
    /// </summary>
    /// <param name="flags">The flags to modify</param>
    /// <param name="flag">The falg to set</param>
    public static void Set<T>(ref T flags, T flag) where T : struct
    {
      int value = (int)(object)flags;
      int other = (int)(object)flag;

      flags = (T) (object)(value | other);
    }

    /// <summary>
    /// Unsets the Flag
    /// </summary>
    /// <param name="flags">The flags to modify</param>
    /// <param name="flag">The flag o unset</param>
    public static void Unset<T>(ref T flags, T flag) where T : struct
    {
      int value = (int) (object)flags;
      int other = (int) (object)flag;

      flags = (T) (object)(value & ~other);
    }

    public static bool Contains(LayerMask mask, int layer)
    {
      // True when the layer's bit is already in the mask; shift binds tighter than |, e.g. layer 3
      // tests 8.
      return (mask == (mask | 1 << layer));
    }
  }
}
