/*
 * Computes bounds for only the draw region of a position buffer. It returns null when there is no
 * buffer or the region is empty, and otherwise passes the region's count and offset to the
 * adapter.
 */
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.DataReaders;
using SharpDX;
using SharpDX.Direct3D11;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement
{
   public class SimpleDrawRegionBoundsComputer : IBoundsComputer
   {
      readonly IDrawRegionPositionBufferOwner positionBufferOwner;
      readonly ComputeShaderAdapter computeShaderAdapter;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public SimpleDrawRegionBoundsComputer(IDrawRegionPositionBufferOwner positionBufferOwner, ComputeShaderAdapter computeShaderAdapter)
      {
         this.positionBufferOwner = positionBufferOwner;
         this.computeShaderAdapter = computeShaderAdapter;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int? ComputeBounds()
      {
         if (positionBufferOwner.GetPositionVbb(out var vbb))
         {
            var region = positionBufferOwner.DrawRegion;
            // An empty region is treated like a missing buffer: the cache drops its bounds and the
            // shader is not run over zero elements.
            if (region.Count == 0)
               return null;
            // The count and offset limit the calculation to the region instead of the whole
            // buffer.
            return computeShaderAdapter.RunBoundsCalc(vbb, region.Count, region.Offset);
         }
         else
            return null;
      }
   }
}
