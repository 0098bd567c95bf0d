/*
 * Factory delegates that build an IPresenter from render data, creation arguments and parent info.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.CommonInfrastructure;

public delegate BaseTypes.BaseDataTypes.IPresenter CreatePresenter(RenderData renderData,
	PresenterCreationArg presenterCreationArg, ParentInfo parentInfo);

/// <summary>
/// Contravariant in TRenderData, so a factory for a base render data type fits where a derived type
/// is expected.
/// </summary>
public delegate BaseTypes.BaseDataTypes.IPresenter CreatePresenter<in TRenderData>(TRenderData renderData,
	PresenterCreationArg presenterCreationArg, ParentInfo parentInfo) where TRenderData : RenderData;
