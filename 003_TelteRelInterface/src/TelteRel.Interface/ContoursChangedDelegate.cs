/*
 * Contour change notification carrying the sender and optional OneAxisBounds that were
 * invalidated.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface
{
	public delegate void ContoursChangedDelegate( object sender, OneAxisBounds? invalidatedBounds );
}
