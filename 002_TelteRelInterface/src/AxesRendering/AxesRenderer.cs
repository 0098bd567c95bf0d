/*
 * Chooses, on each 2D draw call, which of two axis renderers draws the axes, then renders with it
 * and keeps that choice for Flush, which updates the same renderer. Cartesian settings always use
 * the Cartesian renderer, while cylindrical settings use the polar renderer only for the viewport
 * whose depth index matches the cylindrical Z axis index. Non-2D calls and spherical settings
 * clear the choice, so a following Flush updates nothing.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using AxisRendering.Base;
using ChartLayout;
using Charts.Axes2D.Rendering;
using PolarAxisRendering;
using System;

namespace AxesRendering
{
    internal class AxesRenderer : IDisposable
    {
        private readonly TelteRel.Interface.AxesData.AxesSettings _axesSettings;

        /// <summary>
        /// Renderer picked by the most recent Draw; null after a non-2D or spherical call, and read
        /// again by Flush.
        /// </summary>
        private AxisRendererBase _axisDrawer;

        private readonly Axes2DRenderer _cartesianDrawer;

        private readonly PolarAxisRenderer _cylindricalDrawer;

        #region Public
        public AxesRenderer(ChartCore chartCore, TelteRel.Interface.AxesData.AxesSettings axesSettings)
        {
            _axesSettings = axesSettings;
            _cartesianDrawer = new Axes2DRenderer(chartCore, axesSettings);
            _cylindricalDrawer = new PolarAxisRenderer(chartCore, axesSettings);
        }

        public void Dispose()
        {
            _cartesianDrawer?.Dispose();
            _cylindricalDrawer?.Dispose();
        }

        public void Draw(LayoutState transformationData, DrawCallInfo drawCallInfo)
        {
            if (!drawCallInfo.Mode2D)
            {
                _axisDrawer = null;
                return;
            }
            var viewport = drawCallInfo.Viewport;

            switch (_axesSettings.CoordinateSystem)
            {
                    case  TelteRel.Interface.AxesData.CoordinateSystem.Cartesian:
                        _axisDrawer = _cartesianDrawer;
                        break;
                    case  TelteRel.Interface.AxesData.CoordinateSystem.Cylindrical:
                        // For example, with ZAxisAxisIndex 2, a viewport with DepthIndex 2 gets
                        // polar axes and one with DepthIndex 0 gets Cartesian axes.
                        if (viewport.DepthIndex == _axesSettings.CylindricalSettings.ZAxisAxisIndex)
                        {
                            _axisDrawer = _cylindricalDrawer;
                        }
                        else
                        {
                            _axisDrawer = _cartesianDrawer;
                        }
                        break;

                    case  TelteRel.Interface.AxesData.CoordinateSystem.Spherical:
                        _axisDrawer = null;
                        return;

                    // Returns without clearing, so an earlier choice stays for Flush.
                    default:
                        return;
            }
            _axisDrawer.Render(viewport, transformationData);
        }

        public void Flush(TelteRel.Interface.CameraView.ContextView renderContext, LayoutState transformationData)
        {
            // The null check covers calls where Draw cleared the choice or never ran.
            _axisDrawer?.Update();
        }
        #endregion
    }
}
