using System;
using TelteRel.Core.RenderingCommon;

namespace TelteRel.Core.BaseTypes.BaseDataTypes;

/// <summary>
/// Contains main logic for rendering data.
/// </summary>
public interface IPresenter : IDisposable
{
	/// <summary>
	/// Renders opaque parts of a data.
	/// </summary>
	/// <remarks>
	/// Mustn't render transparent parts of a data.
	/// </remarks>
	void RenderOpaque(DrawCallInfo drawCallInfo, ITranslucentRendererRegistrar translucentRendererRegistrar);
	/// <summary>
	/// Renders opaque parts of a data to simple pickmap technique.
	/// </summary>
	void RenderPickmap(DrawCallInfo drawCallInfo);

	/// <summary>
	/// Updates transform which is used for correct rendering.
	/// </summary>
	void SetParentTransform();
}
