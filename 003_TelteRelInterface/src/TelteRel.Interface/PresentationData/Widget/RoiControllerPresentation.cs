/*
 * Builds the handle set of a ROI controller as one composite. It holds three rings that rotate
 * about each axis, three spheres for scaling, three cones for moving, and a hidden double-arrow
 * surface passed to every rotation interactor. Each group is colored per axis, and each interactor
 * is bound to the same container widget, so dragging any handle changes that widget. Instance
 * order in each collection matches the axis index, which the hover and move code relies on.
 */
using System;

using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.PresentationData.Primitives;

namespace TelteRel.Interface.PresentationData.Widget
{
    /// <summary>
    /// Вспомогательный класс для представления виджета RoiController
    /// </summary>
    public class RoiControllerPresentation : CompositeRenderData
    {
        /// <summary>
        /// The ring is 100 segments, 3.6 degrees each.
        /// </summary>
        private const Int32 RotationResolution = 100;

        /// <summary>
        /// Uniform 0.2 scale applied first in every sphere and cone transform.
        /// </summary>
        private static readonly Matrix4F elementsScale = Matrix4F.Scaling(new Vector3F(0.2f));

        private readonly Line[] rotationElements;

        private readonly MultiColorPrimitiveCollection scaleElements;

        public Single RotationLinesThickness
        {
            get { return rotationThickness; }
            set
            {
                // An equal value skips updating the lines and raising the notification.
                if (rotationThickness == value) return;

                rotationThickness = value;
                foreach (var line in rotationElements)
                    line.Thickness = value;

                OnPropertyChanged(nameof(RotationLinesThickness));
            }
        }

        private Single rotationThickness = 1;

        public Boolean IsScaleControllerVisible
        {
            get { return scaleElements.IsVisible; }
            set { scaleElements.IsVisible = value; }
        }

        public RoiControllerPresentation(InteractiveContainerWidget interactiveContainerWidget,
            RenderData renderDataForScaling)
        {
            // Despite its name, this is a hidden, non-hit-testable double arrow shared by all
            // three rotation interactors.
            var sphereRenderData = GetSphereRenderData();

            //элементы, регулирующие координаты
            rotationElements = new[]
            {
                GetRotationElement(0, interactiveContainerWidget, sphereRenderData),
                GetRotationElement(1, interactiveContainerWidget, sphereRenderData),
                GetRotationElement(2, interactiveContainerWidget, sphereRenderData)
            };

            //сферы вдоль координат для скейлинга
            scaleElements = new MultiColorPrimitiveCollection()
            {
                Mesh = SphereMeshFactory.GetSphere(2),
            };

            // The scale interactor receives its own collection and the separately supplied
            // renderDataForScaling.
            scaleElements.Interactor = new InteractiveCompositeScaleByPanInteractor(interactiveContainerWidget, renderDataForScaling, scaleElements);

            // One copied color array is passed to both collections.
            var axesColors = AxesColorsHelper.GetAxesColors();
            scaleElements.SetTransformsAndColor(new[]
            {
                GetScaleElementTransform(0),
                GetScaleElementTransform(1),
                GetScaleElementTransform(2)
            }, axesColors);

            //чтобы двигать объекты
            var collection = new MultiColorPrimitiveCollection
            {
                Mesh = ConeMeshFactory.GetCone(20),
                Interactor = new RoiControllerMoveArrowInteractor(interactiveContainerWidget)
            };

            collection.SetTransformsAndColor(new []
            {
                GetMoveElementTransform(0),
                GetMoveElementTransform(1),
                GetMoveElementTransform(2)
            }, axesColors);

            // Added in this order: scale spheres, move cones, the three rings, then the hidden
            // arrow surface.
            Collection.Add(scaleElements);
            Collection.Add(collection);
            foreach (var rotationElement in rotationElements)
                Collection.Add(rotationElement);
            Collection.Add(sphereRenderData);
        }

        private Line GetRotationElement(Int32 calculateAxisIndex, InteractiveContainerWidget container,
            RenderData sphereRenderData)
        {
            // Every ring uses the same unit circle, whose normal is X, rotated from axis 0 to the
            // given axis; its color and interactor use the same index.
            return new Line
            {
                Color = AxesColorsHelper.GetAxisColor(calculateAxisIndex),
                Thickness = rotationThickness,
                PickingThickness = container.RotationLinesHighlightingThickness,
                Points = RoiControllerPresentation.GetRotationElementPoints(),
                Transform = Matrix4F.RotationBetweanAxes(0, calculateAxisIndex),
                Interactor = new InPlaneRotationInteractor(calculateAxisIndex, container, sphereRenderData),
            };
        }

        private static Matrix4F GetScaleElementTransform(Int32 scaleIndex)
        {
            // Sphere placed 1.2 along the axis: index 1 gives translation (0,1.2,0), combined with
            // the 0.2 scale.
            return
                elementsScale*
                    Matrix4F.Translation(1.2f*new Vector3F() {[scaleIndex] = 1});
        }

        private static Matrix4F GetMoveElementTransform(Int32 scaleIndex)
        {
            // The cone is offset 1.4 along Z and then rotated from Z to the given axis, so the
            // cones lie beyond the scale spheres at 1.2.
            return
                elementsScale*
                    Matrix4F.Translation(1.4f*Vector3F.UnitZ)*
                        Matrix4F.RotationBetweanAxes(2, scaleIndex);
        }

        internal static RenderData GetSphereRenderData()
        {
            var arrow = new Arrow
            {
                TipToFullLengthRatio = 0.33f,
                BaseToConeRadiusRatio = 0.33f,
                Direction = Vector3F.UnitX,
                Resolution = 10,
                Radius = 0.1f,
            };
            var mesh = arrow.GetMesh();

            Matrix4F matrixArrow;
            arrow.GetGeometryTransforms(out matrixArrow);
            // Arrow geometry is halved.
            matrixArrow = matrixArrow*Matrix4F.Scaling(0.5f);

            // The second copy is rotated by pi about Z, so the two arrows point in opposite
            // directions along X.
            var surface = new Surface
            {
                IsVisible = false,
                SurfaceMesh =
                    Mesh.Concat(mesh.GetTransformed(matrixArrow),
                        mesh.GetTransformed(matrixArrow*
                                            Matrix4F.RotationAxis(Vector3F.UnitZ, Math.PI))),
                Color = Colors.Violet,
                IsHitTestVisible = false,
            };

            return surface;
        }

        internal static Vector3F[] GetRotationElementPoints()
        {
            // 100 points on the unit circle in the YZ plane. The extra last slot repeats point 0,
            // so the polyline closes.
            var vertexes = new Vector3F[RotationResolution + 1];
            for (var i = 0; i < RotationResolution; i++)
            {
                var ang = i*(2*Math.PI/RotationResolution);
                vertexes[i] = new Vector3F(0, (Single) Math.Cos(ang), (Single) Math.Sin(ang));
            }

            vertexes[RotationResolution] = vertexes[0];

            return vertexes;
        }
    }
}
