/*
 * Turns edits and row loads in a C1DataGrid into order-list-changed notifications through
 * DisplayedOrderItemHelper. The ObjectContent attached property drives the wiring: its first
 * non-null value hooks the grid's Loaded event, and a reset to null unhooks it. On Loaded, the
 * row-loaded, commit-edit and Unloaded handlers are attached, and the grid publishes once. When a
 * grid event fires and the content is not yet the grid, the grid is stored as its own content, so
 * the property callback does the publishing.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.DataGrid;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Collections;
using DataGridRowEventArgs = C1.WPF.DataGrid.DataGridRowEventArgs;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Behaviors
{
    public class C1OrderListChangedBehavior
    {
        public const string SubLineSeperator = "##SUBLINEBREAK##";

        public static readonly DependencyProperty ObjectContentProperty = DependencyProperty.RegisterAttached (
            "ObjectContent", typeof (object), typeof (C1OrderListChangedBehavior),
            new PropertyMetadata (OnToDataTablePropertyChanged));

        public static object GetObjectContent (DependencyObject obj)
        {
            return obj.GetValue (ObjectContentProperty);
        }
        public static void SetObjectContent (DependencyObject obj, object value)
        {
            obj.SetValue (ObjectContentProperty, value);
        }

        static void OnToDataTablePropertyChanged (DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = dependencyObject as C1DataGrid;

            if (null == dataGrid)
                return;

            object newValue = args.NewValue;

            object oldValue = args.OldValue;

            // Will be called on start, set value from null to a DataGrid.
            if ((null != newValue) && (null == oldValue))
            {
                // Only a change from null to non-null subscribes. Moving from one non-null value
                // to another does not add a second Loaded handler.
                dataGrid.Loaded += OnDataGridLoaded;
            }
            // Will be called if property is reset to null (e.g., on document change).
            else if ((null == newValue) && (null != oldValue))
            {
                // Unhooking Loaded stops re-registration on later loads. Handlers already attached
                // by a Loaded event are removed only by Unloaded.
                dataGrid.Loaded -= OnDataGridLoaded;
            }

            // Every change to a non-null value publishes a change; the grid's own events publish
            // directly when the value is already the grid.
            if (newValue != null)
            {
                // Every change to a non-null value publishes once, whether it comes from a binding
                // or from PublishContentChanged.
                DisplayedOrderItemHelper.PublishOrderListContentChanged();
            }
        }

        /// <summary>
        /// The event args are not read, which allows RegistEvents to call this with null.
        /// </summary>
        static void OnItemsChanged (object sender, DataGridEditingRowEventArgs dataGridEditingRowEventArgs)
        {
            var dataGrid = sender as C1DataGrid;

            if (null == dataGrid)
                return;

            PublishContentChanged (dataGrid);
        }

        static void OnRowLoaded (object sender, DataGridRowEventArgs e)
        {
            var dataGrid = sender as C1DataGrid;

            // A collapsed grid publishes nothing when its rows load.
            if (null == dataGrid || dataGrid.Visibility == Visibility.Collapsed)
                return;
            
            PublishContentChanged (dataGrid);
        }

        static void PublishContentChanged (C1DataGrid dataGrid)
        {
            // The grid is written as its own content so a content change is published.
            if (GetObjectContent (dataGrid) == dataGrid)
                DisplayedOrderItemHelper.PublishOrderListContentChanged();
            else
                SetObjectContent (dataGrid, dataGrid);
        }

        static void RegistEvents (C1DataGrid dataGrid)
        {
            if (null == dataGrid)
                throw new ArgumentNullException("dataGrid");

            dataGrid.LoadedRowPresenter += OnRowLoaded;
            dataGrid.CommittingRowEdit += OnItemsChanged;
            dataGrid.Unloaded += OnDataGridUnloaded;

            // Publishes once right after wiring, so the current content is announced when the grid
            // loads.
            OnItemsChanged (dataGrid, null);
        }

        static void UnregistEvents (C1DataGrid dataGrid)
        {
            if (null == dataGrid)
                throw new ArgumentNullException("dataGrid");

            dataGrid.LoadedRowPresenter -= OnRowLoaded;
            dataGrid.CommittingRowEdit -= OnItemsChanged;
            dataGrid.Unloaded -= OnDataGridUnloaded;
        }

        static void OnDataGridLoaded (object sender, RoutedEventArgs e)
        {
            // The direct cast is safe here because Loaded is subscribed only on grids that passed
            // the C1DataGrid check.
            RegistEvents ((C1DataGrid) sender);
        }

        static void OnDataGridUnloaded (object sender, RoutedEventArgs e)
        {
            // Loaded stays subscribed, so if the grid loads again, its handlers are attached
            // again.
            UnregistEvents ((C1DataGrid) sender);
        }
    }
}
