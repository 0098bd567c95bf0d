/*
 * Pairs a position vertex buffer binding with its point count, as made by
 * LineRenderer.GetPointsData and read back by RenderLine.
 */
using System;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.PresentationData.Container;
using SharpDX.Direct3D11;

namespace PointsBuffers;

internal class VertexPointsData : IPointsData, IDisposable
{
  /// <summary>
  /// Not readonly, because Dispose passes this field by reference.
  /// </summary>
  private VertexBufferBinding binding;
  private readonly int count;

  public VertexPointsData(VertexBufferBinding binding, int count)
  {
    this.binding = binding;
    this.count = count;
  }

  public VertexBufferBinding GetVertexBinding() => this.binding;

  public int Count() => this.count;

  /// <summary>
  /// Passing the binding by ref lets the helper release its buffer and reset the stored field;
  /// count is left unchanged.
  /// </summary>
  public void Dispose() => SharpdxExt.DisposeAndNullBuffer(ref this.binding);
}
