/*
 * Computes bounds for a plain position vertex buffer by passing the owner's buffer binding to the
 * adapter's bounds calculation. It returns null when the owner has no buffer.
 */
using TelteRel.Core.Shaders.CommonShaderAdapters;
using SharpDX;
using SharpDX.Direct3D11;
using System.Runtime.CompilerServices;


namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement
{
   public class SimpleBoundsComputer : IBoundsComputer
   {
      readonly IPositionBufferOwner positionBufferOwner;
      readonly ComputeShaderAdapter computeShaderAdapter;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public SimpleBoundsComputer(IPositionBufferOwner positionBufferOwner, ComputeShaderAdapter computeShaderAdapter)
      {
         this.positionBufferOwner = positionBufferOwner;
         this.computeShaderAdapter = computeShaderAdapter;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int? ComputeBounds()
      {
         if (positionBufferOwner.GetPositionVbb(out var vbb))
         {
            // The adapter's count is returned unchanged. Only a missing buffer produces null,
            // which makes the cache report no bounds.
            return computeShaderAdapter.RunBoundsCalc(vbb);
         }
         else
            return null;
      }
   }
}
