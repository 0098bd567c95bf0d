/*
 * A container widget whose area is a cube, sphere or cylinder mesh. Changing RoiType swaps the
 * mesh and recomputes the scaling constraint, and each keep flag only affects its own shape. Three
 * methods set MarkerTransform so the handles align with the widget's own axes, with world axes, or
 * with the camera. Scale handles are shown only in the own-axes mode.
 */
using System;

using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Primitives;

namespace TelteRel.Interface.PresentationData.Widget
{
    public class RoiControllerWidget : InteractiveContainerWidget
    {
        private const Int32 AreaResolution = 100;

        /// <summary>
        /// Light gray with alpha 100.
        /// </summary>
        private static readonly Color4 areaColor = new Color4(Colors.LightGray, 100);

        private readonly SortableModel areaItem;
        private RoiType roiType;
        private Boolean keepXYScalingForCylinder;
        private Boolean keepXYZScalingForSphere;

        public RoiControllerWidget() : this(new SortableModel())
        {
        }

        /// <summary>
        /// The area model goes to the base widget and is also kept here, so its mesh and color can
        /// change later; the mesh is built for roiType's default enum value.
        /// </summary>
        private RoiControllerWidget(SortableModel areaItem) : base(areaItem)
        {
            this.areaItem = areaItem;
            areaItem.Color = areaColor;
            UpdateMesh();
            UpdateScalingType();
        }

        public RoiType RoiType
        {
            get { return roiType; }
            set
            {
                if (roiType == value)
                    return;

                roiType = value;
                UpdateMesh();
                UpdateScalingType();

                // A null property name reports that all properties changed.
                OnPropertyChanged(null);
            }
        }

        public Color4 RoiColor
        {
            get { return areaItem.Color; }
            set
            {
                if (areaItem.Color == value)
                    return;

                areaItem.Color = value;
                OnPropertyChanged(null);
            }
        }

        public Boolean KeepXYScalingForCylinder
        {
            get { return keepXYScalingForCylinder; }
            set
            {
                if (keepXYScalingForCylinder == value)
                    return;

                keepXYScalingForCylinder = value;
                UpdateScalingType();
                OnPropertyChanged(null);
            }
        }

        public Boolean KeepXYZScalingForSphere
        {
            get { return keepXYZScalingForSphere; }
            set
            {
                if (keepXYZScalingForSphere == value)
                    return;

                keepXYZScalingForSphere = value;
                UpdateScalingType();
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Cube is always Free. Cylinder is XY only with its flag, and Sphere is XYZ only with its
        /// flag. Otherwise it is Free; for example, a sphere with only KeepXYScalingForCylinder set
        /// stays Free.
        /// </summary>
        private void UpdateScalingType()
        {
            if (roiType == RoiType.Cube)
            {
                ScalingKeepingType = ScalingKeepingType.Free;
                return;
            }

            if (roiType == RoiType.Cylinder && KeepXYScalingForCylinder)
            {
                ScalingKeepingType = ScalingKeepingType.XY;
                return;
            }

            if (roiType == RoiType.Sphere && KeepXYZScalingForSphere)
                ScalingKeepingType = ScalingKeepingType.XYZ;
            else
                ScalingKeepingType = ScalingKeepingType.Free;
        }

        private void UpdateMesh()
        {
            areaItem.SetMesh(GetMesh());
        }

        public void SetRotationToOwn()
        {
            // With an identity marker, the handles follow the widget's own rotation and scale.
            MarkerTransform = Matrix4F.Identity;
            IsScaleControllerVisible = true;
        }

        public void SetToRotationGlobal()
        {
            // Translation is stripped and the rest is inverted. Since the move code multiplies
            // MarkerTransform by the full transform, rotation and scale cancel, leaving handles on
            // world axes at the widget's position. Scale handles are hidden because these axes are
            // not the widget's own.
            var mt = GetFullTransform();
            var parentTransform = mt.GetWithNewTranslation(new Vector3F(0, 0, 0));
            Matrix4F newMarkerTransform;
            Matrix4F.InvertRef(ref parentTransform, out newMarkerTransform);
            MarkerTransform = newMarkerTransform;
            IsScaleControllerVisible = false;
        }

        public void SetToRotationToView(ContextView contextView)
        {
            var vin = contextView.CurrentCamera.GetViewInfo();
            var mt = GetFullTransform();

            Vector3F localNormal;
            // In 2D or orthographic view the viewing direction is the same everywhere. In
            // perspective it runs from the camera position to the widget origin.
            if (contextView.Mode2D || contextView.Camera3D.IsOrthogonal)
            {
                localNormal = vin.LookTo;
                localNormal = localNormal.GetNormalized();
            }
            else
            {
                localNormal = mt.GetTranslation() - vin.Position;
                localNormal = localNormal.GetNormalized();
            }

            Matrix4F transform;
            // The inverse full transform brings the normal and the camera up vector into
            // widget-local space.
            Matrix4F.InvertRef(ref mt, out transform);

            //нормаль
            localNormal = Matrix4F.TransformVector(ref localNormal, ref transform);
            var newNorm = localNormal.GetNormalized();

            //верх
            var lookUp = vin.LookUp;
            localNormal = Matrix4F.TransformVector(ref lookUp, ref transform);
            var newUp = localNormal.GetNormalized();

            localNormal = new Vector3F(0f, 0f, 0f);
            // A look-at frame at the origin built from the local normal and up; its translation is
            // zeroed and it is inverted to become the marker, tying handle orientation to the
            // view.
            var newTransform = Matrix4F.LookAtRightHanded(localNormal, newNorm, newUp);
            localNormal = new Vector3F(0f, 0f, 0f);
            newTransform = newTransform.GetWithNewTranslation(localNormal);

            Matrix4F newMarkerTransform;
            Matrix4F.InvertRef(ref newTransform, out newMarkerTransform);

            MarkerTransform = newMarkerTransform;
            IsScaleControllerVisible = false;
        }

        /// <summary>
        /// Primitive with a replaceable mesh and identity geometry transform; SetMesh raises
        /// OnMeshChanged so the new geometry is picked up.
        /// </summary>
        private class SortableModel : SingleColorPrimitive
        {
            private Mesh mesh;
            public void SetMesh(Mesh mesh)
            {
                this.mesh = mesh;
                OnMeshChanged();
            }
            public override Mesh GetMesh()
            {
                return mesh;
            }

            public override void GetGeometryTransforms(out Matrix4F own)
            {
                own = Matrix4F.Identity;
            }
        }

        /// <summary>
        /// Any RoiType other than these three throws ArgumentException.
        /// </summary>
        private Mesh GetMesh()
        {
            if (roiType == RoiType.Cube)
                return CubeMeshFactory.GenerateCube();
            if (roiType == RoiType.Sphere)
                return SphereMeshFactory.GetSphere(SphereMeshFactory.ResolutionToIterations(AreaResolution));
            if (roiType == RoiType.Cylinder)
                return CylinderMeshFactory.CreateCylinder(AreaResolution);

            throw new ArgumentException();
        }
    }
}
