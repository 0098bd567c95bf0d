/*
 * Builds points data from vectors, draws lines with color and thickness, and takes a view matrix
 * by ref.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Container
{
	public interface IRenderer
	{
		void RenderLine( IPointsData lineData, Color4 color, float thickness );
		IPointsData GetPointsData( Vector3F[] point );
		void SetViewMatrix( ref Matrix4F matrix );
	}
}
