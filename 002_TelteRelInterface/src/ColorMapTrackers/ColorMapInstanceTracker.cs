/*
 * Keeps a surrogate for the color map held by a ColorMapContainer and turns each Changed event of
 * that color map into a presentation change.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface.Data;

namespace ColorMapTrackers;

internal class ColorMapInstanceTracker : BaseSurrogateTracker<ColorMapContainer, ColorMapSurrogate, ColorMap>
{
    public ColorMapInstanceTracker(ColorMapContainer container, ChartCore chartCore, IPresentationTracker presentationTracker)
        : base(container, chartCore, presentationTracker, x => x.ColorMap)
    {
    }

    /// <summary>
    /// The base has already pointed Instance at the new color map, so this moves the Changed
    /// handler from the old color map to the new one.
    /// </summary>
    protected override void ResetInner(ColorMap lastObject, ColorMapSurrogate lastSurrogate)
    {
        lastObject.Changed -= HandleColorMapChanged;
        Instance!.Changed += HandleColorMapChanged;
    }

    protected override void ReleaseInner(bool isDisposing) => Instance!.Changed -= HandleColorMapChanged;

    protected override void EngageInner() => Instance!.Changed += HandleColorMapChanged;

    private void HandleColorMapChanged(ColorMap _, bool __) => PresentationTracker.PresentationChanged();
}
