/*
 * The base for editor window view models, holding a title and the root built item. Apply only
 * raises CloseWindow and leaves the edits in place. Cancel first runs Restore and then raises
 * CloseWindow. WindowClosed runs Restore without raising the event. Derived classes decide through
 * Restore what undoing means.
 */
using TelteRel.Core.Editors.PropertiesItems;
using System;

namespace TelteRel.Core.Editors.ViewModels
{
    public abstract class EditorViewModelBase
    {
        public string Title => title;
        public PropertiesItems.BuildedItem Content => content;

        protected EditorViewModelBase(string title, PropertiesItems.BuildedItem content)
        {
            this.title = title;
            this.content = content;
        }

        public event EventHandler CloseWindow;

        public void Apply()
        {
            RaiseCloseWindow();
        }
        public void Cancel()
        {
            Restore();
            RaiseCloseWindow();
        }
        public void WindowClosed()
        {
            Restore();
        }

        private void RaiseCloseWindow()
        {
            // With no subscribers, the null-conditional call makes this a no-op.
            CloseWindow?.Invoke(this, new EventArgs());
        }
        protected abstract void Restore();

        private readonly string title;
        private readonly PropertiesItems.BuildedItem content;
    }
}
