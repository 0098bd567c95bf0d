/*
 * Registers the value-data chart types with shared resolvers so the host can build their shader
 * backends, data-reader surrogates, presenters, property editors and legend previews. Register
 * runs the five registration steps one after another. Each step hands a resolver a factory lambda
 * or method group keyed by a type parameter, so nothing is constructed here except the static
 * preview drawers and color sets that those factories capture.
 */
using System.Collections.Generic;
using TelteRel.Core.BaseTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Editors;
using TelteRel.Core.Editors.Pages;
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Core.Legend.Previews.Trackers;
using TelteRel.ValueData.DataReaders;
using TelteRel.ValueData.Legend;
using TelteRel.ValueData.PresentationData;
using OitShaderStages;
using PointShaders;
using PositionSurrogates;
using RasterRendering;
using RasterShaderAdapters;
using ResourceStrings;
using ValuePointsLegend;
using ValuePointsRendering;
using ValueRasterLegend;
using ValueRendering.Series;
using ValueRendering.Surface;
using ValueSurfaceLegend;
using ValueSurfaceRendering;

namespace ValueChartRegistration
{
    internal class ValueChartRegisterer : Registerer
    {
        /// <summary>
        /// The four drawers are static, so every preview tracker built by the factories in
        /// RegisterPreviews shares one drawer instance per chart type.
        /// </summary>
        private static readonly ValueRasterPreviewDrawer rasterPreviewDrawer = new ValueRasterPreviewDrawer();
        private static readonly ValueSeriesPreviewDrawer seriesPreviewDrawer = new ValueSeriesPreviewDrawer();
        private static readonly PointsPreviewDrawer pointsPreviewDrawer = new PointsPreviewDrawer();
        private static readonly ValueSurfacePreviewDrawer surfacePreviewDrawer = new ValueSurfacePreviewDrawer();

        /// <summary>
        /// This set stays empty; it is handed to the raster, surface and points preview trackers,
        /// while only series previews receive the populated set below.
        /// </summary>
        private static readonly HashSet<string> STANDARD_COLOR = new HashSet<string>();
        /// <summary>
        /// Filled with four resource strings when the type is initialized; used only by the
        /// ValueSeries preview tracker.
        /// </summary>
        private static readonly HashSet<string> STANDART_SERIES_COLORS = new HashSet<string>
        {
            StringLookup.GetString(0),
            StringLookup.GetString(22),
            StringLookup.GetString(48),
            StringLookup.GetString(72)
        };

        public override void Register(RegisterDependantAssembley o)
        {
            RegisterBackends();
            RegisterSurrogates();
            RegisterPresenters();
            RegisterEditors();
            RegisterPreviews();
        }

        private static void RegisterBackends()
        {
            // Each adapter type gets a factory that passes the resolver's single argument straight
            // to that adapter's constructor.
            ShaderAdapterResolver<SeriesShaderAdapter2>.Register(o => new SeriesShaderAdapter2(o));
            ShaderAdapterResolver<RasterShaderAdapter>.Register(o => new RasterShaderAdapter(o));
            ShaderAdapterResolver<OitShaderStage>.Register(o => new OitShaderStage(o));
        }

        private static void RegisterSurrogates()
        {
            // Surrogates are keyed by data-reader type rather than presentation type, and each
            // factory forwards both arguments to the surrogate's constructor.
            SurrogateResolver.Register<PositionValueMaskDataReader>((o, v) => new PositionValueMaskSurrogate(o, v));
            SurrogateResolver.Register<ValueSurfaceDataReader>((o, v) => new ValueSurfaceSurrogate(o, v));
        }

        private static void RegisterPresenters()
        {
            // Raster and points data get tracker classes as their presenters, while series and
            // surface data get dedicated presenter classes.
            PresenterResolver.RegisterPresenterCreator<ValueRasterData>(
                (o, v, w) => new RasterDataTracker(o, v, w));

            PresenterResolver.RegisterPresenterCreator<ValueSeries>(
                (o, v, w) => new ValueSeriesPresenter(o, v, w));

            PresenterResolver.RegisterPresenterCreator<ValueSurface>(
                (o, v, w) => new ValueSurfacePresenter(o, v, w));

            PresenterResolver.RegisterPresenterCreator<ValuePoints>(
                (o, v, w) => new ValuePointsTracker(o, v, w));
        }

        private static void RegisterEditors()
        {
            // Only raster, series and surface data get property editors here; ValuePoints has
            // none.
            EditorsRegisterer.RegisterEditorCreator<ValueRasterData>(BuildValueRasterProperties);
            EditorsRegisterer.RegisterEditorCreator<ValueSeries>(BuildValueSeriesProperties);
            EditorsRegisterer.RegisterEditorCreator<ValueSurface>(BuildValueSurfaceProperties);
        }

        /// <summary>
        /// Unlike the other steps this is an instance method, reached through Register on the
        /// registerer instance.
        /// </summary>
        private void RegisterPreviews()
        {
            PreviewTrackerResolver.RegisterCreator<ValueRasterData>(
                (o, v) => new SimplePreviewTracker<ValueRasterData>(STANDARD_COLOR,
                o, v, rasterPreviewDrawer));

            PreviewTrackerResolver.RegisterCreator<ValueSurface>(
                (o, v) => new SimplePreviewTracker<ValueSurface>(STANDARD_COLOR,
                o, v, surfacePreviewDrawer));

            PreviewTrackerResolver.RegisterCreator<ValueSeries>(
                (o ,v) => new SimplePreviewTracker<ValueSeries>(STANDART_SERIES_COLORS,
                o, v, seriesPreviewDrawer));

            PreviewTrackerResolver.RegisterCreator<ValuePoints>(
                (o, v) => new SimplePreviewTracker<ValuePoints>(STANDARD_COLOR,
                o, v, pointsPreviewDrawer));
        }


        #region editors

        private static BuildedItem BuildValueRasterProperties(ValueRasterData o, object v)
        {
            // Builds a single page that exposes only the interpolation type; the second argument
            // is not read.
            var page = new PropertiesPage<ValueRasterData>(o, true);
            page.AddProperty(p => p.InterpolationType, StringLookup.GetString(1810));
            return page;
        }

        private static BuildedItem BuildValueSeriesProperties(ValueSeries o, object v)
        {
            // The series editor stacks two property pages vertically, with line settings first and
            // marker settings below.
            var page = new StackPage(Orientation.Vertical);

            var linePage = new PropertiesPage<ValueSeries>(o, true);
            // Thickness is edited numerically within the bounds 0 to 10.
            linePage.AddNumericProperty(p => p.Thickness, 0f, 10f, StringLookup.GetString(0));
            linePage.AddProperty(p => p.PatternStyle, StringLookup.GetString(1850));
            page.AddPage(linePage);

            var markerPage = new PropertiesPage<ValueSeries>(o, true);
            // MarkerSize is cast to float so the expression matches the float bounds 0 to 10 used
            // for this control.
            markerPage.AddNumericProperty(p => (float)p.MarkerSize, 0f, 10f, StringLookup.GetString(1880));
            markerPage.AddProperty(p => p.MarkerStyle, StringLookup.GetString(1906));
            page.AddPage(markerPage);

            return page;
        }

        private static BuildedItem BuildValueSurfaceProperties(ValueSurface o, object v)
        {
            // The surface editor is a single page exposing only the presentation type.
            var page = new PropertiesPage<ValueSurface>(o, true);
            page.AddProperty(p => p.PresentationType, StringLookup.GetString(1934));
            return page;
        }

        #endregion
    }
}
