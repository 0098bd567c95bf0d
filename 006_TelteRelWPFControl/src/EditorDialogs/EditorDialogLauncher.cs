/*
 * Looks up an editor description for the chart control and render data, builds a WPF window from
 * it and shows it modally, returning whether any editor was shown.
 */
using TelteRel.Core.Editors;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.WpfControl;
using TelteRel.WpfControl.Editors;

namespace EditorDialogs
{
    internal class EditorDialogLauncher
    {
        public static bool ShowEditorDialog(ChartControl chartControl, RenderData renderData)
        {
            var editorDescription = EditorsRegisterer.GetEditorDescription(chartControl, renderData);
            if (editorDescription == null)
            {
                return false;
            }
            var editorWindow = WpfEditorsBuilder.BuildEditorWindow(chartControl, editorDescription);
            // ShowDialog blocks until the user closes the window.
            editorWindow.ShowDialog();
            return true;
        }
    }
}
