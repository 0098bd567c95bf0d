namespace TelteRel.Core.Editors.ViewModels
{
    public partial class RenderDataEditorViewModel : EditorViewModelBase
    {
        protected override void Restore()
        {
            Content.CancelChanges();
        }
    }
}
