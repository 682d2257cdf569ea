/*
 * Tolerance-based comparisons for floats, doubles and vectors, rounding up to decimal places,
 * rounding conversions, and a scalar-to-Vector3 helper; comparisons include the tolerance itself.
 */
using System;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
  public static class RichNumber
  {
    public const float EpsilonF = 0.000001F;
    /// <summary>
    /// The float constant widened to double, so it is close to but not exactly one millionth.
    /// </summary>
    public const double Epsilon = EpsilonF;

    public static bool IsEqualsDouble(this double x, double y, double p = Epsilon)
    {
      return Math.Abs(x - y) <= p;
    }

    public static bool IsEqualsFloat(this float x, float y, float p = EpsilonF)
    {
      return Math.Abs(x - y) <= p;
    }

    public static bool IsZeroDouble(this double x)
    {
      return IsEqualsDouble(0.0, x);
    }

    public static bool IsZeroFloat(this float x)
    {
      return IsEqualsFloat(0.0F, x, EpsilonF);
    }

    public static float Ceiling(float input, int places)
    {
      // Scales, takes the ceiling and scales back: Ceiling(1.231, 2) gives 123.1, then 124, then
      // 1.24; negatives move toward zero, -1.239 becoming -1.23.
      double pow = Math.Pow(10.0, Convert.ToDouble(places));
      return (float)(Math.Ceiling(input * pow) / pow);
    }

    public static double Ceiling(double input, int places)
    {
      double pow = Math.Pow(10.0, Convert.ToDouble(places));
      return Math.Ceiling(input * pow) / pow;
    }

    public static bool LessOrEquals(this double a, double b, double epsilon = Epsilon)
    {
      return a <= (b + epsilon);
    }

    public static bool LessOrEquals(this float a, float b, float epsilon = EpsilonF)
    {
      return a <= (b + epsilon);
    }

    public static bool GreaterOrEquals(this double a, double b, double epsilon = Epsilon)
    {
      return a >= (b - epsilon);
    }

    public static bool GreaterOrEquals(this float a, float b, float epsilon = EpsilonF)
    {
      return a >= (b - epsilon);
    }

    /// <summary>
    /// Math.Round defaults to round-half-to-even, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public static int ToInt(this float a) => (int)Math.Round(a);

    public static int ToInt(this double a) => (int)Math.Round(a);

    public static long ToLong(this double a) => (long)Math.Round(a);

    /// <summary>
    /// Each axis is checked on its own with tolerance 0.1, not the distance between the points.
    /// </summary>
    public static bool IsEqual(Vector3 v1, Vector3 v2, float p = 0.1f)
    {
      return IsEqualsFloat(v1.x, v2.x, p) && IsEqualsFloat(v1.y, v2.y, p) && IsEqualsFloat(v1.z, v2.z, p);
    }

    public static bool IsEqual(this Vector2 v1, Vector2 v2, float epsilon = EpsilonF)
    {
      return IsEqualsFloat(v1.x, v2.x, epsilon) && IsEqualsFloat(v1.y, v2.y, epsilon);
    }

    public static bool ToBool(this int a)
    {
      // Only positive values map to true; negatives give false.
      return a > 0;
    }

    public static int ToInt(this bool a)
    {
      return a ? 1 : 0;
    }

    public static Vector3 ToVector3(this float a, float x = EpsilonF, float y = EpsilonF, float z = EpsilonF)
    {
      // Components left at the EpsilonF default, or passed as zero, count as zero and take a:
      // 2f.ToVector3() is (2, 2, 2) and 2f.ToVector3(y: 5) is (2, 5, 2).
      return new Vector3(x.IsZeroFloat() ? a : x, y.IsZeroFloat() ? a : y, z.IsZeroFloat() ? a : z);
    }
  }
}
