/*
 * Tracks the range of float values along one axis, along with the smallest non-negative value and
 * the smallest positive value seen, so that the range can be mapped onto linear, square-root or
 * base-10 log scales. Start from GetInvalidBounds, then feed values in through AddPoint or combine
 * accumulators with Merge. GetScaled reads the finished result.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.AxesData.Common;
namespace TelteRel.Interface.Data;

public struct OneAxisBounds
{
  public float Min;

  public float Max;

  public float NonNegativeMin;

  public float PositiveMin;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public OneAxisBounds(float min, float max, float nonNegativeMin, float positiveMin)
  {
    Min = min;
    Max = max;
    NonNegativeMin = nonNegativeMin;
    PositiveMin = positiveMin;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public bool Contains(float value)
  {
    return value >= Min && value <= Max;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static OneAxisBounds GetInvalidBounds()
  {
    // Min starts at float.MaxValue and Max at float.MinValue, so the first AddPoint replaces both,
    // and Contains is false for every value until then.
    return new OneAxisBounds(float.MaxValue, float.MinValue, float.MaxValue, float.MaxValue);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Merge(in OneAxisBounds oneAxisBounds)
  {
    Min = Math.Min(Min, oneAxisBounds.Min);
    Max = Math.Max(Max, oneAxisBounds.Max);
    NonNegativeMin = Math.Min(NonNegativeMin, oneAxisBounds.NonNegativeMin);
    PositiveMin = Math.Min(PositiveMin, oneAxisBounds.PositiveMin);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void AddPoint(float value)
  {
    if (Min > value)
    {
      Min = value;
    }
    if (Max < value)
    {
      Max = value;
    }
    // Negative values never change the two minimums. For example, the points -2, 3, 1 give Min -2,
    // PositiveMin 1 and NonNegativeMin 1.
    if (value > 0f && PositiveMin > value)
    {
      PositiveMin = value;
      NonNegativeMin = Math.Min(NonNegativeMin, value);
    }
    if (value == 0f)
    {
      NonNegativeMin = 0f;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public (float, float) GetScaled(DataScale scale)
  {
    switch (scale)
    {
      case DataScale.Linear:
        return (Min, Max);
      case DataScale.Sqrt:
        return ((float)Math.Sqrt(NonNegativeMin), (float)Math.Sqrt(Max));
      default:
        // Log10 uses PositiveMin so that zero and negative values never reach the logarithm.
        return ((float)Math.Log10(PositiveMin), (float)Math.Log10(Max));
    }
  }
}
