/*
 * Base for bound editor entries: the constructor reads the bound value once as a snapshot, and
 * CancelChanges writes that snapshot back through the same binding.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public abstract class PropertyItem : BuildedItem
    {
        private readonly object _originalValue;

        public string Title { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public BindingInfo BindingInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PropertyItem(string title, BindingInfo bindingInfo)
        {
            Title = title;
            BindingInfo = bindingInfo;
            _originalValue = bindingInfo.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CancelChanges()
        {
            // Restores the value read at construction, undoing every edit made since then, not
            // only the latest one.
            BindingInfo.Value = _originalValue;
        }
    }
}
