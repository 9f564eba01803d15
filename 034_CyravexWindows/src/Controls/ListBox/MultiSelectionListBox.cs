/*
 * List box that creates MultiSelectionListBoxItem containers and clears its selection when a left
 * press lands outside any such item, so clicking empty space deselects while presses on items are
 * left to the item containers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Windows.Controls.ListBox
{
    public class MultiSelectionListBox : System.Windows.Controls.ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectionListBoxItem();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // A press whose source is not a UIElement skips the clearing and goes straight to base
            // handling.
            if (!(e.OriginalSource is UIElement originalSource))
            {
                base.OnPreviewMouseLeftButtonDown(e);
                return;
            }

            var listBoxItem = DependencyObjectHelper.TryFindParent<MultiSelectionListBoxItem>(originalSource);

            if (listBoxItem == null)
            {
                SelectedIndex = -1;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
