using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;
using JetBrains.Annotations;

namespace TelteRel.Interface.CameraView {
    /// <summary>
    /// Полностью описывает положение камеры, этот объект является итоговым результатом всех трансформаций.
    /// </summary>
    [PublicAPI]
    [StructLayout(LayoutKind.Auto)]
    public readonly struct Viewport {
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
        /// Левая нижняя точка
        /// </summary>
        public readonly Vector3F LeftBottom;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="projection">Проекция.</param>
        /// <param name="leftBottom">Левая нижняя граница (включительно).</param>
        /// <param name="rightTop">Правая верхняя граница (исключительно).</param>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Viewport(Projection2DTypes projection, Vector3F leftBottom, Vector3F rightTop) {
            // LeftBottom is inclusive and RightTop exclusive. Component indices come from the
            // projection type.
            LeftBottom = leftBottom;
            RightTop = rightTop;
            Projection2DInfo info = ProjectionHelper.GetProjectionInfo(projection);
            HorizontalIndex = info.HorizontalIndex;
            VerticalIndex = info.VerticalIndex;
            DepthIndex = info.DepthIndex;
        }

        /// <summary>
        /// Copies the indices as given and skips the projection lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Viewport(Vector3F leftBottom, Vector3F rightTop, int horizontalIndex, int verticalIndex, int depthIndex) {
            LeftBottom = leftBottom;
            RightTop = rightTop;
            HorizontalIndex = horizontalIndex;
            VerticalIndex = verticalIndex;
            DepthIndex = depthIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Viewport(in Viewport viewport, Vector3F newLeftBottom, Vector3F newRightTop) {
            LeftBottom = newLeftBottom;
            RightTop = newRightTop;
            HorizontalIndex = viewport.HorizontalIndex;
            VerticalIndex = viewport.VerticalIndex;
            DepthIndex = viewport.DepthIndex;
        }
        
        /// <summary>
        /// Правая верхняя точка (исключая)
        /// </summary>
        public readonly Vector3F RightTop;

        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Viewport GetWithNewBounds(Vector3F leftBottom, Vector3F rightTop) {
            return new Viewport(leftBottom, rightTop, HorizontalIndex, VerticalIndex, DepthIndex);
        }

        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetCenter() {
            return (RightTop + LeftBottom) / 2;
        }

        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetSizeSigned() {
            // A component is negative where RightTop lies below LeftBottom on that axis.
            return RightTop - LeftBottom;
        }

        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetLookUp() {
            // Unit vector along the vertical axis with the sign of the vertical extent. It is all
            // zeros when the vertical size is zero.
            Vector3F result = default;
            result[VerticalIndex] = Math.Sign((RightTop - LeftBottom)[VerticalIndex]);
            return result;
        }

        /// <summary>
        /// Получает точку от центра до нужной точки вьюпорта.
        /// </summary>
        /// <param name="relativeOffset">Координаты относительно размера вьюпорта. Т.е. если вьюпорт 0-1,0-1, то (0, 0) - это центр, а (1, 1), правый верхний угол.</param>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetByOffsetFromCenter(Vector2F relativeOffset) {
            // Example: viewport 0–1 on both axes gives centre 0.5 and half-size 0.5, so offset
            // (1,1) maps to (1,1). The depth multiplier is 0, so depth stays at the centre.
            Vector3F halfSize = (RightTop - LeftBottom) / 2;
            return GetCenter() + halfSize * new Vector3F {[HorizontalIndex] = relativeOffset.X, [VerticalIndex] = relativeOffset.Y};
        }

        /// <summary>
        /// Получает границы экрана, как если бы только плоскость экрана была видимой.
        /// </summary>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public (Vector2F LeftBottom, Vector2F RightTop) GetBounds2D() {
            // Only horizontal and vertical components are kept. Depth is dropped.
            return (
                new Vector2F(LeftBottom[HorizontalIndex], LeftBottom[VerticalIndex]),
                new Vector2F(RightTop[HorizontalIndex], RightTop[VerticalIndex])
            );
        }

        /// <summary>
        /// Получает Viewport из размера слоя, как если бы только плоскость экрана была видимой.
        /// </summary>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Viewport GetFrom2D(Vector2F leftBottoms, Vector2F rightTop) {
            // Depth components are kept from this viewport. Only the two screen axes are replaced.
            Vector3F lb = LeftBottom;
            Vector3F rt = RightTop;

            lb[HorizontalIndex] = leftBottoms.X;
            rt[HorizontalIndex] = rightTop.X;

            lb[VerticalIndex] = leftBottoms.Y;
            rt[VerticalIndex] = rightTop.Y;

            return new Viewport(lb, rt, HorizontalIndex, VerticalIndex, DepthIndex);
        }

        /// <summary>
        /// Перемещает вьюпорт по двух-мерной проекции.
        /// </summary>
        /// <param name="displacement">Интерпретируется как (X, Y).</param>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Viewport Move2D(Vector2F displacement) {
            // The depth component is zero, so a move never changes depth.
            Vector3F d = new Vector3F {[DepthIndex] = 0, [HorizontalIndex] = displacement.X, [VerticalIndex] = displacement.Y};
            return new Viewport(LeftBottom + d, RightTop + d, HorizontalIndex, VerticalIndex, DepthIndex);
        }

        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public (float Left, float Right) GetHorizontalRange() => (LeftBottom[HorizontalIndex], RightTop[HorizontalIndex]);
    }
}
