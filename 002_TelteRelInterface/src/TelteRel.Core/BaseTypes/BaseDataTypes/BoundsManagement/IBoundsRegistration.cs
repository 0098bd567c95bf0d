using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;

/// <summary>
/// Is used by a component which required initial bounds.
/// </summary>
public interface IBoundsRegistration
{
	/// <summary>
	/// Registers a data which requires initial bounds.
	/// </summary>
	DataNode RegisterData(RenderData renderData, Presenters.RenderDataBoundsTracking.IScaledBoundsOwner boundsOwner);
	/// <summary>
	/// Registers a collection data which requires initial bounds.
	/// </summary>
	CompositeNode RegisterCollectionData(BaseCompositeRenderData composite);
}
