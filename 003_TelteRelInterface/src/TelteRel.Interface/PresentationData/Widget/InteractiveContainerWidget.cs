/*
 * Wraps one render data object in a container that can be moved, rotated and scaled interactively,
 * and that can hold other containers of the same kind. Rotation and position live on the
 * container's own Transform, while per-axis scale lives on the wrapped object's transform, so the
 * two are edited separately. Euler angles and the center are cached fields kept in step with
 * Transform in both directions: angle and center setters rebuild the matrix, and Transform changes
 * re-extract angles and centers and then push new centers down through the children. Changing
 * fires when the wrapped object's transform changes, and ChangesFinished fires after edits made
 * through this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.Utilities;
using Matrix4F = TelteRel.Interface.Data.Matrix4F;

namespace TelteRel.Interface.PresentationData.Widget
{
    public class InteractiveContainerWidget : CompositeRenderData
    {
        /// <summary>
        /// Set and cleared only by AttachRoi and DetachRoi on the parent. It is null for a root,
        /// which GetFullTransform and GetParentFullTransform treat as having no further transform.
        /// </summary>
        private InteractiveContainerWidget parent;
        /// <summary>
        /// Containers attached with AttachRoi. They also sit in Collection, but are kept here as
        /// well so that center updates can recurse through them.
        /// </summary>
        private readonly List<InteractiveContainerWidget> children = new List<InteractiveContainerWidget>();
        public event Action Changing;
        public event Action<InteractiveContainerWidget> ChangesFinished;
        /// <summary>
        /// Property names raised for center changes, indexed 0 = X, 1 = Y, 2 = Z to match the axis
        /// index passed to SetCenterAndRotation.
        /// </summary>
        private static readonly string[] axisNames = { nameof(CenterX), nameof(CenterY), nameof(CenterZ) };

        public int WidgetPixelSize
        {
            get => Marker.PixelSize;
            set
            {
                if (Marker.PixelSize == value) return;
                Marker.PixelSize = value;
                OnPropertyChanged();
            }
        }

        public float RotationLinesThickness
        {
            get => roiControllerPresentation.RotationLinesThickness;
            set
            {
                if (roiControllerPresentation.RotationLinesThickness == value) return;
                roiControllerPresentation.RotationLinesThickness = value;
                OnPropertyChanged();
            }
        }

        private float rotationLinesHighlightedThickness = 4f;

        public float RotationLinesHighlightedThickness
        {
            get => rotationLinesHighlightedThickness;
            set
            {
                if (rotationLinesHighlightedThickness == value) return;
                rotationLinesHighlightedThickness = value;
                OnPropertyChanged();
            }
        }

        private float rotationLinesHighlightingThickness = 4f;

        public float RotationLinesHighlightingThickness
        {
            get => rotationLinesHighlightingThickness;
            set
            {
                if (rotationLinesHighlightingThickness == value) return;
                rotationLinesHighlightingThickness = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Given to the marker in the constructor; MaxControllerScaling can later replace or clear
        /// it.
        /// </summary>
        private static readonly float? DefaultMaxScaling = 1.5f;

        public float? MaxControllerScaling
        {
            get => Marker.MaxScaling;
            set => Marker.MaxScaling = value;
        }

        /// <summary>
        /// Scale is read from the diagonal of the wrapped object's transform, not from this
        /// container's Transform.
        /// </summary>
        public float ScaleX
        {
            get => InnerRenderData.GetTransformRef()[0, 0];
            set => SetNotUniformScaleX(0, value);
        }

        public float ScaleY
        {
            get => InnerRenderData.GetTransformRef()[1, 1];
            set => SetNotUniformScaleX(1, value);
        }

        public float ScaleZ
        {
            get => InnerRenderData.GetTransformRef()[2, 2];
            set => SetNotUniformScaleX(2, value);
        }

        /// <summary>
        /// Cached center behind CenterX/Y/Z, written by both ResetCenterFromObjectSide and
        /// SetCenterAndRotation.
        /// </summary>
        private Vector3F fullLocation;

        public float CenterX
        {
            get => fullLocation.X;
            set => SetCenterAndRotation(value, 0);
        }

        public float CenterY
        {
            get => fullLocation.Y;
            set => SetCenterAndRotation(value, 1);
        }

        public float CenterZ
        {
            get => fullLocation.Z;
            set => SetCenterAndRotation(value, 2);
        }

        /// <summary>
        /// Euler angles in degrees; UpdateTransformByAngles converts them to radians when it builds
        /// the rotation.
        /// </summary>
        private double thetaX;
        private double thetaY;
        private double thetaZ;

        /// <summary>
        /// Setting any single angle rebuilds the whole rotation from all three stored angles.
        /// </summary>
        public double ThetaX
        {
            get => thetaX;
            set
            {
                if (thetaX == value) return;
                thetaX = value;
                UpdateTransformByAngles();
                OnPropertyChanged();
            }
        }

        public double ThetaY
        {
            get => thetaY;
            set
            {
                if (thetaY == value) return;
                thetaY = value;
                UpdateTransformByAngles();
                OnPropertyChanged();
            }
        }

        public double ThetaZ
        {
            get => thetaZ;
            set
            {
                if (thetaZ == value) return;
                thetaZ = value;
                UpdateTransformByAngles();
                OnPropertyChanged();
            }
        }

        public bool IsControllerVisible
        {
            get => Marker.IsVisible;
            set => Marker.IsVisible = value;
        }

        private ScalingKeepingType scalingKeepingType;

        public ScalingKeepingType ScalingKeepingType
        {
            get => scalingKeepingType;
            set
            {
                if (scalingKeepingType == value) return;
                scalingKeepingType = value;
                OnPropertyChanged();
            }
        }

        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public Matrix4F MarkerTransform
        {
            get => Marker.Transform;
            set => Marker.Transform = value;
        }

        public bool IsScaleControllerVisible
        {
            get => roiControllerPresentation.IsScaleControllerVisible;
            set => roiControllerPresentation.IsScaleControllerVisible = value;
        }

        public SensitivityOptions SensitivityOptions { get; set; } = new SensitivityOptions();

        protected readonly RenderData InnerRenderData;
        protected readonly Marker Marker;
        private readonly RoiControllerPresentation roiControllerPresentation;

        /// <summary>
        /// The controller presentation is created before the marker because the marker is built
        /// from it. The wrapped object is added to Collection ahead of the marker, and the marker
        /// starts at 150 pixels with a maximum scaling of 1.5. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public InteractiveContainerWidget(RenderData innerRenderData)
        {
            IsBoundsVisible = false;
            InnerRenderData = innerRenderData ?? throw new NullReferenceException(nameof(innerRenderData));
            innerRenderData.PropertyChanged += InnerRenderDataOnPropertyChanged;
            roiControllerPresentation = new RoiControllerPresentation(this, innerRenderData);
            Marker = new Marker(roiControllerPresentation) {PixelSize = 150, MaxScaling = DefaultMaxScaling};
            Marker.PropertyChanged += MarkerOnPropertyChanged;
            Collection.Add(innerRenderData);
            Collection.Add(Marker);
        }

        /// <summary>
        /// Returns the diagonal entries M11, M22 and M33 of the wrapped transform, read through a
        /// ref. These are the same entries that ScaleX, ScaleY and ScaleZ read.
        /// </summary>
        public Vector3F GetScaling()
        {
            ref var transformRef = ref InnerRenderData.GetTransformRef();
            return new Vector3F(transformRef.M11, transformRef.M22, transformRef.M33);
        }

        /// <summary>
        /// parent is set before ResetCenterFromObjectSide so that the child's center is computed
        /// with this container in its transform chain.
        /// </summary>
        public void AttachRoi(InteractiveContainerWidget child)
        {
            child.parent = this;
            Collection.Add(child);
            children.Add(child);
            child.ResetCenterFromObjectSide();
        }

        /// <summary>
        /// Returns whether Collection held the child. The parent link and the children entry are
        /// cleared either way, and the child's cached center is not recomputed.
        /// </summary>
        public bool DetachRoi(InteractiveContainerWidget child)
        {
            child.parent = null;
            children.Remove(child);
            return Collection.Remove(child);
        }

        /// <summary>
        /// Plain render data joins Collection only, so it takes no part in center propagation.
        /// </summary>
        public void AttachRenderData(RenderData child)
        {
            Collection.Add(child);
        }

        public bool DetachRenderData(RenderData child)
        {
            return Collection.Remove(child);
        }

        /// <summary>
        /// Multiplies the local transform by each ancestor's Transform, from the nearest ancestor
        /// up to the root. If A is the parent of B, B gets B.Transform * A.Transform, so its own
        /// transform applies first, matching the row-vector use in SetCenterAndRotation.
        /// </summary>
        public Matrix4F GetFullTransform()
        {
            var retval = GetTransformRef();
            for (var node = parent; node != null; node = node.parent)
            {
                retval *= node.Transform;
            }

            return retval;
        }

        public Matrix4F GetParentFullTransform()
        {
            return parent?.GetFullTransform() ?? Matrix4F.Identity;
        }

        /// <summary>
        /// A reported Transform change re-derives the cached center and angles before base
        /// notification runs, so Transform handlers already see matching Center and Theta values.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == nameof(Transform))
            {
                ResetCenterFromObjectSide();
                ResetAnglesFromTransform();
            }

            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Builds the rotation in double precision, then converts it to float. With ThetaZ = 90 and
        /// the other angles 0, the first row becomes (0, 1, 0) and the second becomes (-1, 0, 0), a
        /// quarter turn about Z.
        /// </summary>
        private void UpdateTransformByAngles()
        {
            var cosX = Math.Cos(thetaX * Math.PI / 180d);
            var sinX = Math.Sin(thetaX * Math.PI / 180d);
            var cosY = Math.Cos(thetaY * Math.PI / 180d);
            var sinY = Math.Sin(thetaY * Math.PI / 180d);
            var cosZ = Math.Cos(thetaZ * Math.PI / 180d);
            var sinZ = Math.Sin(thetaZ * Math.PI / 180d);
            // The translation is read before the rotation is rebuilt and reapplied afterwards, so
            // changing an angle leaves the position in place.
            var translation = GetTransformRef().GetTranslation();
            var matrixD = Matrix4D.Identity;
            matrixD.M11 = cosY * cosZ;
            matrixD.M21 = cosZ * sinX * sinY - cosX * sinZ;
            matrixD.M31 = cosX * cosZ * sinY + sinX * sinZ;
            matrixD.M12 = cosY * sinZ;
            matrixD.M22 = cosX * cosZ + sinX * sinY * sinZ;
            matrixD.M32 = -cosZ * sinX + cosX * sinY * sinZ;
            matrixD.M13 = -sinY;
            matrixD.M23 = cosY * sinX;
            matrixD.M33 = cosX * cosY;
            Matrix4D.ToMatrix4F(ref matrixD, out var matrixF);
            Transform = matrixF.GetWithNewTranslation(translation);
            OnChanged();
        }

        /// <summary>
        /// Inverts the matrix layout used by UpdateTransformByAngles. atan2(M23, M33) gives ThetaX
        /// and atan2(M12, M11) gives ThetaZ; for the quarter turn about Z, that is atan2(1, ~0) =
        /// 90. ThetaY takes the positive root of M23² + M33² as its cosine, so it always lands in
        /// [-90, 90].
        /// </summary>
        private void ResetAnglesFromTransform()
        {
            var t = GetTransformRef();
            var newThetaX = Math.Atan2(t.M23, t.M33) * 180d / Math.PI;
            var newThetaY = Math.Atan2(-t.M13, Math.Sqrt(MathExt.Square(t.M23) + MathExt.Square(t.M33))) * 180d / Math.PI;
            var newThetaZ = Math.Atan2(t.M12, t.M11) * 180d / Math.PI;
            SetProperty(ref thetaX, newThetaX, nameof(ThetaX));
            SetProperty(ref thetaY, newThetaY, nameof(ThetaY));
            SetProperty(ref thetaZ, newThetaZ, nameof(ThetaZ));
            ResetChildrenCenters();
        }

        /// <summary>
        /// Moves the center along one axis in world space. The world position is the local
        /// transform times the parent chain, and nothing happens if that axis already equals value.
        /// Otherwise the edited point is mapped back through the inverted parent chain and written
        /// as the new local translation, keeping the rotation. For example, with a parent
        /// translated by (10, 0, 0), setting CenterX = 12 gives a local X of 2.
        /// </summary>
        private void SetCenterAndRotation(float value, int index)
        {
            var parentFullTransform = GetParentFullTransform();
            var transform = Transform;
            var fullLocation = transform * parentFullTransform;
            var localizedFullLocation = fullLocation.GetTranslation();
            if (localizedFullLocation[index] == value) return;
            Matrix4F.InvertRef(ref parentFullTransform, out var parentFullTransformInverted);
            localizedFullLocation[index] = value;
            this.fullLocation = localizedFullLocation * parentFullTransformInverted;
            Transform = transform.GetWithNewTranslation(this.fullLocation);
            ResetChildrenCenters();
            OnPropertyChanged(axisNames[index]);
            OnChanged();
        }

        /// <summary>
        /// Refreshes the cached center from the full transform, raising a change per axis, and then
        /// recurses into the children. The early return when nothing moved also skips the recursion
        /// for the whole subtree.
        /// </summary>
        private void ResetCenterFromObjectSide()
        {
            var transform = GetFullTransform();
            var newFullLocation = transform.GetTranslation();
            if (newFullLocation == fullLocation) return;
            SetProperty(ref fullLocation.X, newFullLocation.X, axisNames[0]);
            SetProperty(ref fullLocation.Y, newFullLocation.Y, axisNames[1]);
            SetProperty(ref fullLocation.Z, newFullLocation.Z, axisNames[2]);
            ResetChildrenCenters();
        }

        private void ResetChildrenCenters()
        {
            foreach (var childObject in children)
            {
                childObject.ResetCenterFromObjectSide();
            }
        }

        /// <summary>
        /// Edits one diagonal entry of the wrapped transform and writes it back through
        /// InnerRenderData.Transform. InnerRenderDataOnPropertyChanged then reports the scale
        /// properties if that assignment raises a Transform change.
        /// </summary>
        private void SetNotUniformScaleX(int index, float value)
        {
            var transform = InnerRenderData.Transform;
            if (transform[index, index] == value) return;
            transform[index, index] = value;
            InnerRenderData.Transform = transform;
            OnChanged();
        }

        /// <summary>
        /// Only Transform changes on the wrapped object matter here. They raise Changing first and
        /// then report all three scale properties, since any diagonal entry may have changed.
        /// </summary>
        private void InnerRenderDataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Transform))
            {
                OnChanging();
                OnPropertyChanged(nameof(ScaleX));
                OnPropertyChanged(nameof(ScaleY));
                OnPropertyChanged(nameof(ScaleZ));
            }
        }

        private void OnChanging()
        {
            Changing?.Invoke();
        }

        /// <summary>
        /// Passes this container to handlers so that one handler can serve many widgets.
        /// </summary>
        internal void OnChanged()
        {
            ChangesFinished?.Invoke(this);
        }

        /// <summary>
        /// Re-derives the center and then the angles from the current transforms, and announces the
        /// end of a change. Both OnTransformInteractionFinished and
        /// CalculateProjectionLinesPosition delegate to it.
        /// </summary>
        internal void RecalcProperties()
        {
            ResetCenterFromObjectSide();
            ResetAnglesFromTransform();
            OnChanged();
        }

        internal void OnTransformInteractionFinished()
        {
            RecalcProperties();
        }

        internal void CalculateProjectionLinesPosition()
        {
            RecalcProperties();
        }

        /// <summary>
        /// Forwards the marker's visibility change under IsControllerVisible, so anything bound to
        /// the wrapper property stays current.
        /// </summary>
        private void MarkerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Marker.IsVisible))
            {
                OnPropertyChanged(nameof(IsControllerVisible));
            }
        }
    }
}
