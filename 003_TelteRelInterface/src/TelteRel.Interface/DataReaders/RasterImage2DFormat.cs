namespace TelteRel.Interface.DataReaders
{
	/// <summary>
	/// Describes pixel format of raster image.
	/// </summary>
	public enum RasterImage2DFormat
	{
		/// <summary>
		/// The order differs from Image2DPixelFormat (Bgr32 is 0 here and 3 there), so convert by
		/// name, not by number.
		/// </summary>
		Bgr32,
		Bgra32,

		/// <summary>
		/// Corresponds to DXGI_FORMAT_A8_UNORM
		/// </summary>
		Byte
	}
}
