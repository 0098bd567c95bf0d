/*
 * A named wrapper around one built item with AutoSize fixed to false, used by TabsPage for each
 * tab. Cancelling delegates to the content, so a null content makes CancelChanges throw.
 */
using TelteRel.Core.Editors.PropertiesItems;

namespace TelteRel.Core.Editors.Pages
{
    public class GroupPage : Editors.PropertiesItems.BuildedItem
    {
        public bool AutoSize => false;
        public string Name => name;
        public PropertiesItems.BuildedItem Content => content;

        public GroupPage(string name, PropertiesItems.BuildedItem content)
        {
            this.name = name;
            this.content = content;
        }

        public override void CancelChanges()
        {
            Content.CancelChanges();
        }

        private readonly string name;
        private readonly BuildedItem content;
    }
}
