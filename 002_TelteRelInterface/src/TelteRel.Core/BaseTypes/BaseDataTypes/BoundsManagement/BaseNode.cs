/*
 * Forms a tree of bounds nodes. Each CompositeNode caches the merged bounds of its children and
 * that result after applying its own render-data transform. Each DataNode caches the transformed
 * bounds reported by its IScaledBoundsOwner. Change notifications set a flag and call MarkDirty,
 * which walks up to the root, so the next MergeScaledBounds pass recomputes only the dirty chains
 * and merges cached values everywhere else. MergeSelectedBounds bypasses those caches: it prunes
 * by the selector and asks each data owner again using the scales it is passed.
 */
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using BoundsManagerHost;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement
{
   public abstract class BaseNode
   {
      /// <summary>
      /// Shared owner of the tree. DataNode reads its currentScales when recomputing.
      /// </summary>
      private protected readonly BoundsManager boundsManager;
      private protected readonly RenderData renderData;
      /// <summary>
      /// Null only for the root that BoundsManager creates. Nodes registered through CompositeNode
      /// always get that composite as their parent.
      /// </summary>
      private protected readonly CompositeNode parentNode;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private protected BaseNode(BoundsManager boundsManager, RenderData renderData, CompositeNode parentNode)
      {
         this.boundsManager = boundsManager;
         this.renderData = renderData;
         this.parentNode = parentNode;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal void RemoveFromParent()
      {
         // RemoveChild also marks the parent and its ancestors dirty, so the next pass drops this
         // node's contribution.
         parentNode.RemoveChild(this);
      }

      internal abstract void MergeScaledBounds(ref Bounds resultScaled, bool isNewScales);

      internal abstract void MergeSelectedBounds(ref Bounds result, BoundsSelectorDelegate boundsSelector, Scales scales);
   }

   public class DataNode: BaseNode
   {
      readonly IScaledBoundsOwner positionDataProxy;
      /// <summary>
      /// hasBounds records whether the last query to the owner produced bounds. updateBounds starts
      /// true so that the first merge always queries.
      /// </summary>
      bool hasBounds;
      bool updateBounds;
      Bounds boundsTransformed;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal DataNode(BoundsManager boundsManager, RenderData renderData, CompositeNode parentNode, IScaledBoundsOwner scaledBoundsOwner) 
         : base(boundsManager, renderData, parentNode)
      {
         this.positionDataProxy = scaledBoundsOwner;

         this.updateBounds = true;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void DataChanged()
      {
         // DataChanged and TransformChanged do the same thing: flag this node and dirty the
         // ancestor chain, so the next pass reaches it even if the scales are unchanged.
         updateBounds = true;
         parentNode.MarkDirty();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void TransformChanged()
      {
         updateBounds = true;
         parentNode.MarkDirty();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void MergeScaledBounds(ref Bounds resultScaled, bool isNewScales)
      {
         // Queries the owner again only after a change to this node or new scales. Otherwise the
         // bounds cached from the last query are merged.
         if (updateBounds|| isNewScales)
         {
            hasBounds = positionDataProxy.TryGetTransformedBounds(in boundsManager.currentScales, ref boundsTransformed);
            updateBounds = false;
         }
         if (hasBounds)
         {
            resultScaled.Merge(ref boundsTransformed);
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void MergeSelectedBounds(ref Bounds result, BoundsSelectorDelegate boundsSelector, Scales scales)
      {
         // A node is queried only when the selector accepts its render data and it either had
         // bounds or has a pending update. A node known to be empty is skipped.
         if (boundsSelector(renderData) && (hasBounds || updateBounds))
         {
            // A local value is used, so boundsTransformed from the scaled pass is not overwritten
            // by bounds computed for different scales.
            Bounds bounds = new Bounds();
            hasBounds = positionDataProxy.TryGetTransformedBounds(in scales, ref bounds);
            if (hasBounds)
            {
               result.Merge(ref bounds);
            }
         }
      }
   }

   public class CompositeNode: BaseNode, IBoundsRegistration
   {
      /// <summary>
      /// Children are kept in a set, so the same node added twice counts once.
      /// </summary>
      readonly HashSet<BaseNode> nodes;
      bool hasBounds;
      bool invalidated;
      /// <summary>
      /// boundsScaled holds the merged children in this node's own space. boundsTransformed is that
      /// value after this node's transform, and it is what the parent merges.
      /// </summary>
      Bounds boundsScaled;
      Bounds boundsTransformed;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal CompositeNode(BoundsManager boundsManager, RenderData renderData, CompositeNode parentNode)
         : base(boundsManager, renderData, parentNode) 
      {
         this.nodes = new HashSet<BaseNode>();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal void MarkDirty()
      {
         // Invalidation runs up to the root. For example, a data change two levels deep dirties
         // its parent, grandparent and root, and the next pass with the same scales revisits only
         // that chain.
         invalidated = true;
         parentNode?.MarkDirty();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void TransformChanged()
      {
         // Applies the new transform to the cached boundsScaled without visiting the children.
         // This is skipped when the node is already invalidated, because the next pass recomputes
         // it anyway, and when there are no bounds to move.
         if (hasBounds && !invalidated)
         {
            boundsTransformed = boundsScaled;
            Bounds.TransformBounds(ref boundsTransformed, ref renderData.GetTransformRef());
            parentNode.MarkDirty();
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      DataNode IBoundsRegistration.RegisterData(RenderData renderData, IScaledBoundsOwner boundsOwner)
      {
         // The new data node starts with a pending update. MarkDirty makes sure the next pass
         // reaches it.
         var dataNode = new DataNode(boundsManager, renderData, this, boundsOwner);
         nodes.Add(dataNode);
         MarkDirty();
         return dataNode;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      CompositeNode IBoundsRegistration.RegisterCollectionData(BaseCompositeRenderData composite)
      {
         // This node is not marked dirty: a new composite has no children and contributes nothing
         // until data registers under it, which dirties the chain.
         var node = new CompositeNode(boundsManager, composite, this);
         nodes.Add(node);
         return node;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal void RemoveChild(BaseNode b)
      {
         // The node is marked dirty even if the child was not in the set.
         nodes.Remove(b);
         MarkDirty();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void MergeScaledBounds(ref Bounds resultScaled, bool isNewScales)
      {
         if (invalidated || isNewScales)
         {
            var bounds = Bounds.GetDefault();
            foreach (var node in nodes)
            {
               node.MergeScaledBounds(ref bounds, isNewScales);
            }
            invalidated = false;
            // Only the X extent is checked: a result with Min.X above Max.X counts as empty. The
            // earlier cached bounds are then kept but not merged.
            hasBounds = bounds.Min.X <= bounds.Max.X;
            if (hasBounds)
            {
               boundsScaled = bounds;
               boundsTransformed = boundsScaled;
               Bounds.TransformBounds(ref boundsTransformed, ref renderData.GetTransformRef());
            }
         }
         if (hasBounds)
         {
            // The cached transformed bounds are merged whether they were just recomputed or
            // reused.
            resultScaled.Merge(ref boundsTransformed);
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal override void MergeSelectedBounds(ref Bounds result, BoundsSelectorDelegate boundsSelector, Scales scales)
      {
         // A rejected composite prunes its whole subtree, and none of its children are visited.
         if (boundsSelector(renderData))
         {
            foreach (var node in nodes)
            {
               node.MergeSelectedBounds(ref result, boundsSelector, scales);
            }
         }
      }
   }
}
