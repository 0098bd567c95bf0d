using System;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.Interaction.RenderDataInteraction;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.PresentationData.Widget
{
    /// <summary>
    /// Класс обработчика мыши, вращающий виджет в плоскости.
    /// </summary>
    public class InPlaneRotationInteractor : BaseMovingInteractor
    {
        #region Fields

        private readonly InteractiveContainerWidget _interactiveContainerWidget;
        private readonly RenderData _tangentLine;
        private Vector3F _planeAxis;
        private Matrix4F _planeMatrix;
        private Vector3F _tangentAxis;
        private Vector3F _ortho;

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор класса <see cref="InPlaneRotationInteractor" />.
        /// </summary>
        /// <param name="orthoIndex">Индекс оси ортогональной плоскости.</param>
        /// <param name="interactiveContainerWidget">
        /// Объект, использующий данный обработчик мыши.
        /// </param>
        /// <param name="tangentLine">
        /// Объект, отображающий касательную линию.
        /// </param>
        public InPlaneRotationInteractor(
            int orthoIndex,
            InteractiveContainerWidget interactiveContainerWidget,
            RenderData tangentLine)
        {
            _interactiveContainerWidget =
                interactiveContainerWidget ?? throw new NullReferenceException(
                    $"{nameof(interactiveContainerWidget)} can't be null");
            _tangentLine = tangentLine ??
                           throw new NullReferenceException($"{nameof(tangentLine)} can't be null");
            // Unit vector along the axis chosen by orthoIndex; index 2 gives (0, 0, 1).
            _planeAxis = new Vector3F { [orthoIndex] = 1 };
        }

        #endregion

        #region Methods implementations

        /// <summary>
        /// Вызывается в случае, если происходит движение объекта, применяющего
        /// данный обработчик нажатий.
        /// </summary>
        /// <param name="pickData">
        /// Информация о том, где был произведен вызов события.
        /// </param>
        /// <param name="arg">
        /// Параметры события мыши.
        /// </param>
        protected override void OnMove(PickData pickData, IChartEventArg arg)
        {
            ScaledViewInfo viewInfo = arg.GetViewInfo();
            Vector3F cameraDir = viewInfo.LookAt - viewInfo.Position;
            // (o × v) × o keeps the part of v perpendicular to _ortho, here the camera's right
            // direction. It is zero when v is parallel to _ortho, hence the guard before
            // normalizing.
            Vector3F localRightDir = Vector3F.Cross(Vector3F.Cross(_ortho,
                Vector3F.Cross(cameraDir, viewInfo.LookUp)), _ortho);
            if (localRightDir != Vector3F.Zero) localRightDir = localRightDir.GetNormalized();
            Vector3F localUpDor = Vector3F.Cross(Vector3F.Cross(_ortho, viewInfo.LookUp),
                _ortho);
            if (localUpDor != Vector3F.Zero) localUpDor = localUpDor.GetNormalized();
            // Shift since the previous mouse location rather than since the press, so each move
            // applies a small increment.
            Vector2F mouseShift = arg.InteractorEventArg.RelativeLocation - PrevRelativeLocation;
            Vector3F worldShift = mouseShift.X * localRightDir + mouseShift.Y * localUpDor;
            Matrix4F markerMatrix = _interactiveContainerWidget.MarkerTransform;
            Matrix4F inverseMatrix;
            Matrix4F.InvertRef(ref markerMatrix, out inverseMatrix);
            // Only the part of the drag along the tangent turns the widget. That length times
            // RotationFactor gives the angle.
            var shiftRotation = Matrix4F.RotationAxis(_planeAxis,
                -Vector3F.Dot(_tangentAxis, worldShift) *
                _interactiveContainerWidget.SensitivityOptions.RotationFactor);
            // The marker matrix and its inverse wrap the rotation so it turns about _planeAxis in
            // the marker's frame. The result is then composed with the accumulated Transform.
            _interactiveContainerWidget.Transform =
                inverseMatrix * shiftRotation * markerMatrix *
                _interactiveContainerWidget.Transform;
            ApplyTransformationMatrix();
        }

        /// <summary>
        /// Вызывается в случае, если началось обработка объекта,
        /// применяющего данный обработчик нажатий.
        /// </summary>
        /// <param name="pickData">
        /// Информация о том, где был произведен вызов события.
        /// </param>
        /// <param name="arg">
        /// Параметры события мыши.
        /// </param>
        protected override void OnStartInteraction(PickData pickData, IChartEventArg arg)
        {
            Matrix4F matrix = _interactiveContainerWidget.MarkerTransform *
                              _interactiveContainerWidget.GetFullTransform();
            // _ortho, the world-space plane normal, is set only here, so OnMove relies on
            // OnStartInteraction having run first.
            _ortho = Matrix4F.TransformVector(ref _planeAxis, ref matrix);
            Vector3F origin = matrix.GetTranslation();
            Vector3F? point = arg.CrossWithPlane(arg.InteractorEventArg.RelativeLocation,
                new ValueTuple<Vector3F, Vector3F>(origin, _ortho), out _);
            // With no crossing point, the tangent is taken across the view direction instead of
            // from the picked radius.
            if (point != null)
            {
                Vector3F direction = point.Value - origin;
                // Perpendicular to both the radius and the normal, so it is tangent to the circle
                // through the picked point.
                _tangentAxis = Vector3F.Cross(direction, _ortho);
                // Places the tangent line one unit out from the centre along that radius.
                origin += direction.GetNormalized();
            }
            else
            {
                ScaledViewInfo viewInfo = arg.GetViewInfo();
                Vector3F cameraDir = viewInfo.LookAt - viewInfo.Position;
                _tangentAxis = Vector3F.Cross(cameraDir, _ortho);
                origin = arg.CrossWithLookAtPlane(arg.InteractorEventArg.RelativeLocation) +
                         cameraDir.GetNormalized();
            }

            _tangentLine.IsVisible = true;
            // Must be unit length before the Acos below, whose argument has to stay within [-1,
            // 1].
            _tangentAxis = _tangentAxis.GetNormalized();
            // Rotates the X axis onto _tangentAxis, then moves it to origin.
            Matrix4F fromTangentMatrix =
                Matrix4F.RotationAxis(
                    Vector3F.Cross(Vector3F.UnitX, _tangentAxis).GetNormalized(),
                    Math.Acos(Vector3F.Dot(Vector3F.UnitX, _tangentAxis))) *
                Matrix4F.Translation(origin);
            _planeMatrix = fromTangentMatrix;
            ApplyTransformationMatrix();
        }

        /// <summary>
        /// Вызывается в случае, если обработка объекта, применяющего
        /// данный обработчик нажатий, закончилась.
        /// </summary>
        /// <param name="pickData">
        /// Информация о том, где был произведен вызов события.
        /// </param>
        /// <param name="arg">
        /// Параметры события мыши.
        /// </param>
        protected override void OnFinishInteraction(PickData pickData, IChartEventArg arg)
        {
            _tangentLine.IsVisible = false;
            _interactiveContainerWidget.CalculateProjectionLinesPosition();
        }

        /// <summary>
        /// Вызывается, когда происходит применение трансформации.
        /// </summary>
        private void ApplyTransformationMatrix()
        {
            // Recomputed after every move, because the container's Transform changes. The inverse
            // of the container's matrix is appended to the world-space _planeMatrix.
            Matrix4F containerMatrix = _interactiveContainerWidget.MarkerTransform *
                                       _interactiveContainerWidget.GetFullTransform();
            containerMatrix = Matrix4F.Invert(containerMatrix);
            _tangentLine.Transform = _planeMatrix * containerMatrix;
        }

        /// <summary>
        /// Вызывается, когда происходит двойное нажатие.
        /// </summary>
        /// <param name="pickData">
        /// Данные о месте нажатия. Она отличается от status только в том
        /// случае, если для какого-либо ребенка выполняется обработка
        /// этого вызова.
        /// </param>
        /// <param name="args">
        /// Параметры события мыши.
        /// </param>
        public override void DoubleClick(PickData pickData, IChartEventArg args)
        {
            // Ignored during a drag. Otherwise it drops rotation and scale, keeping only the
            // translation.
            if (IsOnInteraction) return;
            _interactiveContainerWidget.Transform = Matrix4F.Identity.GetWithNewTranslation(
                _interactiveContainerWidget.Transform.GetTranslation());
            args.InteractorEventArg.HandleEvent();
        }

        /// <inheritdoc />
        protected override void OnEntering(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnEntering(pickData, chartEventArg);
            // Highlight thickness on enter, restored on leave; only Line objects are affected.
            if (pickData.RenderData is Line line)
                line.Thickness = _interactiveContainerWidget.RotationLinesHighlightedThickness;
        }

        /// <inheritdoc />
        protected override void OnLeaving(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnLeaving(pickData, chartEventArg);
            if (pickData.RenderData is Line line)
                line.Thickness = _interactiveContainerWidget.RotationLinesThickness;
        }

        #endregion
    }
}
