using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;
using JetBrains.Annotations;

namespace TelteRel.Interface.CameraView {
    /// <summary>
    /// Содержит информацию о камере в масштабированном пространстве.
    /// </summary>
    [PublicAPI]
    [StructLayout(LayoutKind.Auto)]
    public readonly struct ScaledViewInfo {
        /// <summary>
        /// Напавление на которое смотрит камера.
        /// </summary>
        public readonly Vector3F LookAt;

        /// <summary>
        /// Позиция из которой смотрит камера.
        /// </summary>
        public readonly Vector3F Position;

        /// <summary>
        /// Вектор, перпендикулярный направлению, в котором смотрит камера, определяющий её "голову".
        /// </summary>
        public readonly Vector3F LookUp;

        /// <summary>
        /// Направление взгляда камеры. Это равносильно <see cref="LookAt"/> - <see cref="Position"/>.
        /// </summary>
        public readonly Vector3F LookTo;

        /// <summary>
        /// Создаёт новый экзепляр с заданными значениями.
        /// </summary>
        /// <param name="lookAt">Направление, куда камера направлена.</param>
        /// <param name="position">Позиция камеры.</param>
        /// <param name="lookUp">Вектор, перпендикулярный вектору взгляда камеры, показывающий направление "головы" камеры.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScaledViewInfo(Vector3F lookAt, Vector3F position, Vector3F lookUp) {
            LookAt = lookAt;
            Position = position;
            LookUp = lookUp;
            // Computed once and not normalized. Its length is the distance from Position to
            // LookAt.
            LookTo = lookAt - position;
        }

        /// <summary>
        /// Получает новый ScaledViewInfo, построенный вращением текущего ScaledViewInfo относительно точки <see cref="LookAt"/>.
        /// </summary>
        /// <param name="rotationAxis">Ось, относительно которой вращать.</param>
        /// <param name="angle">Угол, в пределах которого вращать.</param>
        /// <returns>Результат вращения.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScaledViewInfo RotateAroundLookAt(Vector3F rotationAxis, double angle) {
            Matrix4F normal = Matrix4F.RotationAxis(rotationAxis, angle);
            // Position is placed back along the rotated look vector, so LookAt stays fixed. LookUp
            // is normalized, while LookTo keeps its length.
            Vector3F scaledPosition = this.LookAt - this.LookTo * normal;
            Vector3F scaledLookUp = this.LookUp * normal;
            return new ScaledViewInfo(this.LookAt, scaledPosition, scaledLookUp.GetNormalized());
        }

        /// <summary>
        /// Получает вспомогательный вектор, перпендикулярный <see cref="LookTo"/> и <see cref="LookUp"/>.
        /// </summary>
        [PublicAPI, MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F GetLookRight() {
            // Cross product of LookTo and LookUp. It degenerates when the two are parallel.
            return Vector3F.Cross(LookTo, LookUp).GetNormalized();
        }
    }
}
