/*
 * Gathers the dependencies needed to set up a view manager. On Create it builds a ViewAreaInfo for
 * the given ContextView and stores it in CreatedViewArea, where the caller reads it afterwards. It
 * then bundles that view area with the bounds, data-scaling and data-source owners into the
 * returned argument.
 */
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using ChartRendering;
using JetBrains.Annotations;
using ScalingContracts;
using ViewArea;

namespace ViewSetup
{
    internal class ViewManagerArgumentFactory : IViewMarginsInitializer
    {
        /// <summary>
        /// Null until Create runs. Each later call replaces it with a new view area.
        /// </summary>
        [CanBeNull]
        public ViewAreaInfo CreatedViewArea;

        [NotNull]
        private readonly AxesSettings _axesSettings;

        [NotNull]
        private readonly IObjectScaling _objectScaling;

        [NotNull]
        private readonly IBoundsOwner _boundsOwner;

        [NotNull]
        private readonly IDataScalingOwner _dataScalingOwner;

        [NotNull]
        private readonly IDataSourceOwner _dataSourceOwner;

        [NotNull]
        private readonly ChartRendererBase _renderTargetManager;

        public ViewManagerArgumentFactory(
            [NotNull] AxesSettings axesSettings,
            [NotNull] IObjectScaling objectScaling,
            [NotNull] ChartRendererBase renderTargetManager,
            [NotNull] IBoundsOwner boundsOwner,
            [NotNull] IDataScalingOwner dataScalingOwner,
            [NotNull] IDataSourceOwner dataSourceOwner)
        {
            _axesSettings = axesSettings;
            _objectScaling = objectScaling;
            _renderTargetManager = renderTargetManager;
            _boundsOwner = boundsOwner;
            _dataScalingOwner = dataScalingOwner;
            _dataSourceOwner = dataSourceOwner;
        }

        public ViewManagerCreationArgument Create(ContextView contextView)
        {
            // Built and stored before the argument is returned, so the view area in the returned
            // argument and CreatedViewArea are the same instance.
            CreatedViewArea = new ViewAreaInfo(_objectScaling, _renderTargetManager, _axesSettings, contextView);

            return new ViewManagerCreationArgument(_boundsOwner, _dataScalingOwner, _dataSourceOwner, CreatedViewArea);
        }
    }
}
