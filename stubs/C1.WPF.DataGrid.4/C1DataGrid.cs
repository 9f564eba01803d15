// Stand-in for ComponentOne's C1DataGrid (not served by any registry): shows one row per item of ItemsSource with
// one cell per column (columns made from the item properties when AutoGenerateColumns is on and none are given),
// sorts by a clicked column header (SortChanged), groups by a column (GroupBy) under group rows that expand and
// collapse, selects clicked cells (Ctrl adds), and edits a double-clicked cell as text (CommittingRowEdit after the
// value is written). LoadedRowPresenter is raised each time a row presenter is loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.DataGrid
{
    public enum DataGridGridLinesVisibility
    {
        None,
        Horizontal,
        Vertical,
        All
    }

    public class DataGridColumnCollection : ObservableCollection<DataGridColumn>
    {
        public DataGridColumn this[string name] => this.FirstOrDefault(column => column.Name == name);
    }

    public class C1DataGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(C1DataGrid),
            new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(bool), typeof(C1DataGrid),
            new PropertyMetadata(true, OnLayoutChanged));

        public static readonly DependencyProperty GridLinesVisibilityProperty = DependencyProperty.Register("GridLinesVisibility", typeof(DataGridGridLinesVisibility), typeof(C1DataGrid),
            new PropertyMetadata(DataGridGridLinesVisibility.All, OnLayoutChanged));

        public static readonly DependencyProperty RowHeaderWidthProperty = DependencyProperty.Register("RowHeaderWidth", typeof(double), typeof(C1DataGrid),
            new PropertyMetadata(0.0, OnLayoutChanged));

        private readonly StackPanel _panel = new StackPanel();
        private readonly ScrollViewer _scrollViewer;
        private DataGridColumn _groupColumn;
        private DataGridSortDirection _groupDirection;
        private bool _generatingColumns;

        public C1DataGrid()
        {
            Grid.SetIsSharedSizeScope(_panel, true);
            _scrollViewer = new ScrollViewer { Content = _panel, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            AddVisualChild(_scrollViewer);
            AddLogicalChild(_scrollViewer);
            Focusable = true;

            Columns.CollectionChanged += (sender, e) =>
            {
                foreach (var column in Columns)
                {
                    column.DataGrid = this;
                }
                if (!_generatingColumns)
                {
                    Refresh();
                }
            };
            Selection.SelectedCells.CollectionChanged += (sender, e) => ShowSelection();
        }

        public event EventHandler<DataGridSortChangedEventArgs> SortChanged;

        public event EventHandler<DataGridRowEventArgs> LoadedRowPresenter;

        public event EventHandler<DataGridEditingRowEventArgs> CommittingRowEdit;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool AutoGenerateColumns
        {
            get { return (bool)GetValue(AutoGenerateColumnsProperty); }
            set { SetValue(AutoGenerateColumnsProperty, value); }
        }

        public DataGridGridLinesVisibility GridLinesVisibility
        {
            get { return (DataGridGridLinesVisibility)GetValue(GridLinesVisibilityProperty); }
            set { SetValue(GridLinesVisibilityProperty, value); }
        }

        public double RowHeaderWidth
        {
            get { return (double)GetValue(RowHeaderWidthProperty); }
            set { SetValue(RowHeaderWidthProperty, value); }
        }

        public DataGridColumnCollection Columns { get; } = new DataGridColumnCollection();

        public DataGridRowCollection Rows { get; } = new DataGridRowCollection();

        public DataGridSelection Selection { get; } = new DataGridSelection();

        protected override IEnumerator LogicalChildren => new object[] { _scrollViewer }.GetEnumerator();

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _scrollViewer;

        private Thickness GridLines => new Thickness(0, 0,
            GridLinesVisibility == DataGridGridLinesVisibility.All || GridLinesVisibility == DataGridGridLinesVisibility.Vertical ? 1 : 0,
            GridLinesVisibility == DataGridGridLinesVisibility.All || GridLinesVisibility == DataGridGridLinesVisibility.Horizontal ? 1 : 0);

        /// <summary>
        /// Groups the rows by the values of <paramref name="column"/>, the groups ordered by value in
        /// <paramref name="direction"/>.
        /// </summary>
        public void GroupBy(DataGridColumn column, DataGridSortDirection direction)
        {
            _groupColumn = column;
            _groupDirection = direction;
            Refresh();
        }

        public void ScrollIntoView(int row, int column)
        {
            if (row >= 0 && row < Rows.Count)
            {
                var presenter = Rows[row].Presenter;
                var cell = presenter?.Cells.ElementAtOrDefault(column);
                (cell?.Border ?? (FrameworkElement)presenter)?.BringIntoView();
            }
        }

        internal double OffsetOf(UIElement presenter) => presenter.TranslatePoint(new Point(), _panel).Y;

        protected override Size MeasureOverride(Size constraint)
        {
            _scrollViewer.Measure(constraint);
            return _scrollViewer.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _scrollViewer.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (C1DataGrid)d;
            var oldItems = e.OldValue as INotifyCollectionChanged;
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= grid.OnItemsChanged;
            }
            var newItems = e.NewValue as INotifyCollectionChanged;
            if (newItems != null)
            {
                newItems.CollectionChanged += grid.OnItemsChanged;
            }
            grid.Refresh();
        }

        private static void OnLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((C1DataGrid)d).Refresh();

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        private static IEnumerable<T> Order<T>(IEnumerable<T> source, Func<T, object> key, DataGridSortDirection direction)
        {
            // Values of one comparable type are ordered; others keep their order (the sort is stable).
            var comparer = Comparer<object>.Create((a, b) => a is IComparable && b != null && a.GetType() == b.GetType() ? ((IComparable)a).CompareTo(b) : 0);
            return direction == DataGridSortDirection.Ascending ? source.OrderBy(key, comparer)
                : direction == DataGridSortDirection.Descending ? source.OrderByDescending(key, comparer)
                : source;
        }

        /// <summary>
        /// Builds the rows and their presenters anew from the items, the sorted column and the grouping.
        /// </summary>
        private void Refresh()
        {
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (AutoGenerateColumns && Columns.Count == 0 && items.Count > 0)
            {
                _generatingColumns = true;
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(items[0]))
                {
                    if (property.IsBrowsable)
                    {
                        Columns.Add(new DataGridPropertyColumn(property));
                    }
                }
                _generatingColumns = false;
            }

            var rows = items.Select(item => new DataGridRow(this, item)).ToList();
            var sortColumn = Columns.FirstOrDefault(column => column.SortState.Direction != DataGridSortDirection.None);
            if (sortColumn != null)
            {
                rows = Order(rows, sortColumn.GetCellValue, sortColumn.SortState.Direction).ToList();
            }

            var allRows = rows;
            if (_groupColumn != null && Columns.Contains(_groupColumn))
            {
                // A group keeps its expanded state when the rows are built again.
                var collapsed = Rows.OfType<DataGridGroupRow>().Where(group => group.GroupRowsVisibility != Visibility.Visible).Select(group => group.DataItem).ToList();
                allRows = new List<DataGridRow>();
                foreach (var group in Order(rows.GroupBy(_groupColumn.GetCellValue), group => group.Key, _groupDirection))
                {
                    var groupRow = new DataGridGroupRow(this, group.Key);
                    allRows.Add(groupRow);
                    foreach (var row in group)
                    {
                        row.ParentGroup = groupRow;
                        groupRow.Rows.Add(row);
                        allRows.Add(row);
                    }
                    if (collapsed.Contains(group.Key))
                    {
                        groupRow.GroupRowsVisibility = Visibility.Collapsed;
                    }
                }
            }

            foreach (var row in Rows)
            {
                row.Presenter?.Unbind();
            }
            Selection.SelectedCells.Clear();
            _panel.Children.Clear();
            _panel.Children.Add(CreateHeader());
            // A presenter is built for every row at once in this stub, so LoadedRowPresenter fires
            // for all rows on each refresh; ComponentOne's C1DataGrid virtualizes its rows, so it
            // builds and loads presenters only for rows that are scrolled into view.
            for (var index = 0; index < allRows.Count; index++)
            {
                var row = allRows[index];
                row.Index = index;
                row.Presenter = row is DataGridGroupRow ? new DataGridGroupRowPresenter((DataGridGroupRow)row) : new DataGridRowPresenter(row);
                AddColumnDefinitions(row.Presenter);
                row.Presenter.Build(Columns, GridLines);
                row.Presenter.Loaded += (sender, e) => LoadedRowPresenter?.Invoke(this, new DataGridRowEventArgs(row));
                _panel.Children.Add(row.Presenter);
            }
            Rows.ReplaceAll(allRows);
            ShowGroups();
        }

        private void AddColumnDefinitions(Grid grid)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(RowHeaderWidth) });
            for (var index = 0; index < Columns.Count; index++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "Column" + index });
            }
        }

        private Grid CreateHeader()
        {
            var header = new Grid();
            AddColumnDefinitions(header);
            for (var index = 0; index < Columns.Count; index++)
            {
                var column = Columns[index];
                var arrow = column.SortState.Direction == DataGridSortDirection.Ascending ? " \u25B2" : column.SortState.Direction == DataGridSortDirection.Descending ? " \u25BC" : string.Empty;
                var cell = new Border
                {
                    Background = Brushes.Gainsboro, BorderBrush = Brushes.DarkGray, BorderThickness = new Thickness(0, 0, 1, 1), Padding = new Thickness(4, 2, 4, 2),
                    Child = new TextBlock { Text = column.Name + arrow, FontWeight = FontWeights.SemiBold }
                };
                cell.MouseLeftButtonUp += (sender, e) => Sort(column);
                Grid.SetColumn(cell, index + 1);
                header.Children.Add(cell);
            }
            return header;
        }

        private void Sort(DataGridColumn column)
        {
            var direction = column.SortState.Direction == DataGridSortDirection.Ascending ? DataGridSortDirection.Descending : DataGridSortDirection.Ascending;
            foreach (var other in Columns)
            {
                other.SortState.Direction = DataGridSortDirection.None;
            }
            column.SortState.Direction = direction;
            Refresh();
            SortChanged?.Invoke(this, new DataGridSortChangedEventArgs(new[] { new DataGridColumnValue<DataGridSortDirection>(column, direction) }));
        }

        /// <summary>
        /// Hides the rows of collapsed groups.
        /// </summary>
        internal void ShowGroups()
        {
            foreach (var row in Rows.Where(row => row.Presenter != null))
            {
                if (row.ParentGroup != null)
                {
                    row.Presenter.Visibility = row.ParentGroup.GroupRowsVisibility;
                }
                else if (row is DataGridGroupRow)
                {
                    row.Presenter.Update();
                }
            }
        }

        private void ShowSelection()
        {
            foreach (var view in Rows.Where(row => row.Presenter != null).SelectMany(row => row.Presenter.Cells))
            {
                view.Border.Background = Selection.SelectedCells.Contains(view.Cell) ? SystemColors.HighlightBrush : Brushes.Transparent;
            }
        }

        internal void OnCellMouseDown(DataGridRowPresenter.CellView view, MouseButtonEventArgs e)
        {
            Focus();
            if (e.ClickCount == 2)
            {
                BeginEdit(view);
                return;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                Selection.SelectedCells.Clear();
                Selection.SelectedCells.Add(view.Cell);
            }
            else if (!Selection.SelectedCells.Remove(view.Cell))
            {
                Selection.SelectedCells.Add(view.Cell);
            }
        }

        private void BeginEdit(DataGridRowPresenter.CellView view)
        {
            var row = view.Cell.Row;
            var editor = new TextBox { Text = Convert.ToString(view.Cell.Column.GetCellValue(row)) };
            var ended = false;
            Action<bool> endEdit = commit =>
            {
                if (ended)
                {
                    return;
                }
                ended = true;
                view.Border.Child = view.Content;
                if (commit)
                {
                    try
                    {
                        view.Cell.Column.SetCellValue(row, editor.Text);
                        CommittingRowEdit?.Invoke(this, new DataGridEditingRowEventArgs(row));
                    }
                    catch (Exception)
                    {
                        // Text that the column cannot take leaves the value as it was.
                    }
                }
                row.Refresh(true, true, true);
            };
            editor.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter || e.Key == Key.Escape)
                {
                    endEdit(e.Key == Key.Enter);
                    Focus();
                    e.Handled = true;
                }
            };
            editor.LostKeyboardFocus += (sender, e) => endEdit(true);
            view.Border.Child = editor;
            editor.Loaded += (sender, e) =>
            {
                editor.Focus();
                editor.SelectAll();
            };
        }
    }
}
