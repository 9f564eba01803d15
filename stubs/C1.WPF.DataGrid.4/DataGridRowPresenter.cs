// Stand-in for ComponentOne's C1DataGrid row presenters (not served by any registry): a data row presenter shows
// one cell per column (aligned across rows by shared column sizes); a group row presenter shows the group value and
// its row count and expands or collapses the group when clicked.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.DataGrid
{
    public class DataGridRowPresenter : Grid
    {
        internal DataGridRowPresenter(DataGridRow row)
        {
            Row = row;
        }

        public DataGridRow Row { get; }

        internal List<CellView> Cells { get; } = new List<CellView>();

        internal virtual void Build(IList<DataGridColumn> columns, Thickness gridLines)
        {
            for (var index = 0; index < columns.Count; index++)
            {
                var column = columns[index];
                var view = new CellView { Cell = new DataGridCell(Row, column), Content = column.CreateCellContent(Row) };
                view.IsText = !(column is DataGridTemplateColumn) || ((DataGridTemplateColumn)column).CellTemplate == null;
                view.Border = new Border { Background = Brushes.Transparent, BorderBrush = Brushes.LightGray, BorderThickness = gridLines, Padding = new Thickness(4, 2, 4, 2), Child = view.Content };
                view.Border.MouseLeftButtonDown += (sender, e) => Row.DataGrid.OnCellMouseDown(view, e);
                SetColumn(view.Border, index + 1);
                Children.Add(view.Border);
                column.BindCellContent(view.Content, Row);
                Cells.Add(view);
            }
        }

        internal virtual void Update()
        {
            foreach (var view in Cells)
            {
                var text = view.Content as TextBlock;
                if (view.IsText && text != null)
                {
                    text.Text = view.Cell.Column.GetCellValue(Row)?.ToString();
                }
            }
        }

        internal void Unbind()
        {
            foreach (var view in Cells)
            {
                view.Cell.Column.UnbindCellContent(view.Content, Row);
            }
        }

        internal class CellView
        {
            public DataGridCell Cell;
            public Border Border;
            public FrameworkElement Content;
            public bool IsText;
        }
    }

    public class DataGridGroupRowPresenter : DataGridRowPresenter
    {
        private readonly TextBlock _text = new TextBlock { FontWeight = FontWeights.Bold, Padding = new Thickness(4, 2, 4, 2) };

        internal DataGridGroupRowPresenter(DataGridGroupRow row) : base(row)
        {
        }

        internal override void Build(IList<DataGridColumn> columns, Thickness gridLines)
        {
            var header = new Border { Child = _text, Background = Brushes.WhiteSmoke, BorderBrush = Brushes.LightGray, BorderThickness = gridLines, Cursor = Cursors.Hand };
            header.MouseLeftButtonUp += (sender, e) =>
            {
                var group = (DataGridGroupRow)Row;
                group.GroupRowsVisibility = group.GroupRowsVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            };
            SetColumnSpan(header, columns.Count + 1);
            Children.Add(header);
            Update();
        }

        internal override void Update()
        {
            var group = (DataGridGroupRow)Row;
            _text.Text = string.Format("{0} {1} ({2})", group.GroupRowsVisibility == Visibility.Visible ? "\u25BC" : "\u25B6", group.DataItem, group.Rows.Count);
        }
    }
}
