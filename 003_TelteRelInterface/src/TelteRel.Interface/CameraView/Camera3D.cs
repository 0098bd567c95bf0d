/*
 * Keeps the camera pose as unscaled LookAt, Position and LookUp points, together with a per-axis
 * scaling vector, a vertical field of view and an orthogonal flag. The scaled pose is produced on
 * demand by multiplying each point component-wise by the scaling vector. Most mutators call the
 * changing and validity delegates (in differing order), change the unscaled view, then call the
 * changed delegate with true. GetTransform turns the scaled pose and scaled bounds into normal,
 * view and projection matrices. FieldOfViewVerticalCameraState captures this state and
 * RestoreState reapplies it.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView {
    public class Camera3D : BaseCamera {
        /// <summary>
        /// The field of view and orthogonal flag are written to fields, so they raise no changed
        /// callback. ScalingVector goes through its setter and must come before SetScaledViewInfo,
        /// because that call divides the saved scaled pose by the current _scalingVector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RestoreState(ref FieldOfViewVerticalCameraState state) {
            this._fieldOfViewVertical = state.FieldOfViewVertical;
            this._isOrthogonal = state.IsOrthogonal;
            this.ScalingVector = state.ScalingVector;
            SetScaledViewInfo(ref state.ScaledViewInfo);
        }

        /// <summary>
        /// Snapshot whose pose is kept in scaled space, so it is only meaningful together with the
        /// ScalingVector captured beside it.
        /// </summary>
        internal struct FieldOfViewVerticalCameraState {
            public double FieldOfViewVertical;

            public bool IsOrthogonal;

            public Vector3F ScalingVector;

            public ScaledViewInfo ScaledViewInfo;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FieldOfViewVerticalCameraState(Camera3D camera) {
                FieldOfViewVertical = camera.FieldOfViewVertical;
                IsOrthogonal = camera.IsOrthogonal;
                ScalingVector = camera.ScalingVector;
                // Assigning the returned ref copies the struct, so later GetViewInfo calls that
                // overwrite the camera's _viewInfo leave the snapshot untouched.
                ScaledViewInfo = camera.GetViewInfo();
            }
        }

        /// <summary>
        /// Вертикальный угол видимости в радианах. В случае, если камера ортогональна, этот угол интерпретируется как вертикальный
        /// угол от <see cref="ScaledViewInfo.Position"/> до центра одной из дальних граней <see cref="Bounds"/>.
        /// Здесь и далее радиусом <see cref="Bounds"/> считается половина его диагонали.
        /// </summary>
        public double FieldOfViewVertical {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _fieldOfViewVertical;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // An exact equality check skips the changed callback when the same value is
                // assigned; ScalingVector and IsOrthogonal follow the same rule.
                if (this._fieldOfViewVertical == value)
                    return;
                this._fieldOfViewVertical = value;
                this.RaiseViewChanged(true);
            }
        }

        /// <summary>
        /// Вектор скалирования.
        /// </summary>
        public Vector3F ScalingVector {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._scalingVector;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (this._scalingVector == value)
                    return;
                this._scalingVector = value;
                this.RaiseViewChanged(true);
            }
        }

        /// <summary>
        /// Пеерключает камеры между ортогональным и обычным режимом.
        /// </summary>
        public bool IsOrthogonal {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this._isOrthogonal;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (this._isOrthogonal == value)
                    return;
                this._isOrthogonal = value;
                this.RaiseViewChanged(true);
            }
        }

        private double _fieldOfViewVertical;

        /// <summary>
        /// Caches the last GetViewInfo result; the ref that method returns points here and is
        /// overwritten by the next call.
        /// </summary>
        private ScaledViewInfo _viewInfo;

        private Vector3F _scalingVector;

        private bool _isOrthogonal;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Camera3D(
            PresentationTracker presentationTracker,
            Action<bool> viewChanged,
            Action viewChanging,
            Action viewValidDelegate) {
            // _isOrthogonal and _scalingVector keep their default values until set.
            _fieldOfViewVertical = CoordinatesConversion.CalculateVerticalAngleOfView();
            _presentationTracker = presentationTracker;
            _viewChanged = viewChanged;
            _viewChanging = viewChanging;
            _viewValid = viewValidDelegate;
        }

        /// <summary>
        /// Получает информацию о камере.
        /// </summary>
        /// <returns>Информация о камере.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ref ScaledViewInfo GetViewInfo() {
            // The validity delegate runs first so the unscaled view is current before scaling.
            // Example: scaling (2,1,1) and unscaled position (1,5,0) give scaled position (2,5,0);
            // LookUp is scaled the same way.
            _viewValid();
            Vector3F sCalingVector = this.ScalingVector;
            this._viewInfo = new ScaledViewInfo(
                sCalingVector * _unscaledView.LookAt,
                sCalingVector * _unscaledView.Position, 
                sCalingVector * _unscaledView.LookUp);
            return ref this._viewInfo;
        }

        /// <summary>
        /// Устанавливает камеру из заданного набора данных.
        /// </summary>
        /// <param name="scaledViewInfo">Набор данных о камере с масштабированным пространством.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScaledViewInfo(ref ScaledViewInfo scaledViewInfo) {
            // SetScaled divides by the current scaling vector, so a pose read from GetViewInfo
            // round-trips to the same unscaled values while the scaling vector is unchanged.
            _viewValid.Invoke();
            this.RaiseViewChanging();
            this._unscaledView.SetScaled(scaledViewInfo.LookAt, scaledViewInfo.Position, scaledViewInfo.LookUp, this._scalingVector);
            this.RaiseViewChanged(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyViewInfo(ScaledViewInfo viewInfo, Vector3F scalingVector) {
            // Stores the pose as unscaled values, without changing or validity callbacks. If the
            // scaling differs, the setter raises changed(true) before the changed(false) below.
            this._unscaledView.Set(viewInfo.LookAt, viewInfo.Position, viewInfo.LookUp);
            this.ScalingVector = scalingVector;
            this.RaiseViewChanged(false);
        }

        /// <summary>
        /// Получает матрицы вида и нормалей для камеры.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetTransform(
            float screenRatioWDevByH,
            ref Bounds bounds,
            out Matrix4F viewTransform,
            ref Matrix4F normalTransform,
            out float nearPlane,
            out float farPlane) {
            // Bound by ref, viewInfo reads the camera's _viewInfo field directly.
            ref ScaledViewInfo viewInfo = ref this.GetViewInfo();
            (Vector3F point, float boundsSize) = this.GetScaledBoundsCenterAndRadius(ref bounds);
            // zPos is the distance of the scaled bounds centre along the normalized look
            // direction; the planes enclose a sphere of the bounds radius around it. Example:
            // centre 10 ahead with radius 3 gives near 7 and far 13.
            float zPos = Vector3F.Dot(viewInfo.LookTo.GetNormalized(), point - viewInfo.Position);
            float lNearPlane = zPos - boundsSize;
            float lFarPlane = zPos + boundsSize;
            // When the whole sphere lies behind the camera, fixed planes at a quarter and a half
            // of the radius keep 0 < near < far. Example: radius 4 gives 1 and 2.
            if (lFarPlane <= 0) {
                lNearPlane = boundsSize / 4;
                lFarPlane = boundsSize / 2;
            }
            else {
                // Keeps near positive when the camera is inside the sphere. Example: zPos 1 and
                // radius 3 give near -2 and far 4, so near becomes 0.004.
                lNearPlane = Math.Max(lNearPlane, lFarPlane * 0.001f);
            }

            nearPlane = lNearPlane;
            farPlane = lFarPlane;

            Vector3D eyePosition = viewInfo.Position.ToVector3D();
            Vector3D centerPosition = viewInfo.LookAt.ToVector3D();
            Vector3D lookUp = viewInfo.LookUp.ToVector3D();


            // The normal transform is scaling combined with the look-at matrix, converted before
            // any projection is appended.
            Matrix4D scaling = Matrix4D.Scaling(this._scalingVector);
            scaling *= Matrix4D.LookAtRH(eyePosition, centerPosition, lookUp);
            Matrix4D.ToMatrix4F(ref scaling, out normalTransform);
            if (this.IsOrthogonal)
            {
                // Height is twice the Position-to-LookAt distance times tan(FOV/2), the
                // perspective frustum height at LookAt. Example: distance 10 and FOV π/2 give
                // height 20, and width is ratio times 20.
                float orthHeight = (float)(viewInfo.LookTo.GetLength() * Math.Tan(this.FieldOfViewVertical / 2)) * 2f;
                scaling *= Matrix4D.OrthoRH(screenRatioWDevByH * orthHeight, orthHeight, lNearPlane, lFarPlane);
            }
            else
                scaling *= Matrix4D.PerspectiveForRH(this.FieldOfViewVertical, screenRatioWDevByH, lNearPlane, lFarPlane);

            Matrix4D.ToMatrix4F(ref scaling, out viewTransform);
        }

        /// <summary>
        /// Перемещает и позицию и центр взгляда камеры.
        /// </summary>
        /// <param name="displacement">
        /// Насколько далеко нужно переместиться.
        /// </param>
        /// <param name="inScaledSpace">
        /// В случае, если этот параметр равен false, то <see cref="displacement"/> применяется к unscaled координатам, в противном
        /// случае <see cref="displacement"/> применяется к координатам, которые были умножены на вектор сжатия <see cref="ScalingVector"/>.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Pan(Vector3F displacement, bool inScaledSpace = false) {
            // Here the changing callback is raised before the validity delegate, the reverse of
            // SetScaledViewInfo.
            this.RaiseViewChanging();
            this._viewValid();
            // Scaled displacement is divided back by the scaling vector. Example: scaling (2,1,1)
            // and displacement (2,0,0) move the unscaled pose by (1,0,0).
            if (inScaledSpace) {
                ref ScaledViewInfo info = ref this.GetViewInfo();
                this._unscaledView.SetScaled(info.LookAt + displacement, info.Position + displacement, info.LookUp, this._scalingVector);
            }
            else {
                this._unscaledView.Set(
                    this._unscaledView.LookAt + displacement,
                    this._unscaledView.Position + displacement,
                    this._unscaledView.LookUp);
            }
            this.RaiseViewChanged(true);
        }

        /// <summary>
        /// <see cref="BaseCamera.ApplyZoomToLookAt(float,TelteRel.Interface.CameraView.DragState)"/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyZoomToLookAt(float unzoomCoefficient) {
            this.RaiseViewChanging();
            this._viewValid.Invoke();
            Vector3F lookAt = this._unscaledView.LookAt;
            // LookAt stays fixed and its offset to Position is multiplied by the coefficient.
            // Example: LookAt at the origin, Position (0,0,10) and coefficient 2 give Position
            // (0,0,20); 0 puts Position on LookAt.
            this._unscaledView.Set(lookAt, lookAt - unzoomCoefficient * (lookAt - this._unscaledView.Position), this._unscaledView.LookUp);
            this.RaiseViewChanged(true);
        }

        /// <summary>
        /// <see cref="BaseCamera.ApplyZoomAlongLook(float,TelteRel.Interface.CameraView.DragState)"/>
        /// </summary>
        /// <param name="displacementToLookAtCoeff">
        /// Коэффициент, на который будет умножаться вектор смещения по направлению к точке взгляда.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyZoomAlongLook(float displacementToLookAtCoeff) {
            this.RaiseViewChanging();
            this._viewValid.Invoke();
            // Both points move by the same multiple of the Position-to-LookAt vector, so their
            // distance is kept. Example: coefficient 0.5 and vector (0,0,-10) move both by
            // (0,0,-5).
            Vector3F displacement = displacementToLookAtCoeff * (this._unscaledView.LookAt - this._unscaledView.Position);
            this._unscaledView.Set(this._unscaledView.LookAt + displacement, this._unscaledView.Position + displacement, this._unscaledView.LookUp);
            this.RaiseViewChanged(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SynchronizeWith(Camera3D source, ref SynchronizationOptions options) {
            // Only the source's validity delegate runs; this camera raises neither changing nor
            // changed callbacks, and reports instead through the presentation tracker at the end.
            source._viewValid();
            // Full mode copies the source pose shifted by CameraPositionOffset. Otherwise LookAt
            // is kept, and only the source's LookAt-to-Position offset and LookUp are taken.
            if (options.Synch3DType == Synch3DType.Full) {
                Vector3F displacement = options.CameraPositionOffset;
                Vector3F newLookAt = source._unscaledView.LookAt + displacement;
                Vector3F newPosition = source._unscaledView.Position + displacement;
                this._unscaledView.Set(newLookAt, newPosition, source._unscaledView.LookUp);
            }
            else
                this._unscaledView.Set(this._unscaledView.LookAt, this._unscaledView.LookAt + (source._unscaledView.Position - source._unscaledView.LookAt), source._unscaledView.LookUp);
            // Writes the field directly, bypassing the ScalingVector setter and its callback.
            if (!options.NotSynchronize3DScalingVector)
                this._scalingVector = source._scalingVector;
            this._presentationTracker.TryRaiseChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseViewChanged(bool a) {
            _viewChanged(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseViewChanging() => _viewChanging.Invoke();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private (Vector3F point, float boundsSize) GetScaledBoundsCenterAndRadius(ref Bounds bounds) {
            // The radius is half the scaled diagonal. Example: min (0,0,0), max (2,2,1) and
            // scaling (1,1,1) give centre (1,1,0.5) and radius 1.5.
            Vector3F max = bounds.Max * _scalingVector,
                min = bounds.Min * _scalingVector,
                point = (max + min) / 2,
                halfDelta = (min - max) / 2;
            float boundsSize = halfDelta.GetLength();
            return (point, boundsSize);
        }

        /// <summary>
        /// Действие, которое вызывается после <see cref="_viewValid"/>, когда уже ничего не проверяется, но когда видимо данные
        /// уже являются валидными. 
        /// </summary>
        private readonly Action<bool> _viewChanged;

        /// <summary>
        /// Действие, которое вызывается перед <see cref="_viewValid"/>, когда уже проверяется видимое состояние {<see cref="CameraViewState"/>.
        /// Может использоваться для изменения этого состояния, например для анимации.
        /// </summary>
        private readonly Action _viewChanging;

        /// <summary>
        /// Действие, которое вызывается перед всеми событиями для проверки валидности видимых данных для событий, которые используют что-либо,
        /// звязанное с видимостью.
        /// </summary>
        private readonly Action _viewValid;

        private readonly PresentationTracker _presentationTracker;

        /// <summary>
        /// The only stored pose; every scaled view is derived from it.
        /// </summary>
        private readonly UnscaledCameraView _unscaledView = new UnscaledCameraView();
    }
}
