using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Primitives;
using ChartLayout;
using Axes.Labels;
using Rendering.Series;
using SharpDX;

namespace AxesRenderingCore
{
    /// <summary>
    /// Представляет базовый класс рендереров осей
    /// для разных координатных систем
    /// </summary>
    internal abstract class AxesRendererBase
    {
        /// <summary>
        /// Настройки осей
        /// </summary>
        protected readonly AxesSettings axesSettings;
        /// <summary>
        /// Предоставляет способ для взаимодействия с API для работы с данными
        /// в контексте <see cref="ChartCore"/>
        /// </summary>
        protected readonly ChartCore chart;
        /// <summary>
        /// Общий рендерер, используемый при отрисовке осей
        /// </summary>
        protected readonly MarkerSeriesRenderer renderContext;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AxesRendererBase"/>.
        /// </summary>
        /// <param name="chartCore">Элемент управления для визуализации интерактивных графиков</param>
        /// <param name="axesSettings">Настройки осей</param>
        /// <param name="renderContext">Общий рендерер, используемый при отрисовке осей</param>
        protected AxesRendererBase(
            ChartCore chartCore,
            AxesSettings axesSettings,
            MarkerSeriesRenderer renderContext)
        {
            chart = chartCore;
            this.axesSettings = axesSettings;
            this.renderContext = renderContext;
        }

        /// <summary>
        /// Отрисовывает оси
        /// </summary>
        /// <param name="layoutState">Состояние компоновки</param>
        /// <param name="boundsRange">Задаёт допустимый интервал для границ элемента графика</param>
        /// <param name="camera">Представляет класс камеры</param>
        /// <param name="drawCallInfo">Содержит информацию, которая необходима для рендеринга</param>
        public abstract void RenderAxes(
            LayoutState layoutState,
            ref Bounds boundsRange,
            Camera3D camera,
            DrawCallInfo drawCallInfo);

        protected void DrawAxisTitle<T>(AxisLabelPresenter<T> presenter, Matrix4F transform, Vector2F placement, float scaling, float pixelOffset)
            where T : Axis3D
        {
            TextureForDrawing? title = presenter.GetTitleTextureRef();
            if (title.Value.TextureResource == null)
            {
                return;
            }

            renderContext.SetCustomTransform(ref transform, false);
            renderContext.DrawOptionalLabel(ref title, placement, scaling, pixelOffset);
        }

        protected void DrawTickLabels<T>(AxisLabelPresenter<T> presenter, Matrix4F transform, Vector2F placement, float scaling, float pixelOffset)
            where T : Axis3D
        {
            var textures = presenter.GetTextures();
            if (textures == null)
            {
                return;
            }

            renderContext.SetCustomTransform(ref transform, false);
            renderContext.DrawLabelsAligned(ref presenter.GetVerticesRef(), textures, placement, scaling, pixelOffset);
        }

        /// <summary>
        /// Освобождает выделенные ресурсы
        /// </summary>
        public abstract void Dispose();
    }
}
