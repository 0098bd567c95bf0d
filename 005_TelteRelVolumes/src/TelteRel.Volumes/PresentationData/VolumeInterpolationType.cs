/*
 * Enumerates the volume interpolation choices: none, linear or cubic.
 */
namespace TelteRel.Volumes.PresentationData
{
    public enum VolumeInterpolationType
    {
        None,
        Linear,
        Cubic
    }
}
