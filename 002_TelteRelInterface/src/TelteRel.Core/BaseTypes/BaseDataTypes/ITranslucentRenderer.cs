using TelteRel.Core.RenderingCommon;

namespace TelteRel.Core.BaseTypes.BaseDataTypes;

/// <summary>
/// Represents class for rendering one translucent data.
/// </summary>
public interface ITranslucentRenderer
{
	/// <summary>
	/// Renders translucent parts of a data.
	/// </summary>
	void RenderTranslucent(DrawCallInfo drawCallInfo);
}
