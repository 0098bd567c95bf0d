/*
 * Supplies positions as a shader resource view, with the bool reporting whether one was provided.
 */
using SharpDX.Direct3D11;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

public interface IPositionSrvOwner
{
	bool GetPositionSrv(out ShaderResourceView positions);
}
