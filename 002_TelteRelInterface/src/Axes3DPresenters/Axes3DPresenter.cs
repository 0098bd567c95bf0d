/*
 * Draws a cylindrical 3D axes frame: a radius axis, an angle axis and a height axis taken from
 * whichever Cartesian axis the settings pick. Each frame, RenderAxes first calls
 * CreateDataSources, which turns the view bounds into a radius, a height span and a set of
 * placement matrices, then refreshes the three nested presenters' ticks, labels and GPU matrix
 * buffers. The rest of RenderAxes uses the cached matrices and buffers in a fixed order: grid
 * lines, axis lines, tick labels, then titles. Every draw first sets a custom transform, so the
 * order of the set and draw calls matters.
 */
#nullable enable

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
using System.Runtime.CompilerServices;
using ChartLayout;
using TelteRel.Core.RenderingCommon;

namespace Axes3DPresenters
{
    /// <summary>
    /// Holds one presenter per axis, a color buffer cache shared by all draws, and matrices that
    /// CreateDataSources rebuilds before each render. Dispose releases every owned presenter and
    /// cache.
    /// </summary>
    internal class Axes3DPresenter : AxesRendererBase, IDisposable
    {
        /// <summary>
        /// Ticks, labels and per-tick matrices for the height axis; its values run from the bounds'
        /// minimum to maximum on the chosen axis.
        /// </summary>
        private readonly ScalableAxisPresenter scalable;
        /// <summary>
        /// Ticks, labels and per-tick scale matrices for the radius, from 0 to the computed radius
        /// r.
        /// </summary>
        private readonly RadiusAxisPresenter radial;
        /// <summary>
        /// Ticks, labels, spoke matrices and label matrices for the angle over a full turn.
        /// </summary>
        private readonly AngleAxisPresenter angle;
        /// <summary>
        /// Supplies the color buffer that each draw call reads; UpdateColor is called again
        /// whenever the color in use changes.
        /// </summary>
        private readonly SingleColorVbbCache colorCache;

        /// <summary>
        /// One row per possible height axis index (0, 1, 2); CreateDataSources picks the row with
        /// that index.
        /// </summary>
        private readonly Vector3F[][] directions = new Vector3F[][]
        {
            new Vector3F[] { -Vector3F.UnitZ, Vector3F.UnitY, Vector3F.UnitX },
            new Vector3F[] { Vector3F.UnitX, Vector3F.UnitZ, Vector3F.UnitY },
            new Vector3F[] { Vector3F.UnitX, Vector3F.UnitY, Vector3F.UnitZ },
        };

        /// <summary>
        /// Copy of the bounds passed to the last CreateDataSources call.
        /// </summary>
        private Bounds viewBounds;
        private ScallableAxis3D? screenScaleAxis;
        /// <summary>
        /// Radius of the cylinder in data units; RenderAxes draws nothing while this is at or below
        /// float.Epsilon.
        /// </summary>
        private float r;
        /// <summary>
        /// Absolute length of the bounds along the height axis; zero also stops RenderAxes early.
        /// </summary>
        private float deltaScaleAxis;
        private Matrix4F scalableRotationMatrix;
        private Matrix4F textConditioningMatrix;
        private Matrix4F initialRadialRotation;
        private Matrix4F circularAligmentTranslation;
        private Matrix4F regularAligmentTranslation;
        private Matrix4F circularScaleCalibrationMatrix;
        private Matrix4F regularScaleCalibrationMatrix;
        private Matrix4F circularGridCalibrationMatrix;
        private Vector3F[]? circularDirectionTranslations;
        /// <summary>
        /// Height axis index (0, 1 or 2) from the cylindrical settings, used to pick vector
        /// components and rows of the lookup arrays.
        /// </summary>
        private int scaleAxisLineAligmentIndex = -1;

        /// <summary>
        /// Base rotation for each height axis index; index 2 needs none, while the other two turn
        /// by a quarter turn about Y or X.
        /// </summary>
        private static readonly Matrix4F[] rotationAxesDirMatricies = new Matrix4F[]
        {
            Matrix4F.RotationAxis(Vector3F.UnitY, Math.PI / 2),
            Matrix4F.RotationAxis(Vector3F.UnitX, Math.PI / 2),
            Matrix4F.Identity,
        };


        /// <summary>
        /// Builds one translation per angle to (cos a, -sin a, 0); for a = π/4 that is roughly
        /// (0.707, -0.707, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Matrix4F[] GeterateTranslationArray(float[] angles)
        {
            var result = new Matrix4F[angles.Length];
            for (int i = 0; i < angles.Length; i++)
            {
                result[i] = Matrix4F.Translation((float)Math.Cos(angles[i]), -(float)Math.Sin(angles[i]), 0f);
            }
            return result;
        }

        /// <summary>
        /// The four diagonal directions at 45°, 135°, 225° and 315°; one is chosen per frame to
        /// hold the height axis line and its labels.
        /// </summary>
        private static readonly float[] defaultTextAngleGrid = new float[] { (float)(Math.PI / 4), (float)(3 * Math.PI / 4), (float)(5 * Math.PI / 4), (float)(7 * Math.PI / 4) };
        /// <summary>
        /// Built once from the diagonal angles; ChooseDiagonal returns an index into this array.
        /// </summary>
        private static readonly Matrix4F[] defaultAnglesTranslations = GeterateTranslationArray(defaultTextAngleGrid);

        /// <summary>
        /// Quarter turn about Y, used on the height axis line and on the angle label matrices.
        /// </summary>
        private static readonly Matrix4F rotationYNeg = Matrix4F.RotationAxis(Vector3F.UnitY, -Math.PI / 2);
        /// <summary>
        /// Half turn about Z; the radius and height presenters store each tick matrix twice, once
        /// plain and once with this rotation.
        /// </summary>
        private static readonly Matrix4F zRotation180Deg = Matrix4F.RotationAxis(Vector3F.UnitZ, Math.PI);

        /// <summary>
        /// Creates the three axis presenters and the color cache on the chart's render device, so
        /// they must be released through Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Axes3DPresenter(
            ChartCore chart,
            AxesSettings axesSettings,
            MarkerSeriesRenderer options) : base(chart, axesSettings, options)
        {
            scalable = new ScalableAxisPresenter(chart);
            radial = new RadiusAxisPresenter(chart);
            angle = new AngleAxisPresenter(chart);
            colorCache = new SingleColorVbbCache(chart.RenderCore.Device);
        }

        /// <summary>
        /// Releases each axis presenter and then the shared color cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            scalable.Dispose();
            radial.Dispose();
            angle.Dispose();
            colorCache.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderAxes(LayoutState layoutState, ref Bounds boundsRange, Camera3D camera, DrawCallInfo drawCallInfo)
        {
            // Must run first: it refreshes r, the height span, every matrix and the presenters'
            // tick data from the current bounds.
            CreateDataSources(in boundsRange);
            // A degenerate cylinder (zero or infinite radius, or a flat height span) gets no axes
            // at all.
            if (r <= float.Epsilon || deltaScaleAxis <= float.Epsilon)
            {
                return;
            }

            // Layout scaling multiplies every thickness, so line widths follow the target object
            // scaling.
            float scaling = layoutState.GetTargetObjectScaling();
            var gridSettings = axesSettings.Axes3D.CartesianSettings;
            var radiusAxis = axesSettings.Axes3D.R;
            var angleAxis = axesSettings.Axes3D.Phi;
            var scalableAxis = screenScaleAxis!;
            // Turns the unit circle into the radial plane and moves it to the minimum height,
            // without the r scaling, because each radius tick matrix already scales by its tick
            // value.
            var radialPlane = initialRadialRotation * regularAligmentTranslation;
            // Picks which of the four diagonals holds the height axis line, its labels and its
            // title for this camera position.
            int diagonal = ChooseDiagonal(camera);

            // Grid pass: radius circles at the bottom plane, angle spokes, then circles stacked
            // along the height, all drawn in one grid color and width.
            if (gridSettings.IsMajorGridLinesVisible)
            {
                float width = gridSettings.MajorGridLinesThickness * scaling;
                ref var gridColor = ref colorCache.UpdateColor(gridSettings.MajorGridLinesColor);

                renderContext.SetCustomTransform(ref radialPlane, false);
                // The radius presenter reports two matrices per tick, so the count is twice the
                // tick count.
                renderContext.DrawTexturedCircles(in gridColor, radial.GetTickView(out int radialCount), width, radialCount);

                renderContext.SetCustomTransform(ref regularScaleCalibrationMatrix, false);
                // Spokes use the calibration that scales by r, so a unit spoke at each tick angle
                // reaches the outer circle.
                renderContext.DrawTexturedLine(in gridColor, angle.GetSpokeView(out int spokeCount), width, spokeCount);

                renderContext.SetCustomTransform(ref circularGridCalibrationMatrix, false);
                // The height presenter's per-tick translations are relative positions; the grid
                // calibration stretches them across the height span.
                renderContext.DrawTexturedCircles(in gridColor, scalable.GetTickView(out int scalableCount), width, scalableCount);
            }

            ref var radiusColor = ref colorCache.UpdateColor(radiusAxis.AxisColor);
            float radiusWidth = radiusAxis.AxisThickness * scaling;
            renderContext.SetCustomTransform(ref regularScaleCalibrationMatrix, false);
            // Outer circle and radius line at the minimum height, then the same circle again at
            // the maximum height.
            renderContext.DrawTexturedCircle(in radiusColor, radiusWidth);
            renderContext.DrawUnitXLine(in radiusColor, radiusWidth);
            renderContext.SetCustomTransform(ref circularScaleCalibrationMatrix, false);
            renderContext.DrawTexturedCircle(in radiusColor, radiusWidth);

            // The quarter turn about Y lifts the unit X line out of the circle plane; then it
            // moves to the chosen diagonal and is stretched along the height span.
            var scalableLine = rotationYNeg * defaultAnglesTranslations[diagonal] * circularGridCalibrationMatrix;
            renderContext.SetCustomTransform(ref scalableLine, false);
            renderContext.DrawUnitXLine(in colorCache.UpdateColor(scalableAxis.AxisColor), scalableAxis.AxisThickness * scaling);

            if (radiusAxis.TickLabelsVisible)
            {
                // The Vector2F and the last float are passed straight to the base class label and
                // title drawing, and they differ per axis.
                DrawTickLabels(radial, radialPlane, new Vector2F(0f, -1f), scaling, 0f);
            }

            if (angleAxis.TickLabelsVisible)
            {
                DrawTickLabels(angle, regularScaleCalibrationMatrix, new Vector2F(0f, 0f), scaling, 0f);
            }

            if (scalableAxis.TickLabelsVisible)
            {
                // Height labels use the chosen diagonal and the r scaling but no height
                // calibration; each label's own tick matrix gives its position.
                DrawTickLabels(scalable, defaultAnglesTranslations[diagonal] * scalableRotationMatrix, new Vector2F(-1f, 0f), scaling, scalableAxis.AxisLabelsPixelOffset);
            }

            // The radius title sits half a unit along local X, which after the r scaling puts it
            // at r/2 from the centre, at the minimum height.
            DrawAxisTitle(radial, textConditioningMatrix * regularScaleCalibrationMatrix, new Vector2F(0f, -1f), scaling, radiusAxis.TitlePixelOffset);
            // The angle title sits one unit below the centre in local Y, so it lands on the outer
            // circle at the minimum height.
            DrawAxisTitle(angle, Matrix4F.Translation(0f, -1f, 0f) * regularScaleCalibrationMatrix, new Vector2F(0f, -1f), scaling, 0f);
            // The height title sits halfway along the height span (0.5 before the span scaling),
            // on the same diagonal as the height line.
            DrawAxisTitle(scalable, Matrix4F.Translation(0f, 0f, 0.5f) * defaultAnglesTranslations[diagonal] * circularGridCalibrationMatrix,
                new Vector2F(-1f, 0f), scaling, scalableAxis.TitlePixelOffset);
        }

        /// <summary>
        /// Returns the first diagonal that points away from the camera or is perpendicular to it;
        /// if none does, it falls back to diagonal 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ChooseDiagonal(Camera3D camera)
        {
            // The cylinder's centre at the minimum height, found by sending the origin through the
            // same calibration as the diagonal points.
            var center = Vector3F.Zero * regularScaleCalibrationMatrix;
            var cameraDirection = camera.GetViewInfo().Position - center;
            for (int i = 0; i < defaultAnglesTranslations.Length; i++)
            {
                var point = Vector3F.Zero * (defaultAnglesTranslations[i] * regularScaleCalibrationMatrix);
                // Both vectors are measured from the centre, so a dot product of zero or less
                // means the diagonal is not on the camera's side.
                if (CheckTransStreamAndCameraPosition(point - center, cameraDirection))
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Rebuilds all placement state from the bounds and pushes new ranges to the three
        /// presenters; RenderAxes relies on it running before any draw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateDataSources(in Bounds bounds)
        {
            viewBounds = bounds;

            DataScale speedScale = DataScale.Linear;

            // The index selects both the axis settings for the height axis and that axis' data
            // scale; the data scale stays linear if no case matches.
            switch (axesSettings.CylindricalSettings.ZAxisAxisIndex)
            {
                case 0:
                    screenScaleAxis = axesSettings.Axes3D.X;
                    speedScale = axesSettings.Scales.X;
                    break;
                case 1:
                    screenScaleAxis = axesSettings.Axes3D.Y;
                    speedScale = axesSettings.Scales.Y;
                    break;
                case 2:
                    screenScaleAxis = axesSettings.Axes3D.Z;
                    speedScale = axesSettings.Scales.Z;
                    break;
            }

            scaleAxisLineAligmentIndex = axesSettings.CylindricalSettings.ZAxisAxisIndex;

            // Two translations along the height axis only: to the bounds' minimum for the bottom
            // plane, and to the maximum for the top circle.
            regularAligmentTranslation = Matrix4F.Translation(new Vector3F(0f) { [scaleAxisLineAligmentIndex] = viewBounds.Min[scaleAxisLineAligmentIndex] });
            circularAligmentTranslation = Matrix4F.Translation(new Vector3F(0f) { [scaleAxisLineAligmentIndex] = viewBounds.Max[scaleAxisLineAligmentIndex] });

            circularDirectionTranslations = directions[scaleAxisLineAligmentIndex];
            // With a height index of 2 and Z bounds 0..10, the span is 10.
            deltaScaleAxis = Math.Abs(viewBounds.Max[scaleAxisLineAligmentIndex] - viewBounds.Min[scaleAxisLineAligmentIndex]);
            // The radius comes from the two bounds corners with their height component zeroed;
            // with min (-3, -4, 0) and max (1, 2, 10) on Z, the lengths are 5 and about 2.24, so r
            // is 5.
            var startRadialVector = viewBounds.Min;
            startRadialVector[scaleAxisLineAligmentIndex] = 0;
            var endRadialVector = viewBounds.Max;
            endRadialVector[scaleAxisLineAligmentIndex] = 0;

            var radialBound = Math.Max(startRadialVector.GetLength(), endRadialVector.GetLength());
            // An infinite corner length becomes 0, which makes RenderAxes skip drawing.
            if (float.IsInfinity(radialBound))
            {
                radialBound = 0;
            }

            // An optional MaxRadius in the radius axis settings caps r; it never enlarges it.
            if (axesSettings.Axes3D.R.MaxRadius.HasValue)
            {
                radialBound = Math.Min(radialBound, axesSettings.Axes3D.R.MaxRadius.Value);
            }
            r = radialBound;

            // r on the two radial components and 1 on the height component, so the base scaling
            // leaves height unchanged.
            var radialScaleVector = new Vector3F(r) { [scaleAxisLineAligmentIndex] = 1f };

            initialRadialRotation = rotationAxesDirMatricies[scaleAxisLineAligmentIndex];

            // Rotation comes first and then the scaling, so the scaling applies on world axes and
            // widens the unit circle to radius r in the radial plane.
            scalableRotationMatrix = initialRadialRotation * Matrix4F.Scaling(radialScaleVector);
            textConditioningMatrix = Matrix4F.Translation(0.5f, 0f, 0f);


            // Same scaled cylinder placed at the minimum height (bottom plane) and at the maximum
            // height (top circle).
            regularScaleCalibrationMatrix = scalableRotationMatrix * regularAligmentTranslation;
            circularScaleCalibrationMatrix = scalableRotationMatrix * circularAligmentTranslation;
            // Also scales the height component by the span and moves it to the minimum, so a
            // relative height t ends at min + t·span; with min 0 and max 10, t = 0.5 lands at 5.
            circularGridCalibrationMatrix =
                scalableRotationMatrix
                * Matrix4F.Scaling(new Vector3F(1f) { [scaleAxisLineAligmentIndex] = (deltaScaleAxis) })
                * Matrix4F.Translation(new Vector3F(0f) { [scaleAxisLineAligmentIndex] = viewBounds.Min[scaleAxisLineAligmentIndex] });

            // The height presenter gets the raw min and max with the chosen scale; the radius
            // presenter gets 0..r on a linear scale.
            scalable.UpdateScalableAxis(screenScaleAxis!, viewBounds.Min[scaleAxisLineAligmentIndex], viewBounds.Max[scaleAxisLineAligmentIndex], speedScale);
            radial.UpdateRadiusAxis(axesSettings.Axes3D.R, r);
            angle.UpdateAngleAxis(axesSettings.Axes3D.Phi);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckTransStreamAndCameraPosition(Vector3F direction, Vector3F transCameraPosition)
        {
            return transCameraPosition.Dot(direction) <= 0;
        }

        /// <summary>
        /// Builds the radius axis ticks from 0 to r, one texture per tick label, and two uniform
        /// scale matrices per tick for the grid circles.
        /// </summary>
        private class RadiusAxisPresenter : AxisLabelPresenter<RadiusAxis3D>
        {
            private readonly AxisTickCache gridCollection = new AxisTickCache();
            private readonly BufferSrvCache<Matrix4F> matricies3FCache;

            private ShaderResourceView? textureMajorSrv;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public RadiusAxisPresenter(ChartCore chart) : base(chart)
            {
                matricies3FCache = new BufferSrvCache<Matrix4F>(chart.RenderCore.Device);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Dispose()
            {
                base.Dispose();
                matricies3FCache.Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ShaderResourceView? GetTickView(out int Count)
            {
                Count = gridCollection.Result.MajorTicks.Count * 2;
                return textureMajorSrv;
            }

            /// <summary>
            /// Always returns true; when r is at or below float.Epsilon it returns before touching
            /// the title or ticks, leaving the previous data in place.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UpdateRadiusAxis(RadiusAxis3D axisInfo, float r)
            {
                if (r <= float.Epsilon)
                {
                    return true;
                }

                UpdateTitle(axisInfo);

                // Ticks, grid vertices and label textures are rebuilt only when UpdateTicks
                // returns false.
                if (!gridCollection.UpdateTicks(new AxisCalculationDescription(
                    new TickCalculationOptions
                    {
                        CountMinorTicksOnSegment10 = 10,
                        CountMinorTicksOnSegment5 = 5,
                        CountMinorTicksOnSegment2 = 2,
                    },
                    0,
                    r,
                    axisInfo.TickCount), DataScale.Linear))
                {
                    RecalculateMajorTicksPoints();
                    RecalculateGridPoints();
                    RecalculateTickLabelsPoits(axisInfo);
                }

                // A label format change rebuilds only the label textures, which can mean a second
                // rebuild in the same call.
                if (UpdateTickLabel(axisInfo, axisInfo.TickLabelFormat))
                {
                    RecalculateTickLabelsPoits(axisInfo);
                }
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateGridPoints()
            {
                // One vertex per major tick on local X at the tick value, handed to the base
                // class.
                var ticks = gridCollection.Result.MajorTicks;
                var allMajorGridPoints = new Vector3F[ticks.Count];

                for (int index = 0; index < allMajorGridPoints.Length; index++)
                {
                    allMajorGridPoints[index] = new Vector3F((float)ticks[index].Value, 0f, 0f);
                }

                SetVertices(allMajorGridPoints);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateTickLabelsPoits(RadiusAxis3D axisInfo)
            {
                // One numeric texture per major tick, formatted with the axis' tick label format.
                var ticks = gridCollection.Result.MajorTicks;

                var textures = new TextureForDrawing[ticks.Count];
                for (int i = 0; i < textures.Length; i++)
                {
                    CreateNumericTexture(ticks[i].Value, axisInfo.TickLabelFormat, out textures[i]);
                }

                SetTextures(textures);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateMajorTicksPoints()
            {
                // Rents an array twice the tick count; the rental ends when the method returns,
                // after UpdateData has been called.
                var ticks = gridCollection.Result.MajorTicks;

                using var matricies3F = PooledArray<Matrix4F>.Rent(ticks.Count * 2);
                var matricies = matricies3F.Array;

                int i = 0;
                foreach (var tick in ticks)
                {
                    // A uniform scale by the tick value turns a unit circle into a circle of that
                    // radius; the second copy adds a half turn about Z.
                    var radial = Matrix4F.Scaling(new Vector3F((float)tick.Value));
                    matricies[i++] = radial;
                    matricies[i++] = zRotation180Deg * radial;
                }

                textureMajorSrv = matricies3FCache.UpdateData(matricies3F);
            }
        }

        /// <summary>
        /// Builds the angle axis over 0 to 2π: spoke matrices, label matrices, and degree labels
        /// for each major tick.
        /// </summary>
        private class AngleAxisPresenter : AxisLabelPresenter<AngleAxis3D>
        {
            private readonly PolarTickProvider gridCollection = new PolarTickProvider();

            private readonly BufferSrvCache<Matrix4F> textureMajorCache;
            private readonly BufferSrvCache<Matrix4F> stringMajorCache;

            private ShaderResourceView? textureMajorSrv;
            private ShaderResourceView? stringMajorSrv;

            /// <summary>
            /// Set by TryGetPoints; the getters below assume UpdateAngleAxis has run at least once.
            /// </summary>
            private PolarPoint[]? majorTicks;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AngleAxisPresenter(ChartCore chart) : base(chart)
            {
                textureMajorCache = new BufferSrvCache<Matrix4F>(chart.RenderCore.Device);
                stringMajorCache = new BufferSrvCache<Matrix4F>(chart.RenderCore.Device);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Dispose()
            {
                base.Dispose();
                textureMajorCache.Dispose();
                stringMajorCache.Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PolarPoint[] GetAngleTicks()
            {
                return majorTicks!;
            }

            /// <summary>
            /// Returns the label matrix buffer with one entry per major tick.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ShaderResourceView? GetLabelView(out int Count)
            {
                Count = majorTicks!.Length;
                return stringMajorSrv;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ShaderResourceView? GetSpokeView(out int Count)
            {
                Count = majorTicks!.Length;
                return textureMajorSrv;
            }

            /// <summary>
            /// Always returns true; ticks, grid and labels are rebuilt only when TryGetPoints
            /// returns false, and labels are rebuilt again on a format change.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UpdateAngleAxis(AngleAxis3D axisInfo)
            {
                UpdateTitle(axisInfo);

                if (!gridCollection.TryGetPoints(new AxisCalculationDescription(
                        new TickCalculationOptions
                        {
                            CountMinorTicksOnSegment10 = 10,
                            CountMinorTicksOnSegment5 = 5,
                            CountMinorTicksOnSegment2 = 2,
                        },
                        0,
                        2d * Math.PI,
                        axisInfo.TickCount), out majorTicks))
                {
                    RecalculateMajorTicksPoints();
                    RecalculateGridPoints();
                    RecalculateTickLabelsPoits(axisInfo);
                }

                if (UpdateTickLabel(axisInfo, axisInfo.TickLabelFormat))
                {
                    RecalculateTickLabelsPoits(axisInfo);
                }
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateGridPoints()
            {
                var ticks = majorTicks!;
                var allMajorGridPoints = new Vector3F[ticks.Length];

                for (int i = 0; i < allMajorGridPoints.Length; i++)
                {
                    var tick = ticks[i];
                    // One unit-circle vertex per tick at (cos, sin, 0).
                    allMajorGridPoints[i] = new Vector3F(tick.Cos, tick.Sin, 0);
                }

                SetVertices(allMajorGridPoints);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateTickLabelsPoits(AngleAxis3D axisInfo)
            {
                var ticks = majorTicks!;

                var textures = new TextureForDrawing[ticks.Length];
                for (int i = 0; i < textures.Length; i++)
                {
                    // Tick angles are stored in radians and shown in degrees; π/2 becomes 90.
                    CreateNumericTexture(ticks[i].Angle * (180d / Math.PI), axisInfo.TickLabelFormat, out textures[i]);
                }

                SetTextures(textures);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateMajorTicksPoints()
            {
                var ticks = majorTicks!;

                using var lblMatrix = PooledArray<Matrix4F>.Rent(ticks.Length);
                using var gridMatrix = PooledArray<Matrix4F>.Rent(ticks.Length);
                var gridMatrices = gridMatrix.Array;
                var lblMatrices = lblMatrix.Array;

                for (int i = 0; i < ticks.Length; i++)
                {
                    // Label matrix: the quarter turn about Y, then a move to the tick's point on
                    // the unit circle.
                    lblMatrices[i] = rotationYNeg * Matrix4F.Translation(ticks[i].Cos, ticks[i].Sin, 0f);
                    // Spoke matrix: a rotation about Z by the tick angle, so a unit X line becomes
                    // the spoke for that angle.
                    gridMatrices[i] = Matrix4F.RotationAxis(Vector3F.UnitZ, ticks[i].Angle);
                }

                textureMajorSrv = textureMajorCache.UpdateData(gridMatrix);
                stringMajorSrv = stringMajorCache.UpdateData(lblMatrix);
            }
        }

        /// <summary>
        /// Builds the height axis ticks between the bounds' minimum and maximum on the chosen
        /// scale, with labels and two translation matrices per tick.
        /// </summary>
        private class ScalableAxisPresenter : AxisLabelPresenter<ScallableAxis3D>
        {
            /// <summary>
            /// Shared by every instance; the minor tick counts are the same as those the radius and
            /// angle axes use.
            /// </summary>
            private static readonly TickCalculationOptions tickOptions = new TickCalculationOptions
            {
                CountMinorTicksOnSegment10 = 10,
                CountMinorTicksOnSegment5 = 5,
                CountMinorTicksOnSegment2 = 2,
            };

            private readonly AxisTickCache gridCollection = new AxisTickCache();
            private readonly BufferSrvCache<Matrix4F> matricies3FCache;

            private ShaderResourceView? textureMajorSrv;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ScalableAxisPresenter(ChartCore chart) : base(chart)
            {
                matricies3FCache = new BufferSrvCache<Matrix4F>(chart.RenderCore.Device);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Dispose()
            {
                base.Dispose();
                matricies3FCache.Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ShaderResourceView? GetTickView(out int Count)
            {
                // Two matrices per tick, matching the plain and half-turned pair written below.
                Count = gridCollection.Result.MajorTicks.Count * 2;
                return textureMajorSrv;
            }

            /// <summary>
            /// Always returns true; an empty height span returns before the title or ticks are
            /// updated.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool UpdateScalableAxis(ScallableAxis3D axisInfo, float min, float max, DataScale scale)
            {
                if (Math.Abs(min - max) <= float.Epsilon)
                {
                    return true;
                }

                UpdateTitle(axisInfo);

                // The data scale chosen in CreateDataSources goes to the tick cache, so tick
                // values follow that scale.
                if (!gridCollection.UpdateTicks(new AxisCalculationDescription(
                    tickOptions,
                    min,
                    max,
                    axisInfo.TickCount), scale))
                {
                    RecalculateMajorTicksPoints();
                    RecalculateGridPoints();
                    RecalculateTickLabelsPoits(axisInfo);
                }

                if (UpdateTickLabel(axisInfo, axisInfo.TickLabelFormat))
                {
                    RecalculateTickLabelsPoits(axisInfo);
                }
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateGridPoints()
            {
                var ticks = gridCollection.Result.MajorTicks;
                var allMajorGridPoints = new Vector3F[ticks.Count];

                for (int index = 0; index < allMajorGridPoints.Length; index++)
                {
                    // Grid vertices use the tick values on local Z.
                    allMajorGridPoints[index] = new Vector3F(0f, 0f, (float)ticks[index].Value);
                }

                SetVertices(allMajorGridPoints);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateTickLabelsPoits(ScallableAxis3D axisInfo)
            {
                var ticks = gridCollection.Result.MajorTicks;

                var textures = new TextureForDrawing[ticks.Count];
                for (int i = 0; i < textures.Length; i++)
                {
                    CreateNumericTexture(ticks[i].Value, axisInfo.TickLabelFormat, out textures[i]);
                }

                SetTextures(textures);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void RecalculateMajorTicksPoints()
            {
                var ticks = gridCollection.Result.MajorTicks;

                using var matricies3F = PooledArray<Matrix4F>.Rent(ticks.Count * 2);
                var matricies = matricies3F.Array;

                int i = 0;
                for (int index = 0; index < ticks.Count; index++)
                {
                    // Matrices use the tick's relative position, not its value, so the grid
                    // calibration's span scaling places them; each is stored again with a half
                    // turn about Z.
                    var translation = Matrix4F.Translation(new Vector3F(0f, 0f, (float)ticks[index].RelativePosition));
                    matricies[i++] = translation;
                    matricies[i++] = zRotation180Deg * translation;
                }

                textureMajorSrv = matricies3FCache.UpdateData(matricies3F);
            }
        }
    }
}
