/*
 * Computes bounds from a structured shader resource view of positions instead of a vertex buffer.
 * It returns null when the owner has no view available.
 */
using TelteRel.Core.Shaders.CommonShaderAdapters;
using SharpDX;
using SharpDX.Direct3D11;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement
{
   public class StructuredSrvBoundsComputer : IBoundsComputer
   {
      readonly IPositionSrvOwner positionSrvOwner;
      readonly ComputeShaderAdapter computeShaderAdapter;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public StructuredSrvBoundsComputer(IPositionSrvOwner positionSrvOwner, ComputeShaderAdapter computeShaderAdapter)
      {
         this.positionSrvOwner = positionSrvOwner;
         this.computeShaderAdapter = computeShaderAdapter;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int? ComputeBounds()
      {
         if (positionSrvOwner.GetPositionSrv(out var srv))
         {
            // The adapter's count is returned unchanged. Only a missing view produces null, which
            // makes the cache report no bounds.
            return computeShaderAdapter.RunBoundsCalc(srv);
         }
         else
            return null;
      }
   }
}
