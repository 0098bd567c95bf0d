/*
 * Holds a BoundsSet computed with an IBoundsComputer and derives bounds for given scales from it.
 * ComputeBoundsCount runs the computer and clears the cache when it reports nothing.
 * CacheBoundsSet stores a computed set and marks the cache valid. BoundsChanged is raised only
 * when RaiseBoundsChanged is called.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement
{
   public class InitialBoundsCache
   {
      public event Action BoundsChanged;

      readonly IBoundsComputer boundsComputer;
      BoundsSet cachedBounds;
      /// <summary>
      /// False until CacheBoundsSet is called, and reset whenever the computer returns null.
      /// </summary>
      bool hasBounds;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public InitialBoundsCache(IBoundsComputer boundsComputer)
      {
         this.boundsComputer = boundsComputer;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool TryGetScaledBounds(in Scales scales, out Bounds bounds)
      {
         if (hasBounds)
         {
            cachedBounds.GetBounds(in scales, out bounds);
            return true;
         }
         else
         {
            // When nothing is cached, the out value is the default Bounds and the result is false.
            bounds = default;
            return false;
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void RaiseBoundsChanged()
      {
         BoundsChanged?.Invoke();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal int? ComputeBoundsCount()
      {
         var result = boundsComputer.ComputeBounds();
         // A non-null count leaves the previous cached set in place until CacheBoundsSet stores a
         // new one.
         if (result.HasValue)
            return result.Value;
         else
         {
            hasBounds = false;
            return null;
         }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal void CacheBoundsSet(ref BoundsSet b)
      {
         cachedBounds = b;
         hasBounds = true;
      }
   }
}
