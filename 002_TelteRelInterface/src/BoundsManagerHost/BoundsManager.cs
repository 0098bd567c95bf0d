/*
 * Computes the combined bounds of a tree of nodes whose root CompositeNode this class creates, and
 * keeps a set of InitialBoundsCache objects that register and unregister through
 * IBoundsComputationRegistration. Both query paths first pass that set to the compute shader
 * adapter and then walk the tree into a result that starts from Bounds.GetDefault(). GetBounds
 * uses the cached values on each node and stores the scales in currentScales, which data nodes
 * read while they recompute. ComputePreciseBounds, which GetBoundsPrecise forwards to, asks the
 * nodes that the selector accepts again, using the scales it is given.
 */
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BoundsManagerHost
{
   internal class BoundsManager: IBoundsOwner, IBoundsComputationRegistration
   {
      internal readonly CompositeNode rootNode;
      /// <summary>
      /// Adding a cache that is already queued keeps a single entry, and removing one that is not
      /// queued does nothing.
      /// </summary>
      internal readonly HashSet<InitialBoundsCache> initialBoundsQueue;

      readonly ComputeShaderAdapter computeShaderAdapter;
      /// <summary>
      /// DataNode.MergeScaledBounds reads this field instead of taking the scales as a parameter,
      /// so it must be set before the tree walk.
      /// </summary>
      internal Scales currentScales;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public BoundsManager(ComputeShaderAdapter computeShaderAdapter)
      {
         this.computeShaderAdapter = computeShaderAdapter;
         this.initialBoundsQueue = new HashSet<InitialBoundsCache>();
         this.rootNode = new CompositeNode(this, new RenderData(), null);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public Bounds GetBounds(in Scales scales)
      {
         // When the scales differ from the last call, every node recomputes rather than returning
         // its cache. Repeating the same scales recomputes only the dirty branches.
         var isNewScales = !this.currentScales.Equals(scales);
         this.currentScales = scales;

         computeShaderAdapter.WriteComputeInitialBoundsConstants(initialBoundsQueue);
         var result = Bounds.GetDefault();
         rootNode.MergeScaledBounds(ref result, isNewScales);
         return result;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void ComputePreciseBounds(in Scales scales, out Bounds result, BoundsSelectorDelegate boundsSelector)
      {
         computeShaderAdapter.WriteComputeInitialBoundsConstants(initialBoundsQueue);
         result = Bounds.GetDefault();
         // This path takes its scales as a parameter and leaves currentScales and the
         // scaled-bounds caches as they are.
         rootNode.MergeSelectedBounds(ref result, boundsSelector, scales);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      void IBoundsComputationRegistration.AddToQueue(InitialBoundsCache boundsCache)
      {
         initialBoundsQueue.Add(boundsCache);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      void IBoundsComputationRegistration.RemoveFromQueue(InitialBoundsCache boundsCache)
      {
         initialBoundsQueue.Remove(boundsCache);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      void IBoundsOwner.GetBoundsPrecise(in Scales scales, out Bounds result, BoundsSelectorDelegate boundsSelector)
      {
         ComputePreciseBounds(scales, out result, boundsSelector);
      }
   }
}
