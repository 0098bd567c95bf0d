/*
 * Enumerates three VolumeIPType modes, taking the minimum, maximum or average.
 */
namespace TelteRel.Volumes.PresentationData
{
    public enum VolumeIPType
    {
        Min,
        Max,
        Average
    }
}
