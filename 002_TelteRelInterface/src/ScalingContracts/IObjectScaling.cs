/*
 * Contract exposing a read-only floating-point scale factor for an object.
 */
namespace ScalingContracts
{
    internal interface IObjectScaling
    {
        float ObjectScaling { get; }
    }
}
