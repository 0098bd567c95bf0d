/*
 * Computes bounds for instanced geometry by getting both the position buffer binding and the
 * instance view from the owner and handing them to the compute shader adapter.
 */
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using System.Runtime.CompilerServices;

namespace InstancedBoundsComputers
{
	internal class InstancedBoundsComputer : IBoundsComputer
   {
      readonly IInstansingPositionBufferOwner positionBufferOwner;
      readonly ComputeShaderAdapter computeShaderAdapter;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public InstancedBoundsComputer(IInstansingPositionBufferOwner positionBufferOwner, ComputeShaderAdapter computeShaderAdapter)
      {
         this.positionBufferOwner = positionBufferOwner;
         this.computeShaderAdapter = computeShaderAdapter;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int? ComputeBounds()
      {
         // When the owner has no buffer, null is returned and the calling InitialBoundsCache marks
         // itself as having no bounds.
         if (positionBufferOwner.GetPositionVbb(out var vbb, out var instanceSrv))
         {
            return computeShaderAdapter.RunBoundsCalc(ref vbb, instanceSrv);
         }
         else
            return null;
      }
   }
}
