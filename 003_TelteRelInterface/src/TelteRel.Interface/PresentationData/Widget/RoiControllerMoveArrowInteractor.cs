/*
 * Drags the widget along one of its three arrow axes and recolors the arrow under the cursor.
 * During a drag, each move projects the pointer motion onto the picked axis as seen on screen. The
 * result is converted into the parent's space and appended to the container's Transform.
 * Double-click clears that axis's translation, and the end of a drag notifies the container.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.PresentationData.Collections;

namespace TelteRel.Interface.PresentationData.Widget
{
    /// <summary>
    /// Перемещает виджет вдоль выбранной оси при перетаскивании стрелки.
    /// </summary>
    internal class RoiControllerMoveArrowInteractor : MovingAlongAxisInteractor
    {
        private readonly InteractiveContainerWidget container;

        public RoiControllerMoveArrowInteractor(InteractiveContainerWidget container)
        {
            this.container = container;
        }

        protected override void OnMove(PickData pickData, IChartEventArg chartEventArg)
        {
            // MarkerTransform is applied before the container's full transform, so the arrow axis
            // follows the current handle orientation (own, global or view-aligned).
            var fullTransform = container.MarkerTransform*container.GetFullTransform();
            // Unit vector along the picked axis; index 1 gives (0,1,0).
            var axis = new Vector3F {[pickData.GetRoundedIndex()] = 1};
            axis = Matrix4F.TransformVector(ref axis, ref fullTransform);

            // The widget's world origin anchors the look-at plane used to project the pointer
            // motion.
            var delta = GetDeltaAlongVector(axis, fullTransform.GetTranslation(), chartEventArg);
            delta = container.SensitivityOptions.PanFactor*delta;

            // The delta is in world space; the inverse parent transform expresses it in the space
            // where container.Transform is applied.
            var parentInverse = Matrix4F.Invert(container.GetParentFullTransform());
            container.Transform *= Matrix4F.Translation(Matrix4F.TransformVector(ref delta, ref parentInverse));
        }

        public override void DoubleClick(PickData pickData, IChartEventArg chartEventArg)
        {
            base.DoubleClick(pickData, chartEventArg);
            // Skipped while a drag is in progress.
            if (IsOnInteraction)
                return;

            //сбрасываем смещение вдоль выбранной оси
            var translation = container.Transform.GetTranslation();
            // Only the picked component is cleared: translation (3,4,5) with index 0 becomes
            // (0,4,5).
            translation[pickData.GetRoundedIndex()] = 0;
            container.Transform = container.Transform.GetWithNewTranslation(translation);
            chartEventArg.InteractorEventArg.HandleEvent();
        }

        protected override void OnStartInteraction(PickData pickData, IChartEventArg chartEventArg)
        {
        }

        protected override void OnFinishInteraction(PickData pickData, IChartEventArg chartEventArg)
        {
            // OnStartInteraction does nothing; only the end of a drag is reported to the
            // container.
            container.OnTransformInteractionFinished();
        }

        protected override void OnEntering(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnEntering(pickData, chartEventArg);

            var multiColor = pickData.RenderData as MultiColorPrimitiveCollection;
            // Only the three-cone collection is recolored: the picked cone gets its highlight and
            // the other two return to normal colors.
            if (multiColor != null && multiColor.Colors.Length == 3)
            {
                var colors = AxesColorsHelper.GetAxesColors();
                colors[pickData.GetRoundedIndex()] = AxesColorsHelper.GetHighlightedAxisColor(pickData.GetRoundedIndex());
                multiColor.Colors = colors;
            }
        }

        protected override void OnLeaving(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnLeaving(pickData, chartEventArg);

            var multiColor = pickData.RenderData as MultiColorPrimitiveCollection;
            if (multiColor != null && multiColor.Colors.Length == 3)
            {
                multiColor.Colors = AxesColorsHelper.GetAxesColors();
            }
        }
    }
}
