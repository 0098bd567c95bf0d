/*
 * Pixel formats for binary texture data; Undefined is first, so it is the default zero value.
 */
namespace TelteRel.Core;

public enum BinaryTextureDataFormat
{
	Undefined,
	B8G8R8A8_UInt
}
