/*
 * Section kinds stored in one byte: Regular, EntireTriangle, TriangleSide or TriangleVertex.
 */
namespace TelteRel.Interface.Processing.Sections
{
  public enum TriangleSectionType : byte
  {
    Regular,
    EntireTriangle,
    TriangleSide,
    TriangleVertex
  }
}
