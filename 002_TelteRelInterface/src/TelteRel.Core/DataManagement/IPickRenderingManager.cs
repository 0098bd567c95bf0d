/*
 * Starts pick rendering at a given width and height, with a bool reporting whether it began, and
 * finishes it separately.
 */
namespace TelteRel.Core.DataManagement;

public interface IPickRenderingManager
{
	bool TryStartRender((int Width, int Height) resultSize);
	void FinishRender();
}
