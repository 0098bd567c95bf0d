/*
 * Holds an ordered list of child items with an orientation value. Cancelling passes down to every
 * child in the order the children were added.
 */
using System.Collections.Generic;

namespace TelteRel.Core.Editors.Pages
{
    public class StackPage : Editors.PropertiesItems.BuildedItem
    {
        public Orientation Orientation => orientation;
        public IEnumerable<Editors.PropertiesItems.BuildedItem> Items => pages;

        public StackPage(Orientation orientation)
        {
            pages = new List<Editors.PropertiesItems.BuildedItem>();
            this.orientation = orientation;
        }
        public override void CancelChanges()
        {
            foreach (var item in pages)
                item.CancelChanges();
        }
        /// <summary>
        /// Pages are appended without a null or duplicate check. A null page makes CancelChanges
        /// throw, and a page added twice is cancelled twice.
        /// </summary>
        public void AddPage(Editors.PropertiesItems.BuildedItem page)
        {
            pages.Add(page);
        }

        private readonly Orientation orientation;
        private readonly List<Editors.PropertiesItems.BuildedItem> pages;
    }
}
