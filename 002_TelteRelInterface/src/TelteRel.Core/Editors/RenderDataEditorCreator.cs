/*
 * Delegates that build an editor item from render data and a chart control, with the non-generic
 * form taking the render data as object.
 */
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.Editors;

public delegate BuildedItem RenderDataEditorCreator(object renderData, object chartControl);
public delegate BuildedItem RenderDataEditorCreator<in TRenderData>(TRenderData renderData, object chartControl)
	where TRenderData : RenderData;
