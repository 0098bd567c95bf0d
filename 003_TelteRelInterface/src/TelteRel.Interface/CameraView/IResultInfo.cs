/*
 * Provides the result data area as a PointAndSizeF.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
	public interface IResultInfo
	{
		PointAndSizeF GetResultDataArea();
	}
}
