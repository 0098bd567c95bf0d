/*
 * Exposes a color map container and surrogate, either of which may be null.
 */
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface.Data;

namespace TelteRel.Core.DataManagement;

public interface IColorMapExtractor
{
	ColorMapContainer? ColorMapContainer { get; }
	ColorMapSurrogate? ColorMapSurrogate { get; }
}
