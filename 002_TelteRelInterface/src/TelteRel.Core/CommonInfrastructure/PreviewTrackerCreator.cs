/*
 * Factory delegates building a legend preview tracker from render data and a color map owner.
 */
using TelteRel.Core.Legend.Previews.Trackers;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.CommonInfrastructure;

public delegate BasePreviewTracker PreviewTrackerCreator(RenderData data, IColorMapOwner chart);
/// <summary>
/// The in modifier makes this form contravariant, so a tracker factory for a base data type fits a
/// derived one.
/// </summary>
public delegate BasePreviewTracker PreviewTrackerCreator<in TData>(TData data, IColorMapOwner chart)
	where TData : RenderData;
