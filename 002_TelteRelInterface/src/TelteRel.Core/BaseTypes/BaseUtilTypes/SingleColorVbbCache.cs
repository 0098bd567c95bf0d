/*
 * Keeps a single-color vertex buffer binding, which starts as black, and uploads a new color only
 * when it differs from the last one written, so repeated calls with the same color cost no GPU
 * update.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes
{
  public class SingleColorVbbCache : IDisposable
  {
    #region Public API

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SingleColorVbbCache(Device device)
    {
      m_DeviceContext = device.ImmediateContext;
      
      m_CurrentColor = Colors.Black;
      m_ColorBinding = device.CreateVbbColor(m_CurrentColor);
    }

    /// <summary>
    /// Returns a reference to the stored binding field, so callers get the same binding each time
    /// and any write through it changes the cached one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref VertexBufferBinding UpdateColor(Color4 color)
    {
      //Color value is not changed
      if (m_CurrentColor == color)
      {
        return ref m_ColorBinding;
      }

      //No need to resize buffer, simply update it's values
      var dc = (SharpDX.Vector4)color.ToColor4();
      // No region is given, so the whole buffer is overwritten with the four components.
      m_DeviceContext.UpdateSubresource(ref dc, m_ColorBinding.Buffer);
      m_CurrentColor = color;
      return ref m_ColorBinding;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      m_ColorBinding.Buffer.Dispose();
    }
    
    #endregion

    #region Private impl

    private readonly DeviceContext m_DeviceContext;
    private Color4 m_CurrentColor;
    private VertexBufferBinding m_ColorBinding;

    #endregion
  }
}
