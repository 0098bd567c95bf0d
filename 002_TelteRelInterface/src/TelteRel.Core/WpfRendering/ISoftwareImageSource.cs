/*
 * Software image source sized explicitly and updated from a raw data pointer with row and slice
 * pitches.
 */
namespace TelteRel.Core.WpfRendering;

public interface ISoftwareImageSource
{
	void SetSize(int width, int height);
	void Update(nint data, int rowPitch, int slicePitch);
}
