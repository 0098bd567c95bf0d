/*
 * Draws the axes of a 3D polar chart: grid circles for the phi and theta angles, the radius circle
 * and radial line, tick labels and axis titles. Each RenderAxes call first runs UpdateRendering.
 * That step derives the radius from the camera bounds, capped by MaxRadius, rebuilds the scale and
 * rotation matrices only when the radius changes, and refreshes the three nested presenters. The
 * presenters turn tick values into vertex positions and numeric label textures, and for the two
 * angle axes into per-circle transform buffers that RenderAxes passes to the circle draws together
 * with an instance count. Nothing is drawn while the radius is at or below float.Epsilon.
 */
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using Axes.Labels;
using AxesRenderingCore;
using AxisTickCaching;
using PolarGeometry2;
using PolarTickLayout;
using Rendering.Series;
using SharpDX.Direct3D11;
using System;
using System.Linq;
using ChartLayout;
using TelteRel.Core.RenderingCommon;

namespace Polar3D
{
    internal class PolarAxesRenderer : AxesRendererBase, IDisposable
    {
        /// <summary>
        /// Flips the Z axis; MatPhi applies it ahead of the radius scaling and the Preal quarter
        /// turn.
        /// </summary>
        private static readonly Matrix4F RTmat = Matrix4F.Scaling(1, 1, -1);
        /// <summary>
        /// Quarter turn about X, shared by the phi and theta grid matrices and the theta title.
        /// </summary>
        private static readonly Matrix4F Preal = Matrix4F.RotationAxis(Vector3F.UnitX, Math.PI / 2);
        private static readonly Matrix4F Premial = Matrix4F.RotationAxis(Vector3F.UnitZ, Math.PI);
        /// <summary>
        /// Quarter turn about Y, used with scaling for the radial line and without scaling for the
        /// radius tick labels.
        /// </summary>
        private static readonly Matrix4F Pimreal = Matrix4F.RotationAxis(Vector3F.UnitY, -Math.PI / 2);
        private static readonly Matrix4F TmrealXpos = Matrix4F.Translation((float)Math.Cos(Math.PI / 4), 0, (float)Math.Sin(Math.PI / 4));
        private static readonly Matrix4F TmrealXneg = Matrix4F.Translation((float)Math.Cos(Math.PI / 4), 0, -(float)Math.Sin(Math.PI / 4));
        /// <summary>
        /// Four angles at 45, 135, 225 and 315 degrees; RenderAxes uses the matrix of the first one
        /// to place the phi title.
        /// </summary>
        private static readonly float[] RadiusPoints = new float[] { (float)(Math.PI / 4), (float)(3 * Math.PI / 4), (float)(5 * Math.PI / 4), (float)(7 * Math.PI / 4) };
        private static readonly float[] RadiusRDirPoints = RadiusPoints.Select(x => (float)Math.Cos(x)).ToArray();
        private static readonly Matrix4F[] RadiusMatrices = GetRadiusMatrices(RadiusPoints);

        private readonly AnglePresenter AxisPhi;
        private readonly ThetaPresenter AxisTheta;
        private readonly RadiusPresenter AxisR;
        private readonly SingleColorVbbCache colorCache;

        /// <summary>
        /// Radius from the last UpdateRendering; it stays zero until bounds with a finite, non-zero
        /// radius arrive. It is compared with each new radius to decide whether the matrices below
        /// need rebuilding.
        /// </summary>
        private float lastRadius;
        private Bounds lastCameraBounds;
        /// <summary>
        /// Derived from lastRadius in UpdateRendering; they keep their default values until a
        /// non-zero radius has been seen.
        /// </summary>
        private Matrix4F RadiusMat;
        private Matrix4F MatPhi;
        private Matrix4F MatTheta;
        private Matrix4F MatR;
        private Matrix4F TransThethaMat;

        /// <summary>
        /// Builds one translation per angle to (cos a, -sin a, 0) on the unit circle; for π/4 this
        /// is about (0.707, -0.707, 0).
        /// </summary>
        private static Matrix4F[] GetRadiusMatrices(float[] angles)
        {
            Matrix4F[] matrices = new Matrix4F[angles.Length];
            for (int i = 0; i < angles.Length; i++)
            {
                matrices[i] = Matrix4F.Translation((float)Math.Cos(angles[i]), -(float)Math.Sin(angles[i]), 0);
            }
            return matrices;
        }

        /// <summary>
        /// Each presenter and the color cache is created on the chart's device and released in
        /// Dispose.
        /// </summary>
        public PolarAxesRenderer(ChartCore parentChart, AxesSettings settings, MarkerSeriesRenderer markerRenderer) : base(parentChart, settings, markerRenderer)
        {
            AxisPhi = new AnglePresenter(parentChart);
            AxisTheta = new ThetaPresenter(parentChart);
            AxisR = new RadiusPresenter(parentChart);
            colorCache = new SingleColorVbbCache(parentChart.RenderCore.Device);
        }

        /// <summary>
        /// Releases the three presenters and the shared color cache.
        /// </summary>
        public override void Dispose()
        {
            AxisPhi.Dispose();
            AxisTheta.Dispose();
            AxisR.Dispose();
            colorCache.Dispose();
        }

        public override void RenderAxes(LayoutState layoutState, ref Bounds boundsRange, Camera3D camera, DrawCallInfo drawCallInfo)
        {
            UpdateRendering(in boundsRange);
            // A zero radius, from empty or infinite bounds, leaves the matrices unset and the
            // radius presenter without ticks, so drawing stops here.
            if (lastRadius <= float.Epsilon)
            {
                return;
            }

            float scaling = layoutState.GetTargetObjectScaling();
            var gridSettings = axesSettings.Axes3D.CartesianSettings;
            var radiusAxis = axesSettings.Axes3D.R;
            var phiAxis = axesSettings.Axes3D.Phi;
            var thetaAxis = axesSettings.Axes3D.Theta;

            if (gridSettings.IsMajorGridLinesVisible)
            {
                float width = gridSettings.MajorGridLinesThickness * scaling;
                // The same grid color and width serve both angle grids. The count returned with
                // each texture is the number of circle instances to draw.
                ref var gridColor = ref colorCache.UpdateColor(gridSettings.MajorGridLinesColor);

                renderContext.SetCustomTransform(ref MatPhi, false);
                renderContext.DrawTexturedCircles(in gridColor, AxisPhi.GetTexture(out int phiCount), width, phiCount);

                renderContext.SetCustomTransform(ref MatTheta, false);
                renderContext.DrawTexturedCircles(in gridColor, AxisTheta.GetTexture(out int thetaCount), width, thetaCount);
            }

            ref var radiusColor = ref colorCache.UpdateColor(radiusAxis.AxisColor);
            float radiusWidth = radiusAxis.AxisThickness * scaling;
            // The outer circle at the current radius, then the unit X line that MatR rotates and
            // scales into the radial axis.
            renderContext.SetCustomTransform(ref RadiusMat, false);
            renderContext.DrawTexturedCircle(in radiusColor, radiusWidth);
            renderContext.SetCustomTransform(ref MatR, false);
            renderContext.DrawUnitXLine(in radiusColor, radiusWidth);

            // When MaxRadius is set, the boundary circle is drawn again with the same RadiusMat in
            // the max-radius color.
            if (radiusAxis.MaxRadius.HasValue)
            {
                renderContext.SetCustomTransform(ref RadiusMat, false);
                renderContext.DrawTexturedCircle(in colorCache.UpdateColor(radiusAxis.MaxRadiusColor), radiusWidth);
            }

            if (radiusAxis.TickLabelsVisible)
            {
                // Radius tick vertices already hold world distances from 0 to lastRadius, so only
                // the Pimreal rotation is applied, not the scaling in MatR.
                DrawTickLabels(AxisR, Pimreal, new Vector2F(-1f, 0f), scaling, 0f);
            }

            if (phiAxis.TickLabelsVisible)
            {
                DrawTickLabels(AxisPhi, RadiusMat, new Vector2F(0f, 0f), scaling, 0f);
            }

            if (thetaAxis.TickLabelsVisible)
            {
                DrawTickLabels(AxisTheta, MatTheta, new Vector2F(0f, 0f), scaling, 0f);
            }

            // Places the radius title half-way along the radial line: a 0.5 step along the unit
            // line, then MatR's scale and rotation.
            DrawAxisTitle(AxisR, Matrix4F.Translation(0.5f, 0f, 0f) * MatR, new Vector2F(-1f, 0f), scaling, radiusAxis.TitlePixelOffset);
            // The phi title sits at the 45 degree point from RadiusMatrices, scaled out to the
            // current radius.
            DrawAxisTitle(AxisPhi, RadiusMatrices[0] * RadiusMat, new Vector2F(0f, -1f), scaling, 0f);
            // The theta title is moved out by half the radius before the Preal quarter turn.
            DrawAxisTitle(AxisTheta, TransThethaMat * Preal, new Vector2F(0f, 1f), scaling, 0f);
        }

        /// <summary>
        /// Must run before any presenter's GetTexture, because it fills their tick arrays. The
        /// matrices depend only on the radius, so they are rebuilt only when it changes. The
        /// presenters are refreshed on every call and decide for themselves whether anything
        /// changed.
        /// </summary>
        private void UpdateRendering(in Bounds newBounds)
        {
            lastCameraBounds = newBounds;
            float newR = CalculateRadius(in lastCameraBounds);
            if (lastRadius != newR)
            {
                lastRadius = newR;

                RadiusMat = Matrix4F.Scaling(new Vector3F(lastRadius));
                MatPhi = RTmat * RadiusMat * Preal;
                MatTheta = RadiusMat * Preal;
                MatR = Pimreal * RadiusMat;
                TransThethaMat = Matrix4F.Translation(lastRadius / 2, 0, 0);
            }

            AxisPhi.UpdateAngleAxis(axesSettings.Axes3D.Phi);
            AxisTheta.UpdateThetaAxis(axesSettings.Axes3D.Theta);
            AxisR.UpdateRadiusAxis(axesSettings.Axes3D.R, lastRadius);
        }

        /// <summary>
        /// Takes the larger length of the two bound corners: Min (-3, 0, -4) and Max (1, 2, 2) give
        /// max(5, 3) = 5. An infinite length maps to 0, which makes RenderAxes draw nothing.
        /// </summary>
        internal static float ComputeBoundsRadius(in Bounds bounds)
        {
            float radius = Math.Max(bounds.Min.GetLength(), bounds.Max.GetLength());
            return float.IsInfinity(radius) ? 0 : radius;
        }

        /// <summary>
        /// Caps the bounds radius by MaxRadius when it is set. A bounds radius of 5 with MaxRadius
        /// 3 gives 3; with MaxRadius 8 it stays 5.
        /// </summary>
        private float CalculateRadius(in Bounds bounds)
        {
            float r = ComputeBoundsRadius(in bounds);

            if (axesSettings.Axes3D.R.MaxRadius != null)
            {
                r = Math.Min(axesSettings.Axes3D.R.MaxRadius.Value, r);
            }
            return r;
        }

        /// <summary>
        /// True when tp is at right angles to the view direction or points against it, that is,
        /// when the dot product is at most zero.
        /// </summary>
        private static bool IsVisible(Vector3F tp, ref ViewDirectionBox shData) => shData.ViewDirection.Dot(tp) <= 0;


        /// <summary>
        /// Ticks for the radial axis, laid along X from 0 to the current radius on a linear scale.
        /// </summary>
        private class RadiusPresenter : AxisLabelPresenter<RadiusAxis3D>
        {
            private readonly AxisTickCache tickCache;

            public RadiusPresenter(ChartCore parentChart) : base(parentChart)
            {
                tickCache = new AxisTickCache();
            }

            public void UpdateRadiusAxis(RadiusAxis3D axis, float radiuss)
            {
                // With no radius there is no tick range, so title, ticks and textures keep their
                // previous state.
                if (radiuss <= float.Epsilon) return;
                UpdateTitle(axis);
                // When UpdateTicks returns false, positions and label textures are regenerated and
                // the method returns. Otherwise the textures are rebuilt only if UpdateTickLabel
                // reports a label change.
                if (!tickCache.UpdateTicks(new AxisCalculationDescription(new TickCalculationOptions() { CountMinorTicksOnSegment2 = 2, CountMinorTicksOnSegment5 = 5, CountMinorTicksOnSegment10 = 10 }, 0, radiuss, axis.TickCount), DataScale.Linear))
                {
                    UpdateTickPositions();
                    UpdateTickTextTextures();
                    return;
                }
                if (UpdateTickLabel(axis, axis.TickLabelFormat))
                {
                    UpdateTickTextTextures();
                }

                void UpdateTickPositions()
                {
                    //Update tick positions
                    var ticksCoord = tickCache.Result.MajorTicks;
                    Vector3F[] ticks = new Vector3F[ticksCoord.Count];
                    for (int i = 0; i < ticks.Length; i++)
                    {
                        // The tick value is used directly as the X distance, in the same units as
                        // the radius.
                        var poss = new Vector3F((float)ticksCoord[i].Value, 0, 0);
                        ticks[i] = poss;
                    }
                    SetVertices(ticks);
                }

                void UpdateTickTextTextures()
                {
                    var ticksCoord = tickCache.Result.MajorTicks;
                    TextureForDrawing[] textures = new TextureForDrawing[ticksCoord.Count];
                    for (int i = 0; i < textures.Length; i++)
                    {
                        CreateNumericTexture(ticksCoord[i].Value, axis.TickLabelFormat, out textures[i]);
                    }
                    SetTextures(textures);
                }
            }
        }

        /// <summary>
        /// Azimuth axis over 0 to 2π. Besides the labels, it keeps one rotation matrix per tick in
        /// a GPU buffer that serves as instance data for the phi grid circles.
        /// </summary>
        private class AnglePresenter : AxisLabelPresenter<AngleAxis3D>
        {
            public AnglePresenter(ChartCore parentChart) : base(parentChart)
            {
                tickProvider = new PolarTickProvider();
                Device device = parentChart.RenderCore.Device;
                cachedBuffer = new BufferSrvCache<Matrix4F>(device);
            }

            private readonly BufferSrvCache<Matrix4F> cachedBuffer;
            private readonly PolarTickProvider tickProvider;
            private ShaderResourceView srv;
            private PolarPoint[] curTicks;

            public PolarPoint[] Samples => curTicks;

            /// <summary>
            /// curTicks is set only by UpdateAngleAxis, so that method must run first. The count is
            /// one circle per tick.
            /// </summary>
            public ShaderResourceView GetTexture(out int count)
            {
                count = curTicks.Length;
                return srv;
            }

            public bool UpdateAngleAxis(AngleAxis3D axis)
            {
                UpdateTitle(axis);
                // Returns false after a full rebuild of transforms, positions and textures. It
                // returns true when the ticks are kept, and then only the label textures may be
                // refreshed.
                if (!tickProvider.TryGetPoints(new AxisCalculationDescription(default(TickCalculationOptions), 0, 2 * Math.PI, axis.TickCount), out curTicks))
                {
                    UpdateTransforms();
                    UpdateTickPositions();
                    UpdateTickTextTextures();
                    return false;
                }
                if (UpdateTickLabel(axis, axis.TickLabelFormat))
                {
                    UpdateTickTextTextures();
                }
                return true;

                void UpdateTickPositions()
                {
                    Vector3F[] ticksPositions = new Vector3F[curTicks.Length];
                    for (int i = 0; i < ticksPositions.Length; i++)
                    {
                        // Unit-circle points in the XY plane; RadiusMat scales them to the chart
                        // radius when the labels are drawn.
                        ticksPositions[i] = new Vector3F(curTicks[i].Cos, curTicks[i].Sin, 0);
                    }
                    SetVertices(ticksPositions);
                }

                void UpdateTickTextTextures()
                {
                    TextureForDrawing[] textures = new TextureForDrawing[curTicks.Length];
                    for (int i = 0; i < textures.Length; i++)
                    {
                        // Labels show degrees: an angle of π/2 becomes 90.
                        CreateNumericTexture(curTicks[i].Angle * (180 / Math.PI), axis.TickLabelFormat, out textures[i]);
                    }
                    SetTextures(textures);
                }

                void UpdateTransforms()
                {
                    // The rented array holds the per-tick matrices for the upload, and the rental
                    // is returned when the method leaves.
                    using var rentMat = PooledArray<Matrix4F>.Rent(curTicks.Length);
                    var mats = rentMat.Array;
                    for (int i = 0; i < curTicks.Length; i++)
                    {
                        // Rotation about Y by the tick angle, one grid circle per tick.
                        var loc = Matrix4F.RotationAxis(Vector3F.UnitY, curTicks[i].Angle);
                        mats[i] = loc;
                    }

                    srv = cachedBuffer.UpdateData(rentMat);
                }
            }

            public override void Dispose()
            {
                base.Dispose();
                cachedBuffer.Dispose();
            }
        }

        /// <summary>
        /// Polar-angle axis over 0 to π, drawn as two grid circles per tick.
        /// </summary>
        private class ThetaPresenter : AxisLabelPresenter<AngleAxis3D>
        {
            public ThetaPresenter(ChartCore parentChart) : base(parentChart)
            {
                tickProvider = new PolarTickProvider(-Math.PI / 2, true);
                Device device = parentChart.RenderCore.Device;
                cachedBuffer = new BufferSrvCache<Matrix4F>(device);
            }

            private readonly PolarTickProvider tickProvider;
            private PolarPoint[] curTicks;
            private readonly BufferSrvCache<Matrix4F> cachedBuffer;
            private ShaderResourceView srv;

            public PolarPoint[] Samples => curTicks;

            public ShaderResourceView GetTexture(out int count)
            {
                // Two instances per tick, matching the pairs written in UpdateTransforms.
                count = curTicks.Length * 2;
                return srv;
            }

            public bool UpdateThetaAxis(AngleAxis3D axis)
            {
                UpdateTitle(axis);
                if (!tickProvider.TryGetPoints(new AxisCalculationDescription(default(TickCalculationOptions), 0, Math.PI, axis.TickCount), out curTicks))
                {
                    UpdateTransforms();
                    UpdateTickTextTextures();
                    UpdateTickPositions();
                    return false;
                }
                if (UpdateTickLabel(axis, axis.TickLabelFormat))
                {
                    UpdateTickTextTextures();
                }
                return true;

                void UpdateTransforms()
                {
                    // Twice the tick count, for the pair of matrices written per tick.
                    using var rentMat = PooledArray<Matrix4F>.Rent(curTicks.Length * 2);
                    var mats = rentMat.Array;
                    int index = 0;
                    for (int i = 0; i < curTicks.Length; i++)
                    {
                        // Combines a uniform scale by Cos with a shift of -Sin along Z. A tick
                        // with Cos 0.5 and Sin 0.866 gives a circle of radius 0.5 at z = -0.866.
                        var mat = Matrix4F.Scaling(new Vector3F(curTicks[i].Cos)) * Matrix4F.Translation(new Vector3F(0, 0, -curTicks[i].Sin));
                        mats[index++] = mat;
                        // The second copy applies the half turn about Z first, giving the mirrored
                        // instance of the same circle.
                        mats[index++] = Premial * mat;
                    }

                    srv = cachedBuffer.UpdateData(rentMat);
                }

                void UpdateTickPositions()
                {
                    Vector3F[] coord = new Vector3F[curTicks.Length];
                    for (int i = 0; i < curTicks.Length; i++)
                    {
                        // Label anchor in the XZ plane at (Cos, 0, -Sin), matching the circle
                        // offsets above; it is later taken through MatTheta.
                        coord[i] = new Vector3F(curTicks[i].Cos, 0, -curTicks[i].Sin);
                    }

                    SetVertices(coord);
                }

                void UpdateTickTextTextures()
                {
                    TextureForDrawing[] textures = new TextureForDrawing[curTicks.Length];
                    for (int i = 0; i < curTicks.Length; i++)
                    {
                        CreateNumericTexture(curTicks[i].Angle * (180 / Math.PI), axis.TickLabelFormat, out textures[i]);
                    }
                    SetTextures(textures);
                }
            }

            public override void Dispose()
            {
                base.Dispose();
                cachedBuffer.Dispose();
            }
        }

        /// <summary>
        /// Wraps the view direction so IsVisible can take it by ref.
        /// </summary>
        private struct ViewDirectionBox
        {
            public Vector3F ViewDirection;
        }
    }
}
