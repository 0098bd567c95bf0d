/*
 * Returns the current pick map; the nullable return means callers must handle null.
 */
using TelteRel.Interface.Interaction;

namespace TelteRel.Core.DataManagement;

public interface IPickmapOwner
{
	IPickMap? GetPickMap();
}
