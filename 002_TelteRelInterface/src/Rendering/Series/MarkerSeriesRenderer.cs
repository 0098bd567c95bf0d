/*
 * Draws chart series parts with Direct3D 11 on the device's immediate context: point markers,
 * fixed unit lines, circles built from one half-circle arc, and billboarded text labels. The
 * constructor builds small vertex buffers and a two-matrix resource view once, and Dispose
 * releases them. Line and circle calls go through LineShaderAdapter, while markers and labels set
 * input-assembler state themselves and call Draw directly. All paths share one immediate context,
 * so each one binds its own topology and buffers before drawing. Label drawing always starts with
 * RestartText, then sets size, position and texture for each label before its one-point draw.
 */
namespace Rendering.Series
{
    using global::SharpDX.Direct3D;
    using global::SharpDX.Direct3D11;
    using System;

    using TelteRel.Core.CommonInfrastructure;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.DirectX.Utils;
    using TelteRel.Core.Presenters.Basic;
    using TelteRel.Core.Presenters.Primitives;
    using TelteRel.Core.RenderingCommon;
    using TelteRel.Core.Shaders.CommonShaderAdapters;
    using TelteRel.Interface.GeometryFactory;
    using TelteRel.Interface.PresentationData;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.Utilities;


    internal class MarkerSeriesRenderer : IDisposable
    {
        /// <summary>
        /// Holds 0.5 and sets where a label sits relative to its anchor point; the label paths
        /// subtract it after scaling.
        /// </summary>
        private Vector2F _unitTextOffset;

        private readonly InputAssemblerStage _iaState;
        private readonly DeviceContext _deviceContext;
        private readonly LabelShaderAdapter _labelShaderAdapter;
        private readonly LineShaderAdapter _lineShaderAdapter;
        private readonly CommonShaderAdapter _commonShaderAdapter;
        private readonly SeriesShaderAdapter _seriesShaderAdapter;

        private readonly VertexBufferBinding _unitLineVbb;
        private readonly VertexBufferBinding _axisVbb;
        private readonly VertexBufferBinding _baseVbb;
        private readonly ShaderResourceView _baseMatrixSrv;
        /// <summary>
        /// Holds a single vertex at the origin, and single-label paths draw their point from index
        /// 0 of it; unlike the other bindings it is not readonly, because it is passed by ref.
        /// </summary>
        private VertexBufferBinding _markersVbb;
        private readonly MeshDataSurrogate _sphereSurrogate;

        private CustomTransformParams _params;



        public MarkerSeriesRenderer(ChartCore chartCore)
        {
            _unitTextOffset = new Vector2F(0.5f);
            var d = chartCore.RenderCore.Device;
            _deviceContext = d.ImmediateContext;
            _iaState = _deviceContext.InputAssembler;
            _labelShaderAdapter = chartCore.ShaderAdaptersManager.LabelShaderAdapter;
            _lineShaderAdapter = chartCore.ShaderAdaptersManager.LineAdapter;
            _commonShaderAdapter = chartCore.ShaderAdaptersManager.CommonShaderAdapter;
            _seriesShaderAdapter = chartCore.ShaderAdaptersManager.SeriesShaderAdapter;

            _markersVbb = d.CreateVbbPosition(Vector3F.Zero);

            // The 201 points form the right half of a unit circle; _baseMatrixSrv supplies the
            // second half.
            _baseVbb = d.CreateVbb(GetDonutPoints());

            _unitLineVbb = d.CreateVbbPosition(Vector3F.Zero, Vector3F.UnitX);

            _axisVbb = d.CreateVbbPosition(-Vector3F.UnitX, Vector3F.UnitX);

            // The second matrix is a half turn about Z, which maps (x, y) to (-x, -y) and so moves
            // the right-half arc onto the left half.
            _baseMatrixSrv = d.CreateStructuredSrv(
                Matrix4F.Identity,
                Matrix4F.RotationAxis(Vector3F.UnitZ, Math.PI));

            _sphereSurrogate = new MeshDataSurrogate(SphereMeshFactory.GetSphere(2),
                new SurrogateCreationArg(chartCore));
        }

        public void Dispose()
        {
            // Each binding owns its buffer, so the buffer is released through the binding.
            _markersVbb.Buffer.Dispose();
            _axisVbb.Buffer.Dispose();
            _unitLineVbb.Buffer.Dispose();
            _baseVbb.Buffer.Dispose();
            _baseMatrixSrv.Dispose();
            _sphereSurrogate.Dispose();
        }



        public void DrawMarkers(in VertexBufferBinding positionsVbb,
        in VertexBufferBinding colorVbb, DrawCallInfo currentCamVIew, MarkerStyle markerStyle, int diameter, int vertexCount)
        {
            // Markers draw with LineStrip topology from three streams: positions in slot 0, colors
            // in slot 1 and the common default vertex mask in slot 2.
            _iaState.PrimitiveTopology = PrimitiveTopology.LineStrip;
            _iaState.SetVertexBuffers(0, positionsVbb);
            _iaState.SetVertexBuffers(1, colorVbb);
            _iaState.SetVertexBuffers(2, _commonShaderAdapter.DefaultVertexMaskVbb);

            // The diameter is scaled to the render target and rounded, so a diameter of 6 at
            // scaling 1.5 is configured as 9.
            _seriesShaderAdapter.ConfigureForMarkers(MathExt.RoundToInt(diameter * currentCamVIew.OnTargetObjectScaling), markerStyle);
            _deviceContext.Draw(vertexCount, 0);
        }


        public void DrawUnitAxis(in VertexBufferBinding colorVbb, float thickness)
        {
            // Draws the two vertices from -X to +X as an open line.
            DrawLineSeries(in _axisVbb, in colorVbb, thickness, 2, false);
        }

        public void DrawUnitXLine(in VertexBufferBinding colorVbb, float thickness)
        {
            // Draws the two vertices from the origin to +X as an open line.
            DrawLineSeries(in _unitLineVbb, in colorVbb, thickness, 2, false);
        }

        public void DrawTexturedLine(in VertexBufferBinding colorVbb, ShaderResourceView srv, float thickness, int vertexCount)
        {
            DrawTexturedSeries(in _unitLineVbb, in colorVbb, srv, thickness, 2, vertexCount, false);
        }

        public void DrawCircle(in VertexBufferBinding colorVbb, float thickness)
        {
            // Both circle calls draw the same closed arc with the two base matrices.
            DrawTexturedCircle(in colorVbb, thickness);
        }

        public void DrawTexturedCircle(in VertexBufferBinding colorVbb, float thickness)
        {
            // Passes the identity and half-turn matrices with a count of 2, so the arc can be
            // drawn once for each matrix.
            DrawTexturedCircles(in colorVbb, _baseMatrixSrv, thickness, 2);
        }

        public void DrawTexturedCircles(in VertexBufferBinding colorVbb, ShaderResourceView srv, float thickness, int vertexCount)
        {
            // The arc has 201 vertices and is drawn closed; srv and vertexCount come from the
            // caller.
            DrawTexturedSeries(in _baseVbb, in colorVbb, srv, thickness, 201, vertexCount, true);
        }

        public void DrawTexturedSeries(in VertexBufferBinding positionsVbb,
        in VertexBufferBinding colorsVbb, ShaderResourceView baseMatrix, float thicknessPx, int lineVerticesCount, int vertexCount, bool isClosed = false)
        {
            _lineShaderAdapter.DrawInstancedLine2D(in positionsVbb, in colorsVbb, baseMatrix, thicknessPx, lineVerticesCount, vertexCount, isClosed);
        }

        public void DrawLineSeries(in VertexBufferBinding positionsVbb,
        in VertexBufferBinding colorsVbb, float thicknessPx, int lineVerticesCount, bool isClosed = false)
        {
            _lineShaderAdapter.DrawLine2D(in positionsVbb, in colorsVbb, thicknessPx, lineVerticesCount, isClosed);
        }

        [Obsolete]
        public void DrawLabelAt(
            in TextureForDrawing textureForDrawing,
            Vector2F placementPosition, float onTargetObjectScaling)
        {
            // Draws the label at vertex 0 of _markersVbb, which is the origin point.
            int scalarScaling = RestartText(ref _markersVbb, onTargetObjectScaling);
            DrawText(in textureForDrawing, 0, placementPosition, scalarScaling);
        }

        [Obsolete]
        public void DrawLabels(ref VertexBufferBinding vbb, TextureForDrawing[] textureForDrawings, int count,
            Vector2F placementPosition, float onTargetObjectScaling)
        {
            int scalarScaling = RestartText(ref vbb, onTargetObjectScaling);
            // Label i uses vertex i of vbb, so vbb needs at least count points and the array at
            // least count entries.
            for (int i = 0; i < count; i++)
            {
                DrawText(in textureForDrawings[i], i, placementPosition, scalarScaling);
            }
        }

        public void DrawOptionalLabel(ref TextureForDrawing? t, Vector2F placementPosition, float onTargetObjectScaling, float desiredTextureSize)
        {
            // With no label, it returns before any pipeline state is changed.
            if (!t.HasValue) return;
            var tt = t.Value;
            int scalarScaling = RestartText(ref _markersVbb, onTargetObjectScaling);
            // The offset is the desired size as a fraction of the texture size, so a width of 64
            // with a desired size of 32 gives 0.5.
            var offset = new Vector2F(desiredTextureSize / tt.Width, desiredTextureSize / tt.Height);
            // The placement is scaled by 0.5 plus the offset, and then 0.5 is subtracted; with an
            // offset of 0.5, a placement of 1 gives 0.5 and a placement of 0 gives -0.5.
            var offsetAffectedPosition = placementPosition * (_unitTextOffset + offset) - _unitTextOffset;
            // The billboard size is the texture size times the rounded scaling, so 64 by 16 at
            // scaling 2 gives 128 by 32.
            var bp = new BillboardingParams(tt.Width * scalarScaling, tt.Height * scalarScaling, offsetAffectedPosition);
            DrawText(ref bp, tt.TextureResource, 0);
        }

        private void StoreOffsetedBillboardingParams(ref TextureForDrawing t,
            Vector2F placementPosition, float desiredTextureSize,
            int scalarScaling, out BillboardingParams bp)
        {
            var offset = new Vector2F(desiredTextureSize / t.Width, desiredTextureSize / t.Height);
            var offsetAffectedPosition = placementPosition * (_unitTextOffset + offset) - _unitTextOffset;
            bp = new BillboardingParams(t.Width * scalarScaling, t.Height * scalarScaling, offsetAffectedPosition);
        }

        public void DrawLabelsAligned(ref VertexBufferBinding vbb, TextureForDrawing[] textureForDrawings,
            Vector2F placementPosition, float onTargetObjectScaling, float desiredTextureSize)
        {
            int scalarScaling = RestartText(ref vbb, onTargetObjectScaling);
            // Draws every entry of the array, each from the matching vertex of vbb, so vbb needs
            // at least as many points as the array has entries.
            for (int i = 0; i < textureForDrawings.Length; i++)
            {
                var t = textureForDrawings[i];
                BillboardingParams bp;
                StoreOffsetedBillboardingParams(ref t, placementPosition, desiredTextureSize, scalarScaling, out bp);
                DrawText(ref bp, t.TextureResource, i);
            }
        }

        public void SetCustomTransform(ref Matrix4F customTransform, bool scaleEnabled)
        {
            // The parameters are kept in a field because the constant buffer Set takes them by
            // ref; they affect every draw after the upload.
            _params = new CustomTransformParams
            {
                CustomTransform = customTransform,
                ScaleEnabled = scaleEnabled
            };

            _commonShaderAdapter.CustomTransformConstBuffer.Set(ref _params);
        }

        private int RestartText(ref VertexBufferBinding vbb, float onTargetObjectScaling)
        {
            // The label shader takes a whole-number scaling, so fractional target scaling is
            // rounded here.
            int scalarScaling = MathExt.RoundToInt(onTargetObjectScaling);
            _labelShaderAdapter.SetTextureShadersLayoutTopology();
            // This is set after the adapter's own layout and topology call, so labels always draw
            // as a point list.
            _iaState.PrimitiveTopology = PrimitiveTopology.PointList;
            // Only slot 0 is rebound; each label's vertex index selects its point from this
            // buffer.
            _iaState.SetVertexBuffers(0, vbb);
            return scalarScaling;
        }

        [Obsolete]
        private void DrawText(in TextureForDrawing textureForDrawing, int positionInd, Vector2F placementPosition, int scalarScaling)
        {
            // Uses the placement without the offset applied in DrawOptionalLabel.
            var bp = new BillboardingParams(textureForDrawing.Width * scalarScaling, textureForDrawing.Height * scalarScaling,
                placementPosition);
            _labelShaderAdapter.BillboardingParams.Set(ref bp);
            _labelShaderAdapter.SetLabelTextureSrv(textureForDrawing.TextureResource);
            _deviceContext.Draw(1, positionInd);
        }

        private void DrawText(ref BillboardingParams bp, ShaderResourceView srv, int positionInd)
        {
            // The size and texture are set again before every draw because each label has its own
            // values.
            _labelShaderAdapter.BillboardingParams.Set(ref bp);
            _labelShaderAdapter.SetLabelTextureSrv(srv);
            // Draws one point starting at positionInd, which the label shader expands into a
            // billboard.
            _deviceContext.Draw(1, positionInd);
        }

        internal static Vector2F[] GetDonutPoints()
        {
            var result = new Vector2F[201];
            // The step is a quarter turn divided by 100, so 200 steps from -π/2 end at π/2; with y
            // = -sin, the arc runs from (0, 1) through (1, 0) to (0, -1).
            float step = (float)(0.5 * Math.PI) / 100;
            float pointAngle = -(float)(0.5 * Math.PI);

            for (int i = 0; i < 201; i++)
            {
                result[i] = new Vector2F((float)Math.Cos(pointAngle), -(float)Math.Sin(pointAngle));
                pointAngle += step;
            }
            return result;
        }
    }
}
