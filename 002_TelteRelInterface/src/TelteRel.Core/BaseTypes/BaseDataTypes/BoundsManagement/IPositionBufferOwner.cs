using SharpDX.Direct3D11;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

/// <summary>
/// Represents type which has position buffer.
/// </summary>
public interface IPositionBufferOwner
{
	/// <summary>
	/// Check the bool result before binding positionsVbb.
	/// </summary>
	bool GetPositionVbb(out VertexBufferBinding positionsVbb);
}
