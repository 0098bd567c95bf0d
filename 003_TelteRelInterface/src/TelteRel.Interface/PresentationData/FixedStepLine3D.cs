/*
 * Exposes the base line's origin and both axis units directly as 3D vectors. Unlike the 2D
 * variant, these setters pass the value straight to the base, with no equality check or change
 * notification in this class.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
namespace TelteRel.Interface.PresentationData
{
    public class FixedStepLine3D : BaseFixedStepLine
    {
        public Vector3F Origin
        {
            get => GetOrigin();
            set => SetOrigin(ref value);
        }

        public Vector3F ArgumentAxisUnit
        {
            get => GetArgumentAxisUnit();
            set => SetArgumentAxisUnit(ref value);
        }

        public Vector3F ValueAxisUnit
        {
            get => GetValueAxisUnit();
            set => SetValueAxisUnit(ref value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FixedStepLine3D() 
        {
        }
    }
}
