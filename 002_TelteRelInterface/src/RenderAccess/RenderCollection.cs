/*
 * Gives the presenter layer the composite base's collection accessor through a static method on a
 * subclass.
 */
using TelteRel.Interface.PresentationData.BaseTypes;

namespace RenderAccess
{
    internal class RenderCollection :
        CompositeRenderData<
        RenderData
        >
    {
        public static
            BaseCompositeRenderData.CollectionAccess
            GetCollectionAccess()
        {
            return
                BaseCompositeRenderData
                             .GetAccess();
        }
    }
}
