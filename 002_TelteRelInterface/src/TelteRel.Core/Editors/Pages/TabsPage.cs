/*
 * A list of titled tabs, each stored as a GroupPage. Cancelling reaches every tab's content in
 * insertion order.
 */
using TelteRel.Core.Editors.PropertiesItems;
using System.Collections.Generic;

namespace TelteRel.Core.Editors.Pages
{
    public class TabsPage : Editors.PropertiesItems.BuildedItem
    {
        public bool AutoSize => autoSize;
        public IEnumerable<GroupPage> Items => tabs;

        public TabsPage(bool autoSize)
        {
            tabs = new List<GroupPage>();
            this.autoSize = autoSize;
        }
        /// <summary>
        /// The title becomes the GroupPage name. Duplicate titles are accepted and kept as separate
        /// tabs.
        /// </summary>
        public void AddTabPage(string title, Editors.PropertiesItems.BuildedItem page)
        {
            tabs.Add(new GroupPage(title, page));
        }
        public override void CancelChanges()
        {
            foreach (var item in tabs)
            {
                item.CancelChanges();
            }
        }

        private readonly bool autoSize;
        private readonly List<GroupPage> tabs;
    }
}
