/*
 * Creates and owns the shader adapters of one DirectXCore render core. Built-in adapters are made
 * lazily by their getters, and the stage adapters among them are tracked, so EnableOit and
 * DisableOit switch them all and each new one starts in the current OIT state. Other adapter types
 * come through GetShaderAdapter, which builds them with a creator registered in
 * ShaderAdapterResolver and stores them per manager in ManagerAdapterCache. Dispose releases the
 * lazily built adapters first, then runs queued callbacks that evict and dispose the
 * resolver-built ones.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using AdapterCaching;
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using Transparency.DefaultShaders;

namespace TelteRel.Core.DataManagement
{
  /// <summary>
  /// There is one creator slot per adapter type, and a later Register call replaces the earlier
  /// creator; for a type that was never registered, GetShaderAdapter throws
  /// NotImplementedException.
  /// </summary>
  public static class ShaderAdapterResolver<TAdapter>
    where TAdapter : BaseShaderStageAdapter
  {
    #region Public API

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Register(Func<DirectXCore, TAdapter> newAdapterCreator)
    {
      AdapterCreator = newAdapterCreator;
    }

    #endregion

    #region Private impl

    internal static Func<DirectXCore, TAdapter> AdapterCreator;

    #endregion
  }

  public class ShaderAdaptersManager : IDisposable
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal ShaderAdaptersManager(DirectXCore renderCore)
    {
      m_DelayedExecution = new List<Action<ShaderAdaptersManager>>();
      m_DisposableAdapters = new List<IDisposable>();
      m_ShaderAdapters = new List<BaseShaderStageAdapter>();
      m_RenderCore = renderCore;
    }

    /// <summary>
    /// Adapters built through m_RegisterDisposable, like this one, are disposed with the manager
    /// but are not in m_ShaderAdapters, so OIT switching does not reach them.
    /// </summary>
    public ColorMapShaderAdapter ColorMapShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ColorMapShader ?? (m_ColorMapShader = m_RegisterDisposable(new ColorMapShaderAdapter(m_RenderCore))); }
    }

    /// <summary>
    /// Stage adapters such as this one go through m_RegisterShader, which also applies the current
    /// OIT state and adds them to the switched list.
    /// </summary>
    public TriangleDataShaderAdapter TriangleDataShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_TriangleDataShader ?? (m_TriangleDataShader = m_RegisterShader(new TriangleDataShaderAdapter(m_RenderCore))); }
    }

    public LineShaderAdapter LineAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_LineShader ?? (m_LineShader = m_RegisterShader(new LineShaderAdapter(m_RenderCore))); }
    }

    public CommonShaderAdapter CommonShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_CommonShader ?? (m_CommonShader = m_RegisterDisposable(new CommonShaderAdapter(m_RenderCore))); }
    }

    public ComputeShaderAdapter ComputeShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_ComputeShader ?? (m_ComputeShader = m_RegisterDisposable(new ComputeShaderAdapter(m_RenderCore.Device))); }
    }

    public NormalsComputeShaderAdapter NormalsShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_NormalsComputeShader ?? (m_NormalsComputeShader = m_RegisterDisposable(new NormalsComputeShaderAdapter(m_RenderCore.Device))); }
    }
    
    public LabelShaderAdapter LabelShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_LabelShader ?? (m_LabelShader = m_RegisterShader(new LabelShaderAdapter(m_RenderCore))); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal PointShaderAdapter GetPointAdapter()
    {
      return m_PointShader ?? (m_PointShader = m_RegisterShader(new PointShaderAdapter(m_RenderCore)));
    }

    public SeriesShaderAdapter SeriesShaderAdapter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return m_SeriesShaderAdapter ?? (m_SeriesShaderAdapter = m_RegisterShader(new SeriesShaderAdapter(m_RenderCore))); }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal DefaultRasterShaderAdapter GetTextAdapter()
    {
      return m_TextShader ?? (m_TextShader = m_RegisterShader(new DefaultRasterShaderAdapter(m_RenderCore)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private TAdapter m_RegisterDisposable<TAdapter>(TAdapter inst)
      where TAdapter : IDisposable
    {
      m_DisposableAdapters.Add(inst);
      return inst;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private TAdapter m_RegisterShader<TAdapter>(TAdapter inst)
      where TAdapter : BaseShaderStageAdapter
    {
      // Passing a BaseShaderStageAdapter here compiles only because that base type implements
      // IDisposable.
      m_RegisterDisposable(inst);
      m_ApplyOitState(inst);
      m_ShaderAdapters.Add(inst);
      return inst;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void EnableOit()
    {
      // The flag is set after the loop, and adapters created later read it in m_ApplyOitState.
      foreach (var shader in m_ShaderAdapters)
      {
        shader.EnableOit();
      }
      m_IsEnabledOitRenderStage = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void DisableOit()
    {
      foreach (var shader in m_ShaderAdapters)
      {
        shader.DisableOit();
      }
      m_IsEnabledOitRenderStage = false;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public T GetShaderAdapter<T>()
      where T : BaseShaderStageAdapter
    {
      // The static cache is keyed by this manager, so each manager builds its own instance of T
      // and later calls reuse it.
      if (ManagerAdapterCache<T>.adaptersByManager.TryGetValue(this, out var shader)) return shader;
      
      var resolver = ShaderAdapterResolver<T>.AdapterCreator;
      if (resolver == null) throw new NotImplementedException();      
      shader = resolver(m_RenderCore);
      
      // Resolver-built adapters are not added to m_DisposableAdapters; their disposal is queued in
      // m_DelayedExecution instead, and the early return above keeps that queue to one entry per
      // type per manager.
      ManagerAdapterCache<T>.adaptersByManager.Add(this, shader);
      m_ShaderAdapters.Add(shader);
      m_ApplyOitState(shader);
      m_DelayedExecution.Add(ManagerAdapterCache<T>.disposeAction);
      return shader;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // Lazily built adapters are disposed first; the queued actions then remove this manager from
      // each static cache, which would otherwise keep it and its adapters reachable, and dispose
      // those adapters.
      foreach (var item in m_DisposableAdapters)
      {
        item.Dispose();
      }

      foreach (var item in m_DelayedExecution)
      {
        item(this);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void m_ApplyOitState(BaseShaderStageAdapter b)
    {
      // The flag starts false, so adapters created before any EnableOit call get DisableOit.
      if (m_IsEnabledOitRenderStage)
      {
        b.EnableOit();
      }
      else
      {
        b.DisableOit();
      }
    }

    /// <summary>
    /// Holds one eviction callback per resolver-built adapter type, and each is run with this
    /// manager during Dispose.
    /// </summary>
    private readonly List<Action<ShaderAdaptersManager>> m_DelayedExecution;
    private readonly List<IDisposable> m_DisposableAdapters;
    private readonly List<BaseShaderStageAdapter> m_ShaderAdapters;
    private readonly DirectXCore m_RenderCore;
    private ColorMapShaderAdapter m_ColorMapShader;
    /// <summary>
    /// The current OIT Render stage state.
    /// </summary>
    private bool m_IsEnabledOitRenderStage;
    private TriangleDataShaderAdapter m_TriangleDataShader;
    private LineShaderAdapter m_LineShader;
    private CommonShaderAdapter m_CommonShader;
    private ComputeShaderAdapter m_ComputeShader;
    private NormalsComputeShaderAdapter m_NormalsComputeShader;
    private LabelShaderAdapter m_LabelShader;
    private PointShaderAdapter m_PointShader;
    private SeriesShaderAdapter m_SeriesShaderAdapter;
    private DefaultRasterShaderAdapter m_TextShader;
  }
}
