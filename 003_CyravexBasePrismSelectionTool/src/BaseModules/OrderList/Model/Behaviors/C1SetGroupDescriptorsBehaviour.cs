/*
 * Provides the GroupedPropertyName attached property. Each change groups a C1DataGrid in ascending
 * order by the column whose name is the property value with "Column" appended.
 */
using System.Windows;
using C1.WPF.DataGrid;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model.Behaviors
{
    public class C1SetGroupDescriptorsBehaviour
    {
        public static readonly DependencyProperty GroupedPropertyNameProperty = DependencyProperty.RegisterAttached (
            "GroupedPropertyName", typeof (string), typeof (C1SetGroupDescriptorsBehaviour),
            new PropertyMetadata (OnFire));

        public static string GetGroupedPropertyName (DependencyObject obj)
        {
            return (string) obj.GetValue (GroupedPropertyNameProperty);
        }

        private static void OnFire (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as C1DataGrid;
            if (null == dataGrid)
                return;

            // Without ItemsSource nothing happens, and nothing retries: grouping only runs when
            // the property value changes again.
            if (dataGrid.ItemsSource == null)
                return;

            string name = GetGroupedPropertyName(dataGrid);

            if (string.IsNullOrEmpty(name))
                return;
            
            // For example, "Category" looks up the column named "CategoryColumn". If no such
            // column exists, no grouping is applied.
            DataGridColumn column = dataGrid.Columns[name + "Column"];

            if(column != null)
                dataGrid.GroupBy (column, DataGridSortDirection.Ascending);
        }

        public static void SetGroupedPropertyName (DependencyObject obj, string value)
        {
            obj.SetValue (GroupedPropertyNameProperty, value);
        }
    }
}
