/*
 * Creates either a hardware-backed or a software image source.
 */
namespace TelteRel.Core.WpfRendering;

public interface IImageSourceInitializer
{
	ID3D9ImageSource SetupHardwareSource();
	ISoftwareImageSource SetupSoftwareSource();
}
