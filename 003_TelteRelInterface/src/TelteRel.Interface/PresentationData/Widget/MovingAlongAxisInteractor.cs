using System;
using System.Linq;

using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.Interaction.RenderDataInteraction;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.PresentationData.Primitives;
using TelteRel.Interface.PresentationData.Widget;

namespace TelteRel.Interface.PresentationData.Widget
{
    /// <summary>
    /// Вспомогательный класс для перемещения влоть оси.
    /// </summary>
    public abstract class MovingAlongAxisInteractor : BaseMovingInteractor
    {
        /// <summary>
        /// Maps the mouse motion since PrevRelativeLocation onto the given vector. Both screen
        /// points are intersected with the look-at plane through dataCenter. The result is Dot(v,
        /// d)*v, so a vector of length 2 gives four times the in-plane component.
        /// </summary>
        protected Data.Vector3F GetDeltaAlongVector(Data.Vector3F orthoVectorTransformed, Data.Vector3F dataCenter,
            IChartEventArg chartEventArg)
        {
            //преобразуем координаты из экранных координаты в rl которые лежат в плоскости проходящей через данный вектор и через нормальный вектор плоскости
            Boolean crossed;
            var from = chartEventArg.CrossWithLookAtPlane(PrevRelativeLocation, dataCenter, out crossed);
            var to = chartEventArg.CrossWithLookAtPlane(chartEventArg.InteractorEventArg.RelativeLocation, dataCenter, out crossed);
            var deltaInPlane = (to - from).Value;
            
            //вычисляем сдвиг вдоль оси стрелки в локальных координатах контроллера 
            var orthoVectorProjection = Data.Vector3F.Dot(orthoVectorTransformed, deltaInPlane)*
                                        orthoVectorTransformed;

            //если ось сонаправлена со взглядом, то в этой плоскости мы не сможем сдвинуть данные, поэтому мы сдвигаем его на мышь по экрану
            //for instance when looking along the x axis and pulling an axis-x widget
            var viewInfo = chartEventArg.GetViewInfo();
            // Looking along the axis, the in-plane delta has almost no component on it. Vertical
            // mouse motion is then used instead, scaled by the un-normalized LookTo.
            if (Data.Vector3F.IsCollinear(orthoVectorTransformed, viewInfo.LookTo.GetNormalized()))
                orthoVectorProjection = (chartEventArg.InteractorEventArg.RelativeLocation - PrevRelativeLocation).Y * viewInfo.LookTo;
            
            return orthoVectorProjection;         
        }

        protected override void OnEntering(PickData pickData, IChartEventArg chartEventArg)
        {
            base.OnEntering(pickData, chartEventArg);

            var multiColor = pickData.RenderData as MultiColorPrimitiveCollection;
            // Only collections with one color per axis are recolored. A fresh copy of the defaults
            // also clears a highlight left on another axis.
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
                // Restores the default color on all three axes.
                multiColor.Colors = AxesColorsHelper.GetAxesColors();
            }
        }
    }
}
