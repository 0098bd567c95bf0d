namespace TelteRel.Interface.CameraView
{
    using System;
    using System.Runtime.CompilerServices;

    using TelteRel.Interface.Data;

    /// <summary>
    /// Represents aspect ratio settings.
    /// </summary>
    public struct AspectRatio : IEquatable<AspectRatio>
    {
        /// <summary>
        /// Preferable axis.
        /// </summary>
        internal readonly int AxisIndex;

        /// <summary>
        /// Values of aspect ration. Can have undefined axis.
        /// </summary>
        public readonly Vector3<float?> Values;

        /// <summary>
        /// Initializes a new instance of the <see cref="AspectRatio"/> struct.
        /// </summary>
        /// <param name="preferableAxis">Preferable axis.</param>
        /// <param name="values">Values of aspect ration. Can have undefined axis.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AspectRatio(PreferableAxis preferableAxis, Vector3<float?> values)
        {
            // AxisIndex indexes Values the same way the loop below walks components 0 to 2.
            this.AxisIndex = (int)preferableAxis;
            // Checked before the loop, so an undefined preferable axis is rejected even when it is
            // the only undefined one.
            if (!values[this.AxisIndex].HasValue)
            {
                throw new ArgumentException("Preferable axis must be defined and at most one axis can be undefined.");
            }

            int undefinedAxisCount = 0;
            // One pass rejects any defined value that is zero or negative and counts the undefined
            // axes.
            for (int i = 0; i < 3; i++)
            {
                float? currentValue = values[i];
                if (currentValue.HasValue)
                {
                    if (currentValue.Value <= 0)
                    {
                        throw new ArgumentException("Aspect ratio values must be positive.");
                    }
                }
                else
                {
                    undefinedAxisCount++;
                }
            }

            // For example, (1, null, 2) passes and (1, null, null) fails, provided the preferable
            // axis is one of the defined ones.
            if (undefinedAxisCount > 1)
            {
                throw new ArgumentException("Preferable axis must be defined and at most one axis can be undefined.");
            }

            // default(AspectRatio) never runs this constructor, so it carries AxisIndex 0 and a
            // default Values without these checks.
            this.Values = values;
        }

        /// <summary>
        /// Comparison method.
        /// </summary>
        /// <param name="other">Other value.</param>
        /// <returns>Equals flag.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(AspectRatio other)
        {
            return this.AxisIndex == other.AxisIndex && this.Values.Equals(other.Values);
        }

        /// <summary>
        /// Comparison method.
        /// </summary>
        /// <param name="obj">Other value.</param>
        /// <returns>Equals flag.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is AspectRatio && this.Equals((AspectRatio)obj);
        }

        /// <summary>
        /// Computes hash code.
        /// </summary>
        /// <returns>Hash code.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Multiplying by 397 spreads AxisIndex, so equal Values with different axes usually
            // hash differently.
            return (this.AxisIndex * 397) ^ this.Values.GetHashCode();
        }
    }
}
