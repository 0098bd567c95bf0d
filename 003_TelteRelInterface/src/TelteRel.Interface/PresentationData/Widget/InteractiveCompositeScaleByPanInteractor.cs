/*
 * Scales a target RenderData along one axis of a container widget while the user drags a picked
 * widget part. At the start of a drag, the point where the pointer meets the look-at plane through
 * the widget origin is recorded. Each move projects the step since the previous point onto the
 * picked axis, turns it into a clamped scale factor and multiplies it into the target transform.
 * When the drag finishes, the widget recalculates its properties. Hovering recolors the picked
 * part, and a double-click resets the scale on that axis.
 */
using System;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.Utilities;

namespace TelteRel.Interface.PresentationData.Widget
{
    public class InteractiveCompositeScaleByPanInteractor : MovingAlongAxisInteractor
    {
        private readonly MultiColorPrimitiveCollection _widgetParts;
        private readonly InteractiveContainerWidget _parentWidget;
        private readonly RenderData _dataForScaling;
        private Vector3F _originalLookAt;
        private Vector3F _lastPosition;

        public InteractiveCompositeScaleByPanInteractor(InteractiveContainerWidget interactiveContainerWidget,
                                                        RenderData dataForScaling,
                                                        MultiColorPrimitiveCollection multiColorPrimitiveCollection)
        {
            _parentWidget = interactiveContainerWidget;
            _dataForScaling = dataForScaling;
            _widgetParts = multiColorPrimitiveCollection;
        }

        protected override void OnMove(PickData pickData, IChartEventArg arg)
        {
            // Value throws InvalidOperationException if the pointer ray does not cross the plane.
            var newPos = GetWorldPositionCrossingXyPlane(arg).Value;
            var transform = _parentWidget.GetFullTransform();
            var widgetPosition = transform.GetTranslation();
            var shiftedLast = newPos - widgetPosition;
            var shiftedPrev = _lastPosition - widgetPosition;
            var shiftedStartPos = _originalLookAt - widgetPosition;
            var id = pickData.GetRoundedIndex();
            // Builds a unit vector on the picked axis index, then maps it through the full widget
            // transform. Any length the transform gives this vector scales lenEdge, lenV and
            // lenOrigV alike, so it cancels out in the ratio below.
            var axes = new Vector3F { [id] = 1f };
            axes = Matrix4F.TransformVector(ref axes, ref transform);
            var lenEdge = Vector3F.Dot(shiftedStartPos, axes);
            var lenV = Vector3F.Dot(shiftedLast, axes);
            var lenOrigV = Vector3F.Dot(shiftedPrev, axes);
            // The factor is the step along the axis relative to the start distance. Example: with
            // ScaleFactor 1, lenEdge 2, lenV 2.5 and lenOrigV 2, the factor is 1 + 0.5 / 2 = 1.25,
            // which the next line clamps to 1.2.
            var factorScale = 1 + _parentWidget.SensitivityOptions.ScaleFactor * (lenV - lenOrigV) / lenEdge;
            // The clamp limits a single move to a change between 0.8 and 1.2. Factors compound
            // over successive moves, so a whole drag can scale further.
            factorScale = Math.Min(Math.Max(factorScale, 0.8f), 1.2f);
            var vec = new Vector3F(1);
            // Picks the axes to scale. The picked axis is always scaled. If its flag is set in
            // ScalingKeepingType, every other flagged axis gets the same factor. Example: with
            // flags 0b101, picking axis 0 scales axes 0 and 2, while picking axis 1 scales only
            // axis 1.
            var keep = (int)_parentWidget.ScalingKeepingType;
            var isOppositesKeeping = keep.IsBitEnabled(id);
            for (var i = 0; i < 3; i++)
            {
                if (id == i || (isOppositesKeeping && keep.IsBitEnabled(i)))
                {
                    vec[i] = factorScale;
                }
            }
            // Post-multiplies the current transform. Storing newPos makes the next move measure
            // only the new step, not the whole drag.
            _dataForScaling.Transform *= Matrix4F.Scaling(vec);
            _lastPosition = newPos;
        }

        private Vector3F? GetWorldPositionCrossingXyPlane(IChartEventArg a)
        {
            var transform = _parentWidget.GetFullTransform();
            var translation = transform.GetTranslation();
            bool dontCare;
            return a.CrossWithLookAtPlane(a.InteractorEventArg.RelativeLocation, translation, out dontCare);
        }

        public override void DoubleClick(PickData pickData, IChartEventArg args)
        {
            base.DoubleClick(pickData, args);
            // A double-click during a drag is ignored.
            if (IsOnInteraction)
            {
                return;
            }

            var mx = _dataForScaling.Transform;
            var i = pickData.GetRoundedIndex();
            // Writes 1 into the diagonal entry of the picked axis, which removes the accumulated
            // scale on that axis when the transform holds no rotation there.
            mx[i, i] = 1;
            _dataForScaling.Transform = mx;
            args.InteractorEventArg.HandleEvent();
        }

        protected override void OnStartInteraction(PickData pickData, IChartEventArg arg)
        {
            // Both points start equal, so the first move measures from the drag start, and lenEdge
            // keeps this start point for the whole drag.
            _originalLookAt = _lastPosition = GetWorldPositionCrossingXyPlane(arg).Value;
        }

        protected override void OnFinishInteraction(PickData pickData, IChartEventArg arg)
        {
            _parentWidget.RecalcProperties();
        }

        protected override void OnEntering(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnEntering(pickData, chartEventArg);
            var colors = AxesColorsHelper.GetAxesColors();
            colors[pickData.GetRoundedIndex()] = AxesColorsHelper.GetHighlightedAxisColor(pickData.GetRoundedIndex());
            // Starts from the default axis colors and swaps in the highlight only for the hovered
            // axis. Leaving restores all the defaults.
            _widgetParts.Colors = colors;
        }

        protected override void OnLeaving(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnLeaving(pickData, chartEventArg);
            _widgetParts.Colors = AxesColorsHelper.GetAxesColors();
        }
    }
}
