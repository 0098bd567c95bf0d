/*
 * Keeps reusable storage for struct arrays: BufferSrvCache holds one structured GPU buffer with a
 * shader resource view, and ArrayStorage holds a CPU array. Both reuse their storage while
 * requests fit, replace it only when a larger size is asked for, and never shrink.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface;
using SharpDX;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes
{
  public class BufferSrvCache<T> : IDisposable where T : struct
  {
    #region Public API

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BufferSrvCache(Device device)
    {
      m_Device = device;
      m_DeviceContext = device.ImmediateContext;
      m_CurrentSize = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ShaderResourceView UpdateData(PooledArray<T> data)
    {
      return UpdateData(data.Array, data.Size);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ShaderResourceView UpdateData(T[] data, int count)
    {
      // Capacity grows to the exact count; for example, with a 16-byte T, 100 elements give a
      // 1600-byte buffer with a 16-byte stride, and a later call with 50 overwrites the first 800
      // bytes while the rest keeps its old data.
      if (count > m_CurrentSize)
      {
        //Buffer is too small, recreate it together with its view
        m_CurrentSize = count;
        m_Buffer?.Dispose();
        m_View?.Dispose();
        m_Buffer = Buffer.Create(m_Device, BindFlags.ShaderResource, data, s_ElementSize * count,
          ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.BufferStructured, s_ElementSize);
        m_View = new ShaderResourceView(m_Device, m_Buffer);
      }
      else if (count > 0)
      {
        m_DeviceContext.UpdateSubresource(data, m_Buffer, 0, 0, 0, new ResourceRegion(0, 0, 0, count * s_ElementSize, 1, 1));
      }
      // With count 0 before any buffer exists, this view is still null.
      return m_View;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      m_Buffer?.Dispose();
      m_View?.Dispose();
    }

    #endregion

    #region Private impl

    private static readonly int s_ElementSize = Utilities.SizeOf<T>();
    private readonly Device m_Device;
    private readonly DeviceContext m_DeviceContext;
    private int m_CurrentSize;
    private Buffer m_Buffer;
    private ShaderResourceView m_View;

    #endregion
  }

  public class ArrayStorage<T> where T : struct
  {
    #region Public API

    public ArrayStorage(int initialCapacity)
    {
      Values = new T[initialCapacity];
    }
    public T[] Values { get; private set; }

    public T[] EnsureCapacity(int capacity)
    {
      if (capacity > Values.Length)
      {
        // The new array is not filled from the old one, so earlier contents are lost.
        Values = new T[capacity];
      }
      return Values;
    }
    
    #endregion
  }
}
