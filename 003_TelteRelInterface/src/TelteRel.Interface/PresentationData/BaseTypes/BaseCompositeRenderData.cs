/*
 * Composite render data whose children come from GetData, which derived types implement. GetAccess
 * returns a delegate that runs GetData on any composite, so protected-scope code can pass out
 * child enumeration without making GetData public.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.PresentationData.BaseTypes
{
    public abstract class BaseCompositeRenderData : RenderData
    {
        public delegate IEnumerable<RenderData> CollectionAccess(BaseCompositeRenderData compositeRenderData);

        protected abstract IEnumerable<RenderData> GetData();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static CollectionAccess GetAccess()
        {
            // The lambda captures nothing, so one delegate works for every BaseCompositeRenderData
            // instance passed to it.
            return a => a.GetData();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected BaseCompositeRenderData()
        {
        }
    }
}
