using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.PresentationData.Collections;
using CollectionRendering;
using Localization;
using PrimitiveCollectionSurrogates;

namespace CollectionTrackers
{
    /// <summary>
    /// Трекер данных рендеринга коллекции примитивов.
    /// </summary>
    internal class CollectionRenderDataTracker : BaseRenderDataTracker<BasePrimitiveCollection>
    {
        private readonly PrimitiveCollectionSurrogate _collectionSurrogate;
        private readonly IDisposable _redrawTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static CollectionRenderDataTracker()
        {
            if (!LicenseStorage.Check(Types.Basic))
                throw new LicenseException(typeof(CollectionRenderDataTracker), StringTable.GetString(5116));
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CollectionRenderDataTracker(BasePrimitiveCollection renderData,
            PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg)
        {
            _collectionSurrogate = SurrogateManager.EngageSurrogate<PrimitiveCollectionSurrogate>(renderData);
            BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(renderData, null, presenterCreationArg, parentInfo,
                _collectionSurrogate.InitialBoundsCache);
            DataRenderer = new MeshCollectionRenderer(renderData, DataIndex, presenterCreationArg, _collectionSurrogate);
            _redrawTracker = _collectionSurrogate.BindTracker(presenterCreationArg.PresentationTracker);
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();
            _redrawTracker.Dispose();
            SurrogateManager.ReleaseSurrogate(RenderData);
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsOpaque()
        {
            return _collectionSurrogate.IsInstanced();
        }
    }
}
