// Stand-in for ComponentOne's C1DataGrid columns (not served by any registry): a column reads, writes and copies
// the values of its cells through overridable methods; a template column shows its CellTemplate in a
// ContentPresenter whose content is the row's item (as WPF's own DataGridTemplateColumn does), other columns
// show the cell value as text. Columns made for AutoGenerateColumns read an item property.
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace C1.WPF.DataGrid
{
    public enum DataGridSortDirection
    {
        None,
        Ascending,
        Descending
    }

    public class DataGridSortState
    {
        public DataGridSortDirection Direction { get; internal set; }

        public override string ToString() => Direction.ToString();
    }

    [RuntimeNameProperty("Name")]
    public class DataGridColumn
    {
        public string Name { get; set; }

        public C1DataGrid DataGrid { get; internal set; }

        public DataGridSortState SortState { get; } = new DataGridSortState();

        public virtual object GetCellValue(DataGridRow row) => null;

        public virtual void SetCellValue(DataGridRow row, object value)
        {
            // A column without a value source of its own (e.g. a template column) has nothing to write to.
        }

        /// <summary>
        /// The text of the cell when copied, or null to leave the cell out.
        /// </summary>
        public virtual string GetCellText(DataGridRow row) => GetCellValue(row)?.ToString();

        public virtual string GetGroupText(DataGridGroupRow groupRow) => groupRow.DataItem?.ToString();

        internal virtual FrameworkElement CreateCellContent(DataGridRow row) => new System.Windows.Controls.TextBlock { Text = GetCellValue(row)?.ToString() };

        public virtual void BindCellContent(FrameworkElement cellContent, DataGridRow row)
        {
            cellContent.DataContext = row.DataItem;
        }

        public virtual void UnbindCellContent(FrameworkElement cellContent, DataGridRow row)
        {
            cellContent.DataContext = null;
        }
    }

    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate CellTemplate { get; set; }

        internal override FrameworkElement CreateCellContent(DataGridRow row) => CellTemplate == null ? base.CreateCellContent(row) : new System.Windows.Controls.ContentPresenter { ContentTemplate = CellTemplate, Content = row.DataItem };
    }

    internal class DataGridPropertyColumn : DataGridColumn
    {
        private readonly PropertyDescriptor _property;

        public DataGridPropertyColumn(PropertyDescriptor property)
        {
            _property = property;
            Name = property.Name;
        }

        public override object GetCellValue(DataGridRow row) => _property.GetValue(row.DataItem);

        public override void SetCellValue(DataGridRow row, object value)
        {
            _property.SetValue(row.DataItem, value == null || _property.PropertyType.IsInstanceOfType(value) ? value : _property.Converter.ConvertFrom(value));
        }
    }
}
