// Stand-in for ComponentOne's C1DataGrid event arguments (not served by any registry).
using System;

namespace C1.WPF.DataGrid
{
    public class DataGridColumnValue<T>
    {
        public DataGridColumnValue(DataGridColumn column, T value)
        {
            Column = column;
            Value = value;
        }

        public DataGridColumn Column { get; }

        public T Value { get; }
    }

    public class DataGridSortChangedEventArgs : EventArgs
    {
        public DataGridSortChangedEventArgs(DataGridColumnValue<DataGridSortDirection>[] newSortedColumns)
        {
            NewSortedColumns = newSortedColumns;
        }

        public DataGridColumnValue<DataGridSortDirection>[] NewSortedColumns { get; }
    }

    public class DataGridRowEventArgs : EventArgs
    {
        public DataGridRowEventArgs(DataGridRow row)
        {
            Row = row;
        }

        public DataGridRow Row { get; }
    }

    public class DataGridEditingRowEventArgs : DataGridRowEventArgs
    {
        public DataGridEditingRowEventArgs(DataGridRow row) : base(row)
        {
        }
    }
}
