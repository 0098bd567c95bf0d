using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;
using JetBrains.Annotations;

namespace TelteRel.Interface.CameraView {
    /// <summary>
    /// Служебный класс проекций.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public readonly struct Projection2DInfo {
        /// <summary>
        /// Индекс в массиве значений координат вектора, который соответствует горизонтальной плоскости
        /// </summary>
        public readonly int HorizontalIndex;

        /// <summary>
        /// Индекс в массиве значений координат вектора, который соответствует вертикальной плоскости
        /// </summary>
        public readonly int VerticalIndex;

        /// <summary>
        /// Индекс в массиве значений координат вектора, который соответствует глубине
        /// </summary>
        public readonly int DepthIndex;

        /// <summary>
        /// Component indices into a three-component vector, one each for horizontal, vertical and
        /// depth.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Projection2DInfo(int horizontalIndex, int verticalIndex, int depthIndex) {
            HorizontalIndex = horizontalIndex;
            VerticalIndex = verticalIndex;
            DepthIndex = depthIndex;
        }
    }

    /// <summary>
    /// Хранит семейство ограничений видимой области камеры.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct ViewConstrains {
        /// <summary>
        /// Минимальное значение видимости области камеры.
        /// </summary>
        private readonly float? _min;

        /// <summary>
        /// Минимальное значение видимости области камеры.
        /// </summary>
        [PublicAPI]
        public readonly float? Min {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _min;
        }

        /// <summary>
        /// Максимальное значение видимости области камеры.
        /// </summary>
        private readonly float? _max;

        /// <summary>
        /// Максимальное значение видимости области камеры.
        /// </summary>
        [PublicAPI]
        public readonly float? Max {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _max;
        }

        /// <summary>
        /// Минимальное значение соотношения размеров видимой зоны к размерам координатных границ для границ от 0 до 1.
        /// </summary>
        private readonly float? _minViewDeltaPercent;

        /// <summary>
        /// Минимальное значение соотношения размеров видимой зоны к размерам координатных границ для границ от 0 до 1.
        /// </summary>
        [PublicAPI]
        public readonly float? MinViewDeltaPercent {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _minViewDeltaPercent;
        }

        private readonly float? _minViewDeltaAbs;

        /// <summary>
        /// Минимальное значение видимости на экране в переводе в координатныые единицы.
        /// </summary>
        [PublicAPI]
        public readonly float? MinViewDeltaAbs {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _minViewDeltaAbs;
        }

        /// <summary>
        /// Конструктор ограничений камеры для графика.
        /// </summary>
        /// <param name="min">Минимальное значение видимости области камеры.</param>
        /// <param name="max">Максимальное значение видимости области камеры.</param>
        /// <param name="minViewDeltaPercent">
        ///  Отношение видимой зоны к полным границам осей на которое нужно ограничивать камеру.
        /// </param>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public ViewConstrains(float? min, float? max, float? minViewDeltaPercent) {
            // min equal to max is allowed. The check applies only when both are set.
            if (min != null && max != null && min.Value > max.Value) {
                throw new ArgumentException($"Некорректные значения {nameof(min)} = {min}, {nameof(max)} = {max}, " +
                                            $"{nameof(min)} должно быть меньше либо равно {max}.");
            }

            this._min = min;
            this._max = max;
            // Lifted nullable comparisons: a set value must lie in (0, 1]. NaN fails both
            // comparisons and passes.
            if (minViewDeltaPercent != null && (minViewDeltaPercent > 1 || minViewDeltaPercent <= 0))
                throw new ArgumentOutOfRangeException(nameof(minViewDeltaPercent));
            this._minViewDeltaPercent = minViewDeltaPercent;

            // The absolute minimum is derived only when all three values are set. Example: min 0,
            // max 200, percent 0.05 give 10.
            if (min != null && max != null && minViewDeltaPercent != null)
                this._minViewDeltaAbs = (max.Value - min.Value) * minViewDeltaPercent.Value;
            else
                this._minViewDeltaAbs = null;
        }
    }
}
