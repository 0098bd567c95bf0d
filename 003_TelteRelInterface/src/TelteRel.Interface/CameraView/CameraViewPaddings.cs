using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.CameraView {
    /// <summary>
    /// Отступы области соответственно своих границ.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct CameraViewPaddings {
        public readonly float Left;

        public readonly float Top;

        public readonly float Right;

        public readonly float Bottom;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="left">Левый отступ.</param>
        /// <param name="top">Верхний отступ.</param>
        /// <param name="right">Правый отступ.</param>
        /// <param name="bottom">Нижний отступ.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CameraViewPaddings(float left, float top, float right, float bottom) {
            // Each value must be below 0.5, so opposite paddings sum to less than 1 and some area
            // always remains. Negative values and NaN are not rejected.
            if (left >= 0.5f || top >= 0.5f || right >= 0.5f || bottom >= 0.5f)
                throw new ArgumentException("Значения отступов не могут превышать 0.5");
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
