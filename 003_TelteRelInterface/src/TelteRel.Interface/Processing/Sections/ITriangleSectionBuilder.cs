/*
 * Builds one section per primitive index with a value-type intersector; PrimitiveCount gives the
 * number of primitives.
 */
namespace TelteRel.Interface.Processing.Sections
{
	public interface ITriangleSectionBuilder<TIntersector> where TIntersector : struct
	{
		int PrimitiveCount { get; }
		AbstractTriangleSection GetSection(int primitiveIndex, TIntersector intersector);
	}
}
