/*
 * Computes bounds for a fixed-step line. It takes the position buffer binding from the owner and
 * runs the adapter's fixed-step line bounds calculation with a constant buffer built from the
 * line's parameters. It returns null when no buffer is available.
 */
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData;
using StepLineBounds;
using System.Runtime.CompilerServices;

namespace PositionBoundsComputers
{
   internal class FixedStepLineBoundsComputer : IBoundsComputer
   {
      readonly IPositionBufferOwner positionBufferOwner;
      readonly ComputeShaderAdapter computeShaderAdapter;
      readonly BaseFixedStepLine baseFixedStepLine;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public FixedStepLineBoundsComputer(IPositionBufferOwner positionBufferOwner, ComputeShaderAdapter computeShaderAdapter, BaseFixedStepLine baseFixedStepLine)
      {
         this.positionBufferOwner = positionBufferOwner;
         this.computeShaderAdapter = computeShaderAdapter;
         this.baseFixedStepLine = baseFixedStepLine;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int? ComputeBounds()
      {
         if (positionBufferOwner.GetPositionVbb(out var vbb))
         {
            // The constant buffer is built again from baseFixedStepLine on each call, so the next
            // computation picks up changes to the line. It is passed by ref to the adapter.
            var constantBuffer = new FixedStepLineVertex(baseFixedStepLine);
            return computeShaderAdapter.RunFixedStepLineBoundsCalc (vbb, ref constantBuffer);
         }
         else
            return null;
      }
   }
}
