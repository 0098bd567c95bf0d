/*
 * Serves as the base for two-dimensional intensity images. It turns an Intensity2DFormat into the
 * pixel format of the Image2DDescription given to Image2DReader, and carries an optional
 * denormalization range whose changes are announced through an event.
 */
using System;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace TelteRel.ValueData.DataReaders {
  public abstract class IntensityImage2DReader: Image2DReader,
      IValueDataReader<IDataWriter2D>, IDenormalizationRangeOwner
  {
      private DenormalizationRange? denormalizationRange;

      public event EventHandler DenormalizationRangeChanged;

      public DenormalizationRange? DenormalizationRange {
          get { return denormalizationRange; }
          // Every assignment raises DenormalizationRangeChanged, even when the value does not
          // change, and only derived classes can assign it.
          protected set {
              denormalizationRange = value;
              DenormalizationRangeChanged?.Invoke(this, EventArgs.Empty);
          }
      }

      protected IntensityImage2DReader(int width, int height, Intensity2DFormat format)
          : base(new Image2DDescription(width, height, DataPixelFormatToImage2D(format)))
      {
      }

	  [MethodImpl(MethodImplOptions.NoInlining)]
	  static Image2DPixelFormat DataPixelFormatToImage2D(Intensity2DFormat format)
      {
          // Runs while the base constructor's arguments are built, so an unsupported format throws
          // before Image2DReader is constructed.
          switch (format) {
              case Intensity2DFormat.CompressedByte:
                  return Image2DPixelFormat.Byte;
              case Intensity2DFormat.CompressedShort:
                  return Image2DPixelFormat.Short;
              case Intensity2DFormat.Float:
                  return Image2DPixelFormat.Float;
              default:
                  throw new ArgumentException("Pixel format is unsupported");
          }
      }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// A null range formats as an empty string, so the output then ends with
			// "Denormalization Range: ".
			return string.Format("Description: " + "{0}; Denormalization Range: {1}", Description, DenormalizationRange);
		}
	}
}
