/*
 * Wires chart data types to the objects that display and edit them by filling four global
 * registries at startup. Register calls four steps in turn: surrogate creators, presenter
 * creators, legend preview trackers, then property editor pages. Each is keyed by a data type and
 * handed a lambda, so no surrogate, presenter, tracker or page is built until a registry invokes
 * it. The static constructor prepares the shared preview drawers and caption sets that the preview
 * step reads, and the generic helpers at the end cut repetition for single-color types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using App.Presenters.MultiColor;
using App.Surrogates.SingleColor;
using TelteRel.Core;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Editors;
using TelteRel.Core.Editors.Pages;
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Core.Editors.ViewModels;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.Core.Legend.Previews.Trackers;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Core.Presenters.Series;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Geometry;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.PresentationData.Container;
using TelteRel.Interface.PresentationData.Primitives;
using TelteRel.Interface.PresentationData.Widget;
using CollectionTrackers;
using ColoredMeshSurrogates;
using ContainerPresenters;
using Data.PointSurrogates;
using Localization;
using MultiColorSurrogates;
using MultiColorSurrogates2;
using Presentation;
using Presenters.Markers;
using RasterDataTrackers;
using Rendering.PointSeries;
using RoiPreviews;
using ContourLinesPresenter = TelteRel.Core.Presenters.Contours.ContourLinesPresenter;
using PositionSurrogate = TelteRel.Core.Presenters.Misc.PositionSurrogate;
using ContourLinePresenter = TelteRel.Core.Presenters.Contours.ContourLinePresenter;
using SeriesPresenter = TelteRel.Core.Presenters.Series.SeriesPresenter;
using LabelPresenter = TelteRel.Core.Presenters.Labels.LabelPresenter;
using LinePresenter = TelteRel.Core.Presenters.Lines.LinePresenter;
using ErrorBarsPresenter = TelteRel.Core.Presenters.Errors.ErrorBarsPresenter;
using BaseFixedStepLinePresenter = TelteRel.Core.Presenters.Lines.FixedStepLinePresenter;
using ContourLineSurrogate = TelteRel.Core.Presenters.Contours.ContourLineSurrogate;
using LabelDataSurrogate = TelteRel.Core.Presenters.Labels.LabelDataSurrogate;
using LineDataSurrogate = TelteRel.Core.Presenters.Lines.LineDataSurrogate;
using ErrorBarsDataSurrogate = TelteRel.Core.Presenters.Errors.ErrorBarsDataSurrogate;
using BaseFixedStepLineSurrogate = TelteRel.Core.Presenters.Lines.FixedStepLineSurrogate;
using TriangleContoursPreviewTracker = TelteRel.Core.Legend.Previews.Trackers.TriangleContoursPreviewTracker;
using MarkerPreviewTracker = TelteRel.Core.Legend.Previews.Trackers.MarkerPreviewTracker;
using Resources = TelteRel.Core.Legend.Previews.Drawers.PreviewImages;

namespace App.ChartRegistration {
  /// <summary>
  /// The drawer and caption-set fields are static readonly and are set once in the static
  /// constructor. Because the class declares that constructor explicitly, the runtime runs it
  /// before the first access to any static member. Calling Register is therefore enough to have
  /// every drawer and set ready before RegisterPreviewTrackers reads them.
  /// </summary>
  internal static class ChartRegistrar {
    private static readonly SingleColorPreviewDrawer lineDrawer;
    private static readonly SingleColorPreviewDrawer cubeDrawer;
    private static readonly SingleColorPreviewDrawer cylinderDrawer;
    private static readonly SingleColorPreviewDrawer coneDrawer;
    private static readonly SingleColorPreviewDrawer sphereDrawer;
    private static readonly SingleColorPreviewDrawer tetrahedronDrawer;
    private static readonly SingleColorPreviewDrawer diskDrawer;
    private static readonly SingleColorPreviewDrawer arrowDrawer;
    private static readonly SingleColorPreviewDrawer tubeDrawer;
    private static readonly SingleColorPreviewDrawer prismDrawer;
    private static readonly SingleColorPreviewDrawer pointsDrawer;
    private static readonly SingleColorPreviewDrawer primitiveDrawer;
    private static readonly SingleColorPreviewDrawer surfaceDrawer;
    private static readonly PicturePreviewDrawer<Label> textDrawer;
    private static readonly PicturePreviewDrawer<RasterDataBase> rasterDataDrawer;
    private static readonly SeriesPreviewDrawer seriesDrawer;
    private static readonly RoiPreviewDrawer roiDrawer;
    /// <summary>
    /// Holds one caption string, string-table key 122. The editors below use the same key as the
    /// caption of each Color property. It is the set passed to every tracker made through
    /// RegisterSingleColorPreview.
    /// </summary>
    private static readonly HashSet<string> colorProperties;
    /// <summary>
    /// Empty set, given to the Label and raster-data preview trackers so they receive no caption
    /// names.
    /// </summary>
    private static readonly HashSet<string> noProperties;
    /// <summary>
    /// Six captions for the Series preview tracker. Keys 136 and 122 are the same keys the Series
    /// editor uses to caption Thickness and Color.
    /// </summary>
    private static readonly HashSet<string> seriesProperties;
    /// <summary>
    /// Two captions, given only to the RoiControllerWidget preview tracker.
    /// </summary>
    private static readonly HashSet<string> roiProperties;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Register() {
      RegisterSurrogates();
      RegisterPresenters();
      RegisterPreviewTrackers();
      RegisterEditors();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void RegisterEditors() {
      EditorsRegisterer.RegisterEditorCreator<ErrorBars>((errorBars, context) => {
        PropertiesPage<ErrorBars> page = new PropertiesPage<ErrorBars>(errorBars, true);
        // The enum-typed property is cast to Enum, so one AddProperty overload handles any enum
        // type.
        page.AddProperty(item => (Enum)item.ErrorPresentaionType, StringTable.GetString(8202));
        page.AddProperty(item => item.Color, StringTable.GetString(122));
        page.AddNumericProperty(item => item.MainLineThickness, 0f, 10f, StringTable.GetString(8214));
        page.AddNumericProperty(item => item.SecondaryLineThickness, 0f, 10f, StringTable.GetString(8252));
        // Unlike the thickness bounds of 0 to 10, this coefficient is limited to 0 to 1.
        page.AddNumericProperty(item => item.AreaAlphaCoefficient, 0f, 1f, StringTable.GetString(8294));
        return page;
      });
      EditorsRegisterer.RegisterEditorCreator<Label>((label, context) => {
        PropertiesPage<Label> page = new PropertiesPage<Label>(label, true);
        page.AddProperty(item => item.Text, StringTable.GetString(6196));
        page.AddProperty(item => item.Background, StringTable.GetString(6274));
        page.AddProperty(item => item.FontColor, StringTable.GetString(8332));
        page.AddProperty(item => item.BorderColor, StringTable.GetString(8356));
        // BorderThickness is cast to float. The float overload is then chosen and matches the
        // float literal bounds.
        page.AddNumericProperty(item => (float)item.BorderThickness, 0f, 10f, StringTable.GetString(6324));
        page.AddProperty(item => item.MarkerColor, StringTable.GetString(8384));
        // Integer bounds of 0 to 50, unlike the float bounds used for the thicknesses.
        page.AddNumericProperty(item => item.MarkerRadius, 0, 50, StringTable.GetString(8412));
        page.AddProperty(item => item.IsVertical, StringTable.GetString(8442));
        return page;
      });
      EditorsRegisterer.RegisterEditorCreator<BasePrimitive>((primitive, context) => {
        PropertiesPage<BasePrimitive> page = new PropertiesPage<BasePrimitive>(primitive, true);
        page.AddProperty(item => (Enum)item.PresentationType, StringTable.GetString(8164));
        return page;
      });
      // Builds two property pages over the same Series object and lays them side by side. Line
      // settings go on the first page and marker settings on the second, and a change on either
      // page edits the one series.
      EditorsRegisterer.RegisterEditorCreator<Series>((series, context) => {
        StackPage stack = new StackPage(Orientation.Horizontal);
        PropertiesPage<Series> linePage = new PropertiesPage<Series>(series, true);
        // Key 136 also appears in seriesProperties, so this caption matches one of the names given
        // to the Series preview tracker.
        linePage.AddNumericProperty(item => item.Thickness, 0f, 10f, StringTable.GetString(136));
        linePage.AddProperty(item => item.Color, StringTable.GetString(122));
        linePage.AddProperty(item => (Enum)item.PatternStyle, StringTable.GetString(8468));
        stack.AddPage(linePage);
        PropertiesPage<Series> markerPage = new PropertiesPage<Series>(series, true);
        // MarkerSize is cast to float so that it fits the float range 0 to 10.
        markerPage.AddNumericProperty(item => (float)item.MarkerSize, 0f, 10f, StringTable.GetString(8498));
        markerPage.AddProperty(item => item.MarkerColor, StringTable.GetString(8384));
        markerPage.AddProperty(item => (Enum)item.MarkerStyle, StringTable.GetString(8524));
        stack.AddPage(markerPage);
        return stack;
      });
      EditorsRegisterer.RegisterEditorCreator<Link>((link, context) => {
        PropertiesPage<Link> page = new PropertiesPage<Link>(link, true);
        page.AddProperty(item => item.Color1, StringTable.GetString(8552));
        page.AddProperty(item => item.Color2, StringTable.GetString(8578));
        return page;
      });
      EditorsRegisterer.RegisterEditorCreator<RasterData>((rasterData, context) => {
        PropertiesPage<RasterData> page = new PropertiesPage<RasterData>(rasterData, true);
        page.AddProperty(item => (Enum)item.InterpolationType, StringTable.GetString(8606));
        return page;
      });
      EditorsRegisterer.RegisterEditorCreator<Line>((line, context) => {
        PropertiesPage<Line> page = new PropertiesPage<Line>(line, true);
        page.AddNumericProperty(item => item.Thickness, 0f, 10f, StringTable.GetString(136));
        page.AddProperty(item => item.Color, StringTable.GetString(122));
        return page;
      });
      EditorsRegisterer.RegisterEditorCreator<SingleColorPoints>((points, context) => {
        PropertiesPage<SingleColorPoints> page = new PropertiesPage<SingleColorPoints>(points, true);
        page.AddProperty(item => item.Color, StringTable.GetString(122));
        return page;
      });
      // Composes a vertical stack. The marker's own PixelSize page comes first. Below it goes the
      // editor content that EditorsRegisterer builds for the marker's RenderData, resolved with
      // the same context, so whichever editor is registered for that data type is embedded here.
      EditorsRegisterer.RegisterEditorCreator<Marker>((marker, context) => {
        StackPage stack = new StackPage(Orientation.Vertical);
        PropertiesPage<Marker> markerPage = new PropertiesPage<Marker>(marker, true);
        // The upper bound is int.MaxValue, so only the minimum of 0 is really enforced. The same
        // applies to WidgetPixelSize below.
        markerPage.AddNumericProperty(item => item.PixelSize, 0, int.MaxValue, StringTable.GetString(8646));
        stack.AddPage(markerPage);
        RenderDataEditorViewModel description = EditorsRegisterer.GetEditorDescription(context, marker.RenderData);
        stack.AddPage(description.Content);
        return stack;
      });
      EditorsRegisterer.RegisterEditorCreator<RoiControllerWidget>((widget, context) => {
        PropertiesPage<RoiControllerWidget> page = new PropertiesPage<RoiControllerWidget>(widget, true);
        page.AddProperty(item => (Enum)item.RoiType, StringTable.GetString(8670));
        page.AddProperty(item => item.RoiColor, StringTable.GetString(8690));
        page.AddProperty(item => item.IsControllerVisible, StringTable.GetString(8712));
        page.AddNumericProperty(item => item.WidgetPixelSize, 0, int.MaxValue, StringTable.GetString(8752));
        return page;
      });
      // Both collection and single primitive get the same Color plus PresentationType page through
      // the generic helper. This replaces the BasePrimitive page, which only exposes
      // PresentationType.
      RegisterSingleColorEditor<SingleColorPrimitive>();
      RegisterSingleColorEditor<SingleColorPrimitiveCollection>();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void RegisterPresenters() {
      PresenterResolver.RegisterPresenterCreator<SingleColorPoints>((data, arg, parent) => new PointsPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<RasterData>((data, arg, parent) => new RasterDataTracker(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<TriangleContoursRenderData>((data, arg, parent) => new ContourLinesPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<ContourLine>((data, arg, parent) => new ContourLinePresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<Series>((data, arg, parent) => new SeriesPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<Label>((data, arg, parent) => new LabelPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<Line>((data, arg, parent) => new LinePresenter(data, arg, parent));
      // The presenter for single-color primitives also receives a factory. It builds one
      // SingleColorRenderer from the primitive, an index, the creation argument and a surrogate,
      // and the presenter decides when to call it.
      PresenterResolver.RegisterPresenterCreator<SingleColorPrimitive>((data, arg, parent) => new SingleColorPrimitivePresenter<SingleColorPrimitive>(data, arg, parent, (primitive, index, creationArg, surrogate) => new SingleColorRenderer(primitive, index, creationArg, surrogate)));
      PresenterResolver.RegisterPresenterCreator<MultiColorPrimitive>((data, arg, parent) => new MultiColorPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<BasePrimitiveCollection>((data, arg, parent) => new CollectionRenderDataTracker(data, arg, parent));
      // Creators are registered for the base types BasePrimitiveCollection and
      // BaseCompositeRenderData, not for concrete subclasses.
      PresenterResolver.RegisterPresenterCreator<BaseCompositeRenderData>((data, arg, parent) => new CompositePresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<Marker>((data, arg, parent) => new MarkerPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<ErrorBars>((data, arg, parent) => new ErrorBarsPresenter(data, arg, parent));
      PresenterResolver.RegisterPresenterCreator<BaseFixedStepLine>((data, arg, parent) => new BaseFixedStepLinePresenter(data, arg, parent));
      // RenderContainer goes through a static factory that takes only the data and the argument.
      // The parent passed to this creator is ignored.
      PresenterResolver.RegisterPresenterCreator<RenderContainer>((data, arg, parent) => RenderContainerTracker.Create(data, arg));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void RegisterSurrogates() {
      SurrogateResolver.Register<ContourLine>((data, arg) => new ContourLineSurrogate(data, arg));
      SurrogateResolver.Register<SingleColorPrimitiveCollection>((data, arg) => new SingleColorSurrogate(data, arg));
      SurrogateResolver.Register<MultiColorPrimitiveCollection>((data, arg) => new MultiColorSurrogate(data, arg));
      SurrogateResolver.Register<Mesh>((data, arg) => new MeshDataSurrogate(data, arg));
      SurrogateResolver.Register<ColoredMesh>((data, arg) => new ColoredMeshDataSurrogate(data, arg));
      SurrogateResolver.Register<SingleColorPrimitive>((data, arg) => new SingleColorPrimitiveSurrogate(data, arg));
      SurrogateResolver.Register<MultiColorPrimitive>((data, arg) => new MultiColorPrimitiveSurrogate(data, arg));
      SurrogateResolver.Register<Label>((data, arg) => new LabelDataSurrogate(data, arg));
      SurrogateResolver.Register<Line>((data, arg) => new LineDataSurrogate(data, arg));
      SurrogateResolver.Register<PositionMaskDataReader>((data, arg) => new PositionSurrogate(data, arg));
      SurrogateResolver.Register<Series>((data, arg) => new SeriesSurrogate(data, arg));
      SurrogateResolver.Register<Image2DReader>((data, arg) => new Image2DReaderSurrogate(data, arg));
      SurrogateResolver.Register<TextureGeometry>((data, arg) => new TextureGeometrySurrogate(data, arg));
      SurrogateResolver.Register<SingleColorPoints>((data, arg) => new PointsSurrogate(data, arg));
      SurrogateResolver.Register<ErrorBars>((data, arg) => new ErrorBarsDataSurrogate(data, arg));
      SurrogateResolver.Register<ColorMap>((data, arg) => new ColorMapSurrogate(data, arg));
      SurrogateResolver.Register<BaseFixedStepLine>((data, arg) => new BaseFixedStepLineSurrogate(data, arg));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void RegisterPreviewTrackers() {
      RegisterSingleColorPreview<SingleColorPrimitive>(primitiveDrawer);
      RegisterSingleColorPreview<Line>(lineDrawer);
      RegisterSingleColorPreview<SingleColorPoints>(pointsDrawer);
      RegisterSingleColorPreview<Cube>(cubeDrawer);
      RegisterSingleColorPreview<Cylinder>(cylinderDrawer);
      // One sphere drawer instance serves Sphere, SemiSphere and SphereCollection, so all three
      // show the same preview picture.
      RegisterSingleColorPreview<Sphere>(sphereDrawer);
      RegisterSingleColorPreview<SemiSphere>(sphereDrawer);
      RegisterSingleColorPreview<Prism>(prismDrawer);
      RegisterSingleColorPreview<Disk>(diskDrawer);
      RegisterSingleColorPreview<Arrow>(arrowDrawer);
      // SingleColorLink is previewed with the tube picture.
      RegisterSingleColorPreview<SingleColorLink>(tubeDrawer);
      RegisterSingleColorPreview<Surface>(surfaceDrawer);
      RegisterSingleColorPreview<Tetrahedron>(tetrahedronDrawer);
      RegisterSingleColorPreview<Cone>(coneDrawer);
      RegisterSingleColorPreview<SphereCollection>(sphereDrawer);
      // The data type and the preview type are the same here, so the tracker hands the Label
      // itself to the picture drawer along with an empty caption set.
      RegisterPreviewTracker<Label, Label>(textDrawer, noProperties);
      RegisterPreviewTracker<RasterDataBase, RasterDataBase>(rasterDataDrawer, noProperties);
      RegisterPreviewTracker<Series, Series>(seriesDrawer, seriesProperties);
      RegisterPreviewTracker<RoiControllerWidget, RoiControllerWidget>(roiDrawer, roiProperties);
      // The creator receives the data and its color-map owner and passes both straight to the
      // tracker.
      PreviewTrackerResolver.RegisterCreator<TriangleContoursRenderData>((data, colorMapOwner) => new TriangleContoursPreviewTracker(data, colorMapOwner));
      PreviewTrackerResolver.RegisterCreator<Marker>((data, colorMapOwner) => new MarkerPreviewTracker(data, colorMapOwner));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    static ChartRegistrar() {
      lineDrawer = new SingleColorPreviewDrawer(() => Resources.line);
      cubeDrawer = new SingleColorPreviewDrawer(() => Resources.cube);
      cylinderDrawer = new SingleColorPreviewDrawer(() => Resources.cylinder);
      coneDrawer = new SingleColorPreviewDrawer(() => Resources.cone);
      sphereDrawer = new SingleColorPreviewDrawer(() => Resources.sphere);
      tetrahedronDrawer = new SingleColorPreviewDrawer(() => Resources.tetrahedron);
      diskDrawer = new SingleColorPreviewDrawer(() => Resources.disk);
      arrowDrawer = new SingleColorPreviewDrawer(() => Resources.arrow);
      tubeDrawer = new SingleColorPreviewDrawer(() => Resources.tube);
      prismDrawer = new SingleColorPreviewDrawer(() => Resources.prism);
      pointsDrawer = new SingleColorPreviewDrawer(() => Resources.points);
      primitiveDrawer = new SingleColorPreviewDrawer(() => Resources.primitive);
      surfaceDrawer = new SingleColorPreviewDrawer(() => Resources.surface);
      // Label and raster data use the generic picture drawer typed to their own class. This
      // matches the TPreview they are registered with further down.
      textDrawer = new PicturePreviewDrawer<Label>(() => Resources.text);
      rasterDataDrawer = new PicturePreviewDrawer<RasterDataBase>(() => Resources.rasterdata);
      // The series and ROI drawers take no image lambda, unlike the other drawers built here.
      seriesDrawer = new SeriesPreviewDrawer();
      roiDrawer = new RoiPreviewDrawer();
      colorProperties = new HashSet<string>() {
        StringTable.GetString(122)
      };
      noProperties = new HashSet<string>();
      seriesProperties = new HashSet<string>() {
        StringTable.GetString(136),
        StringTable.GetString(158),
        StringTable.GetString(184),
        StringTable.GetString(208),
        StringTable.GetString(122),
        StringTable.GetString(236)
      };
      roiProperties = new HashSet<string>() {
        StringTable.GetString(262),
        StringTable.GetString(282)
      };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RegisterSingleColorEditor<TPrimitive>() where TPrimitive : BasePrimitive,
    ISingleColorOwner {
      EditorsRegisterer.RegisterEditorCreator<TPrimitive>((primitive, context) => {
        PropertiesPage<TPrimitive> page = new PropertiesPage<TPrimitive>(primitive, true);
        page.AddProperty(item => item.Color, StringTable.GetString(122));
        page.AddProperty(item => (Enum)item.PresentationType, StringTable.GetString(8164));
        return page;
      });
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RegisterPreviewTracker<TData, TPreview>(PreviewDrawer<TPreview> drawer, HashSet<string> propertyNames) where TData : RenderData,
    TPreview where TPreview : INotifyPropertyChanged {
      PreviewTrackerResolver.RegisterCreator<TData>((data, colorMapOwner) => new SimplePreviewTracker<TPreview>(propertyNames, data, colorMapOwner, drawer));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void RegisterSingleColorPreview<TData>(SingleColorPreviewDrawer drawer) where TData : RenderData,
    ISingleColorOwner {
      RegisterPreviewTracker<TData, ISingleColorOwner>(drawer, colorProperties);
    }
  }
}
