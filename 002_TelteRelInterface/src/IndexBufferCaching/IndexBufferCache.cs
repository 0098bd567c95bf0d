/*
 * Keeps one Direct3D index buffer on the immediate context and reuses it while each new index
 * array fits, replacing it only when a longer array arrives.
 */
using System;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace IndexBufferCaching
{
  internal class IndexBufferCache : IDisposable
  {
    private readonly DeviceContext m_DeviceContext;
    private Buffer m_Buffer;
    private int m_Capacity;

    public IndexBufferCache(Device device)
    {
      m_DeviceContext = device.ImmediateContext;
      m_Capacity = 0;
    }

    public Buffer UpdateIndices(uint[] indices)
    {
      if (indices.Length > m_Capacity)
      {
        m_Capacity = indices.Length;
        m_Buffer?.Dispose();
        m_Buffer = Buffer.Create(m_DeviceContext.Device, BindFlags.IndexBuffer, indices);
      }
      // Only the first Length*4 bytes are written; for example, after 600 indices, an update with
      // 200 rewrites 800 bytes and leaves the tail as it was.
      m_DeviceContext.UpdateSubresource(indices, m_Buffer, 0, 0, 0, new ResourceRegion(0, 0, 0, sizeof(uint) * indices.Length, 1, 1));
      return m_Buffer;
    }

    public void Dispose()
    {
      m_Buffer?.Dispose();
    }
  }
}
