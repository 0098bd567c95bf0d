/*
 * Keeps, for each adapter type, a static dictionary that maps each ShaderAdaptersManager to its
 * adapter, with a shared callback that releases one manager's entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Shaders.BaseTypes;

namespace AdapterCaching
{
  internal static class ManagerAdapterCache<TAdapter>
    where TAdapter : BaseShaderAdapter
  {
    static ManagerAdapterCache()
    {
      adaptersByManager = new Dictionary<ShaderAdaptersManager, TAdapter>();
      // The manager must still be a key here; its entry is removed before the adapter is disposed.
      disposeAction = manager =>
      {
        var inst = adaptersByManager[manager];
        adaptersByManager.Remove(manager);
        inst.Dispose();
      };
    }
    
    public static readonly Dictionary<ShaderAdaptersManager, TAdapter> adaptersByManager;

    public static readonly Action<ShaderAdaptersManager> disposeAction;
  }
}
