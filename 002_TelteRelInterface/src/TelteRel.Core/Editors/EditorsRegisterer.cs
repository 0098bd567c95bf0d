/*
 * Maps render data types to factories that build editor content, and wraps a factory's result in a
 * RenderDataEditorViewModel for a given render data object and chart. The registry is created in
 * the static constructor. RegisterEditorCreator fills it, and GetEditorDescription reads it, so
 * registration must happen before lookup for a type to get an editor.
 */
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.Editors.PropertiesItems;
using TelteRel.Core.Editors.ViewModels;
using System;

namespace TelteRel.Core.Editors
{
    public static class EditorsRegisterer
    {
        static EditorsRegisterer()
        {
            // The registry is rooted at the base RenderData type and is given a creator that
            // always returns null; if a lookup resolves to it, GetEditorDescription returns null.
            editorCreators = new TypeHierarchyDictionary<RenderDataEditorCreator>(typeof(Interface.PresentationData.BaseTypes.RenderData),
                (b, e) => null);
        }

        public static RenderDataEditorViewModel GetEditorDescription(object chart,
            Interface.PresentationData.BaseTypes.RenderData renderData)
        {
            if (renderData == null)
                throw new ArgumentNullException(nameof(renderData));

            // Lookup uses the runtime type of renderData. A failed lookup and a null item from the
            // creator both give null, so callers must handle a null result.
            if (editorCreators.TryGetValue(renderData.GetType(), out RenderDataEditorCreator creator))
            {
                BuildedItem item = creator(renderData, chart);
                if (item == null)
                    return null;

                return new RenderDataEditorViewModel(renderData, item);
            }
            return null;
        }
        public static void RegisterEditorCreator<TRenderData>(RenderDataEditorCreator<TRenderData> creator)
            where TRenderData : Interface.PresentationData.BaseTypes.RenderData
        {
            if (creator == null)
                throw new ArgumentNullException(nameof(creator));

            // Wraps the typed creator in an untyped one that casts the render data back to
            // TRenderData. Registering twice for one type goes through AddOrUpdate.
            editorCreators.AddOrUpdate<TRenderData>((b, e) => creator((TRenderData)b, e));
        }

        private static readonly TypeHierarchyDictionary<RenderDataEditorCreator> editorCreators;
    }
}
