/*
 * Follows the color map container of an IColorMapOwner. For each container it runs a nested
 * ColorMapInstanceTracker on the container's color map and forwards every container property
 * change to the presentation tracker. Swapping the container disposes the nested tracker and
 * builds a new one, and clearing it only disposes. SetupRenderSettings feeds the shader adapter
 * from these surrogates, falling back to the extractor's shared ones.
 */
using System.ComponentModel;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using ColorMapTrackers;

namespace TelteRel.Core.Presenters.Misc;

public class ColorMapContainerSurrogateTracker : BaseTracker<IColorMapOwner, ColorMapContainer>
{
    private static readonly OneAxisBounds ToDefaultValueRange = new OneAxisBounds(0f, 1f, 0f, 1f);
    private readonly ChartCore chartCore;
    private readonly IPresentationTracker presentationTracker;
    private readonly IColorMapExtractor colorMapPresenter;
    private readonly ColorMapShaderAdapter colorMapShaderAdapter;
    private ColorMapInstanceTracker colorMapSurrogateTracker;

    public ColorMapSurrogate Surrogate => colorMapSurrogateTracker.Surrogate;

    public ColorMapContainerSurrogateTracker(IColorMapOwner data, PresenterCreationArg presenterCreationArg)
        : base(data, x => x.ColorMapContainer)
    {
        chartCore = presenterCreationArg.ChartCore;
        presentationTracker = presenterCreationArg.PresentationTracker;
        colorMapPresenter = presenterCreationArg.ColorMapExtractor;
        colorMapShaderAdapter = chartCore.ShaderAdaptersManager.ColorMapShaderAdapter;
    }

    public void SetupRenderSettings(in OneAxisBounds? fallbackRange = null)
    {
        // The owner's own surrogate is used only when its container holds a color map, and this
        // relies on Init having already created the nested tracker. Otherwise the extractor's
        // surrogate is used.
        var colorMap = Data.ColorMapContainer?.ColorMap != null
            ? colorMapSurrogateTracker.Surrogate
            : colorMapPresenter.ColorMapSurrogate;
        // The first non-null range wins. For example, with no own container, a null range on the
        // extractor's container and no fallbackRange, the result is ToDefaultValueRange (0, 1, 0,
        // 1).
        var valueRange = Data.ColorMapContainer?.ValueRange
                         ?? colorMapPresenter.ColorMapContainer.ValueRange
                         ?? fallbackRange
                         ?? ToDefaultValueRange;
        colorMapShaderAdapter.SetupColorMapSettings(colorMap.Data, valueRange, colorMap.GetTextureSrv());
    }

    protected override void OnPropertyResetInner(ColorMapContainer lastObject)
    {
        lastObject.PropertyChanged -= Instance_PropertyChanged;
        // The old nested tracker releases its color map surrogate before Init builds one for the
        // new container.
        colorMapSurrogateTracker.Dispose();
        Init();
    }

    protected override void OnPropertyReleaseInner(bool isDisposing)
    {
        colorMapSurrogateTracker.Dispose();
        Instance.PropertyChanged -= Instance_PropertyChanged;
    }

    protected override void OnPropertyEngageInner() => Init();

    private void HandleColorMapChanged(ColorMap _, bool __) => presentationTracker.PresentationChanged();

    private void Init()
    {
        colorMapSurrogateTracker = new ColorMapInstanceTracker(Data.ColorMapContainer, chartCore, presentationTracker);
        colorMapSurrogateTracker.Activate();
        // This handler and the nested tracker both listen to the container, so a color map swap
        // both moves the surrogate and signals a presentation change.
        Instance.PropertyChanged += Instance_PropertyChanged;
    }
    private void Instance_PropertyChanged(object? _, PropertyChangedEventArgs __) => presentationTracker.PresentationChanged();
}
