/*
 * The editor view model for one render data object, titled with its Name. Restoring cancels
 * changes across its whole built content tree. A null renderData throws while the base constructor
 * arguments are evaluated.
 */
namespace TelteRel.Core.Editors.ViewModels
{
    public partial class RenderDataEditorViewModel : EditorViewModelBase
    {
        public RenderDataEditorViewModel(Interface.PresentationData.BaseTypes.RenderData renderData, PropertiesItems.BuildedItem content) : base(renderData.Name, content)
        {
        }

        protected override void Restore()
        {
            Content.CancelChanges();
        }
    }
}
