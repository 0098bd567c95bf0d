/*
 * Pairs an InitialBoundsCache with an optional integer limit, and Apply passes a bounds set by
 * reference to the cache's CacheBoundsSet.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

namespace ChartBounds
{
    #region Using

    using global::TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

    #endregion
    internal struct BoundsLimiter
    {
        readonly InitialBoundsCache boundsCache;

        public readonly int? Limit;

        public BoundsLimiter(InitialBoundsCache boundsCache, int? limit)
        {
            this.boundsCache = boundsCache;
            Limit = limit;
        }

        /// <summary>
        /// Because the argument is passed by ref, CacheBoundsSet works on the caller's own variable
        /// and can change it directly.
        /// </summary>
        public void Apply(ref BoundsSet bounds) => boundsCache.CacheBoundsSet(ref bounds);
    }
}
