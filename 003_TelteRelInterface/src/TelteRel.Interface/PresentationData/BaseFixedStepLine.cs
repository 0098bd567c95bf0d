/*
 * Holds an array of float values plus an origin and two unit vectors, an argument axis and a value
 * axis, on top of LineBase. The axes start as X and Z, and the origin starts as its type's default
 * value.
 */
using TelteRel.Interface.Data;


namespace TelteRel.Interface.PresentationData
{
    public class BaseFixedStepLine : LineBase
    {
        private static readonly Vector3F rotationAxisUintX = Vector3F.UnitX;
        private static readonly Vector3F rotationAxisUintZ = Vector3F.UnitZ;

        private float[] values;
        public float[] Values
        {
            get => values;
            set
            {
                // This compares references, so assigning the same array again after editing its
                // elements returns here and raises nothing; assign a new array to get a
                // notification.
                if (values == value)
                {
                    return;
                }
                values = value;
                OnPropertyChanged(nameof(Values));
            }
        }

        private Vector3F origin;
        public Vector3F GetOrigin()
        {
            return origin;
        }

        /// <summary>
        /// Only derived types in this assembly can call this. It forwards to SetProperty under the
        /// field name "origin", not a property name, and returns SetProperty's result.
        /// </summary>
        private protected bool SetOrigin(ref Vector3F value)
        {
            return SetProperty(ref origin, ref value, nameof(origin));
        }

        private Vector3F argumentAxisUnit;
        public Vector3F GetArgumentAxisUnit()
        {
            return argumentAxisUnit;
        }

        private protected bool SetArgumentAxisUnit(ref Vector3F value)
        {
            return SetProperty(ref argumentAxisUnit, ref value, nameof(argumentAxisUnit));
        }

        private Vector3F valueAxisUnit;
        public Vector3F GetValueAxisUnit()
        {
            return valueAxisUnit;
        }

        private protected bool SetValueAxisUnit(ref Vector3F value)
        {
            return SetProperty(ref valueAxisUnit, ref value, nameof(valueAxisUnit));
        }

        /// <summary>
        /// Fields are written directly, so construction goes through neither SetProperty nor any
        /// notification.
        /// </summary>
        public BaseFixedStepLine()
        {
            argumentAxisUnit = rotationAxisUintX;
            valueAxisUnit = rotationAxisUintZ;
        }
    }
}
