// Stand-in for ComponentOne's C1DataGrid rows, cells and selection (not served by any registry): a data row holds
// its item, a group row the rows of one group value; the grid's Rows lists each group row followed by its rows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using C1.WPF;

namespace C1.WPF.DataGrid
{
    public class DataGridRow
    {
        internal DataGridRow(C1DataGrid dataGrid, object dataItem)
        {
            DataGrid = dataGrid;
            DataItem = dataItem;
        }

        public C1DataGrid DataGrid { get; }

        public object DataItem { get; }

        public int Index { get; internal set; }

        public DataGridGroupRow ParentGroup { get; internal set; }

        public DataGridRowPresenter Presenter { get; internal set; }

        /// <summary>
        /// The top of the row within the grid's rows (0 while the row is not shown).
        /// </summary>
        public double VerticalOffset => Presenter != null && Presenter.IsVisible ? DataGrid.OffsetOf(Presenter) : 0;

        /// <summary>
        /// Shows the row's values again.
        /// </summary>
        public void Refresh(bool content, bool presenter, bool cells)
        {
            Presenter?.Update();
        }
    }

    public class DataGridGroupRow : DataGridRow
    {
        private Visibility _groupRowsVisibility = Visibility.Visible;

        internal DataGridGroupRow(C1DataGrid dataGrid, object groupValue) : base(dataGrid, groupValue)
        {
        }

        public event EventHandler<PropertyChangedEventArgs<Visibility>> GroupRowsVisibilityChanged;

        public IList<DataGridRow> Rows { get; } = new List<DataGridRow>();

        /// <summary>
        /// Visible while the group is expanded, Collapsed while its rows are hidden.
        /// </summary>
        public Visibility GroupRowsVisibility
        {
            get => _groupRowsVisibility;
            set
            {
                if (_groupRowsVisibility == value)
                {
                    return;
                }
                _groupRowsVisibility = value;
                DataGrid.ShowGroups();
                GroupRowsVisibilityChanged?.Invoke(this, new PropertyChangedEventArgs<Visibility> { NewValue = value });
            }
        }
    }

    public class DataGridRowCollection : ObservableCollection<DataGridRow>
    {
        internal void ReplaceAll(IEnumerable<DataGridRow> rows)
        {
            Items.Clear();
            foreach (var row in rows)
            {
                Items.Add(row);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public class DataGridCell
    {
        internal DataGridCell(DataGridRow row, DataGridColumn column)
        {
            Row = row;
            Column = column;
        }

        public DataGridColumn Column { get; }

        internal DataGridRow Row { get; }

        /// <summary>
        /// The cell's text as copied to the clipboard.
        /// </summary>
        public string Text => Column.GetCellText(Row);
    }

    public class DataGridSelectedItemsCollection<T> : ObservableCollection<T>
    {
    }

    public class DataGridSelection
    {
        public DataGridSelectedItemsCollection<DataGridCell> SelectedCells { get; } = new DataGridSelectedItemsCollection<DataGridCell>();
    }
}
