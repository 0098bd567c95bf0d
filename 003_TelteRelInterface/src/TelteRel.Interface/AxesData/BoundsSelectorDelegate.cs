/*
 * Predicate over one RenderData item, passed to bounds queries as their selector.
 */
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.AxesData
{
	public delegate bool BoundsSelectorDelegate( RenderData renderData );
}
