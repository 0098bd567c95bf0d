using System;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.DataReaders;
using SharpDX.DXGI;

internal static class Intensity3DFormatMapper
{
  public static Format ToDxgiFormat(Intensity3DFormat format)
  {
    switch (format)
    {
      case Intensity3DFormat.CompressedByte:
        return Format.R8_UNorm;
      case Intensity3DFormat.CompressedShort:
        return Format.R16_UNorm;
      case Intensity3DFormat.Float:
        return Format.R32_Float;
      default:
        throw new ArgumentException();
    }
  }

  public static ValueDenormalizationInfo GetValueDenormalization(Intensity3DFormat format, in DenormalizationRange? denormalizationRange)
  {
    if (denormalizationRange.HasValue)
    {
      DenormalizationRange range = denormalizationRange.Value;
      return new ValueDenormalizationInfo(range.Offset, range.Multiplier);
    }
    switch (format)
    {
      case Intensity3DFormat.CompressedByte:
        return new ValueDenormalizationInfo(0f, byte.MaxValue);
      case Intensity3DFormat.CompressedShort:
        return new ValueDenormalizationInfo(0f, ushort.MaxValue);
      case Intensity3DFormat.Float:
        return new ValueDenormalizationInfo(0f, 1f);
      default:
        throw new ArgumentException();
    }
  }

  public static OneAxisBounds GetOneAxisBounds(Intensity3DFormat format, in DenormalizationRange? denormalizationRange)
  {
    if (denormalizationRange.HasValue)
    {
      var range = denormalizationRange.Value;
      return new OneAxisBounds(range.Offset, range.Multiplier, 0.0f, 1f);
    }
    switch (format)
    {
      case Intensity3DFormat.CompressedByte:
        return new OneAxisBounds(0.0f, byte.MaxValue, 0.0f, 0.0f);
      case Intensity3DFormat.CompressedShort:
        return new OneAxisBounds(0.0f, ushort.MaxValue, 0.0f, 0.0f);
      case Intensity3DFormat.Float:
        return new OneAxisBounds(0.0f, 1f, 0.0f, 0.0f);
      default:
        throw new ArgumentException();
    }
  }
}
