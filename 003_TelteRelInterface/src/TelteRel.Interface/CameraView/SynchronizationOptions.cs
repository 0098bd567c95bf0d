/*
 * Mutable struct of view synchronization settings; each copy holds its own values, so change the
 * stored instance.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView
{
	public struct SynchronizationOptions
	{
		public Synch2DAxesFlag Synch2DAxes2DModeFlag;
		public bool Synch2DProjection;
		public Synch3DType Synch3DType;
		public bool NotSynchronize3DScalingVector;
		public Vector3F CameraPositionOffset;
	}
}
