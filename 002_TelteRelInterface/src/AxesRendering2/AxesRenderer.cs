using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.PresentationData.BaseTypes;
using Axes3DPresenters;
using Axes3DRendering;
using AxesRenderingCore;
using BoundsManagerHost;
using ChartLayout;
using Polar3D;
using Rendering.Series;
using SharpDX;
using System;
using System.Runtime.CompilerServices;

namespace AxesRendering2
{
    /// <summary>
    /// Представляет класс, отрисовывающий оси
    /// для элемента управления графиков в 3D пространстве
    /// </summary>
    internal class AxesRenderer : IDisposable
    {
        /// <summary>
        /// Выбирает данные, границы которых учитываются по умолчанию
        /// </summary>
        private static readonly BoundsSelectorDelegate _DefaultBoundsSelectorDelegate =
            renderData => renderData.IsBoundsVisible;
        /// <summary>
        /// Настройки осей
        /// </summary>
        private readonly AxesSettings _AxesSettings;
        /// <summary>
        /// Общий рендерер, передаваемый рендерерам координатных систем
        /// </summary>
        private readonly MarkerSeriesRenderer _StepSensorManager;
        /// <summary>
        /// Рендереры для каждого типа координатной системы
        /// </summary>
        private readonly AxesRendererBase[] _GridRenderers3D;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AxesRenderer"/>.
        /// </summary>
        /// <param name="chartCore">Предоставляет способ для взаимодействия с API</param>
        /// <param name="axesSettings">Настройки осей</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AxesRenderer(
            ChartCore chartCore,
            AxesSettings axesSettings)
        {
            _AxesSettings = axesSettings;
            _StepSensorManager = new MarkerSeriesRenderer(chartCore);
            _GridRenderers3D = new AxesRendererBase[]
            {
                new Axes3DRenderer(chartCore, axesSettings, _StepSensorManager),
                new Axes3DPresenter(chartCore, axesSettings, _StepSensorManager),
                new PolarAxesRenderer(chartCore, axesSettings, _StepSensorManager),
            };
        }

        /// <summary>
        /// Отрисовывает оси
        /// </summary>
        /// <param name="layoutState">Состояние компоновки</param>
        /// <param name="boundsManager">Вычисляет границы отображаемых данных</param>
        /// <param name="contextView">Предоставляет класс камеры</param>
        /// <param name="drawCallInfo">Содержит информацию, которая необходима для рендеринга</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(
            LayoutState layoutState,
            BoundsManager boundsManager,
            ContextView contextView,
            DrawCallInfo drawCallInfo)
        {
            if (!_AxesSettings.Axes3D.IsVisible)
                return;

            var boundsSelector = _AxesSettings.Axes3D.CustomBoundsSelector ?? _DefaultBoundsSelectorDelegate;
            boundsManager.ComputePreciseBounds(
                drawCallInfo.DataScales, out Bounds scaleOfShown, boundsSelector);
            if (scaleOfShown.Max.X < scaleOfShown.Min.X ||
                scaleOfShown.Max.Y < scaleOfShown.Min.Y ||
                scaleOfShown.Max.Z < scaleOfShown.Min.Z ||
                float.IsNaN(drawCallInfo.ViewMatrix.M11) ||
                float.IsNaN(drawCallInfo.ViewMatrix.M22) ||
                float.IsNaN(drawCallInfo.ViewMatrix.M33) ||
                float.IsNaN(drawCallInfo.ViewMatrix.M43))
                return;

            _GridRenderers3D[(int)_AxesSettings.CoordinateSystem].RenderAxes(
                layoutState,
                ref scaleOfShown,
                contextView.Camera3D,
                drawCallInfo);
        }

        /// <summary>
        /// Освобождает выделенные ресурсы
        /// </summary>
        public void Dispose()
        {
            _StepSensorManager.Dispose();
            foreach (var gridRendererBase in _GridRenderers3D)
            {
                gridRendererBase.Dispose();
            }
        }
    }
}
