namespace TelteRel.Interface.DataReaders
{
	/// <summary>
	/// Enum order is important, it corresponds to order in DXGI_FORMAT
	/// </summary>
	public enum Image2DPixelFormat
	{
    /// <summary>
    /// Values are implicit, 0 to 4; inserting or reordering members breaks the DXGI order stated
    /// above.
    /// </summary>
    Float,        //corresponds to DXGI_FORMAT_R32_FLOAT
    Byte,         //corresponds to DXGI_FORMAT_A8_UNORM
    Short, 				//corresponds to DXGI_FORMAT_R16_UNORM
    Bgr32,
    Bgra32
	}
}
