/*
 * Image source fed by a native surface pointer, with invalidate, clear and free operations.
 */
namespace TelteRel.Core.WpfRendering;

public interface ID3D9ImageSource
{
	void SetBackBuffer(nint surface);
	void Invalidate();
	void ClearBackBuffer();
	void Free();
}
