/*
 * A WPF window that takes its look from a style keyed to its own type, and whose template close
 * button sets the dialog result to false.
 */
using TelteRel.ClientHelper;
using System.Windows;
using System.Windows.Controls;

namespace TelteRel.WpfControl.Editors
{
    public class StyledWindow : Window
    {
        static StyledWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StyledWindow), new FrameworkPropertyMetadata(typeof(StyledWindow)));
        }

        /// <summary>
        /// The template must contain a Button named BtnClose, or the cast and event hookup fail.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ((Button)Template.FindName("BtnClose", this)).Click += (o, e) => { DialogResult = false; };
        }
    }
}
