/*
 * Brings a chosen data item of a C1DataGrid into view in the ScrollViewer that holds the grid.
 * Setting the attached value to an item finds the grid row showing it, expands that row's parent
 * group and scrolls the outer viewer to the row.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.DataGrid;
using Cyravex.Windows;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Behaviors
{

    public class ScrollParentToChildItemBehavior
    {

        public static readonly DependencyProperty ScrollToItemProperty = DependencyProperty.RegisterAttached(
            "ScrollToItem",
            typeof (object),
            typeof (ScrollParentToChildItemBehavior),
            new PropertyMetadata(false, OnScrollToItemPropertyChanged));


        public static object GetScrollToItem(DependencyObject obj)
        {
            // A null obj throws NullReferenceException here, and likewise in the setter.
            return obj.GetValue(ScrollToItemProperty);
        }

        public static void SetScrollToItem(DependencyObject obj, object value)
        {
            obj.SetValue(ScrollToItemProperty, value);
        }

        private static void OnScrollToItemPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            // WPF calls this only when the value changes, so setting the same item twice scrolls
            // only once.
            object newValue = args.NewValue;

            if (newValue == null)
            {
                return;
            }

            C1DataGrid dataGrid = depObj as C1DataGrid;

            if (dataGrid == null)
            {
                return;
            }

            ScrollViewer scrollViewer = dataGrid.TryFindParent<ScrollViewer>();

            if (scrollViewer == null)
            {
                return;
            }

            // The match is by reference, as == on object compares references, so an equal but
            // distinct instance is not found.
            C1.WPF.DataGrid.DataGridRow row = dataGrid.Rows.FirstOrDefault(item => item.DataItem == newValue);

            if (row == null)
            {
                return;
            }

            if (row.ParentGroup != null)
            {
                // Opens the enclosing group so the row is not hidden inside a collapsed group.
                row.ParentGroup.GroupRowsVisibility = Visibility.Visible;    
            }

            // The target offset is the row's VerticalOffset less the grid's RowHeaderWidth; for
            // example, 240 − 20 = 220.
            scrollViewer.ScrollToVerticalOffset(row.VerticalOffset - dataGrid.RowHeaderWidth);
        }

    }

}
