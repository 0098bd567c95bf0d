/*
 * Supplies a position vertex buffer binding plus a transforms shader resource view, with the bool
 * reporting whether they were provided.
 */
using SharpDX.Direct3D11;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

public interface IInstansingPositionBufferOwner
{
	bool GetPositionVbb(out VertexBufferBinding positionsVbb, out ShaderResourceView transformsResources);
}
