using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Controls.TreeViews
{
    /// <summary>
    /// TreeView that, with <see cref="ScrollToSelectedItem"/> set, brings each newly selected item
    /// into view.
    /// </summary>
    public class SelectedTreeView : TreeView
    {
        public static readonly DependencyProperty ScrollToSelectedItemProperty =
            DependencyProperty.Register("ScrollToSelectedItem", typeof(bool), typeof(SelectedTreeView), new PropertyMetadata(false));

        public SelectedTreeView()
        {
            // Selected bubbles up from the item container, which is the original source.
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnItemSelected));
        }

        public bool ScrollToSelectedItem
        {
            get { return (bool) GetValue(ScrollToSelectedItemProperty); }
            set { SetValue(ScrollToSelectedItemProperty, value); }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (ScrollToSelectedItem && item != null)
            {
                item.BringIntoView();
            }
        }
    }
}
