/*
 * Enumerates the two IsoIntersectionType directions, MinToMax and its reverse, MaxToMin.
 */
namespace TelteRel.Volumes.PresentationData
{
    public enum IsoIntersectionType
    {
        MinToMax,
        MaxToMin
    }
}
