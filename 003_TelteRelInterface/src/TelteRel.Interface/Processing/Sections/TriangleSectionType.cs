/*
 * Kind tag that each concrete section class passes to its base constructor.
 */
namespace TelteRel.Interface.Processing.Sections
{
    public enum TriangleSectionType
    {
        TriangleVertex, TriangleSide, Regular, EntireTriangle
    }
}
