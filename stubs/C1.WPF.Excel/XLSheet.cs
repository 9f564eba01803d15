// Stand-in for ComponentOne's Excel sheets, rows, columns, cells and comments (not served by any registry): a sheet
// grows to hold every cell that is reached through its indexer.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace C1.WPF.Excel
{
    public class XLCell
    {
        public object Value { get; set; }

        public XLStyle Style { get; set; }

        /// <summary>
        /// Target of the cell's link: a web or mail address, or a file path.
        /// </summary>
        public string Hyperlink { get; set; }

        /// <summary>
        /// The value as text (invariant culture, in the style's number format if it has one); null for no value.
        /// </summary>
        public string Text
        {
            get
            {
                var formattable = Value as System.IFormattable;
                return formattable != null && !string.IsNullOrEmpty(Style?.Format)
                    ? formattable.ToString(XLStyle.FormatXLToDotNet(Style.Format), CultureInfo.InvariantCulture)
                    : Value == null ? null : System.Convert.ToString(Value, CultureInfo.InvariantCulture);
            }
        }
    }

    public class XLRow
    {
        internal Dictionary<int, XLCell> Cells { get; } = new Dictionary<int, XLCell>();
    }

    public class XLColumn
    {
        /// <summary>
        /// Width in twips; 0 or less leaves the default width.
        /// </summary>
        public int Width { get; set; }
    }

    public class XLRowCollection
    {
        internal List<XLRow> Items { get; } = new List<XLRow>();

        public int Count => Items.Count;

        public XLRow Add()
        {
            var row = new XLRow();
            Items.Add(row);
            return row;
        }

        public void Clear() => Items.Clear();
    }

    public class XLColumnCollection
    {
        private readonly List<XLColumn> _items = new List<XLColumn>();

        public int Count => _items.Count;

        public XLColumn this[int index] => _items[index];

        public XLColumn Add()
        {
            var column = new XLColumn();
            _items.Add(column);
            return column;
        }

        public int IndexOf(XLColumn column) => _items.IndexOf(column);

        public void Clear() => _items.Clear();
    }

    public class XLTextBox
    {
        /// <summary>
        /// Position and size in twips.
        /// </summary>
        public Rect Rectangle { get; set; } = new Rect(0, 0, 2000, 1000);
    }

    public class XLComment
    {
        internal XLComment(int row, int column, string author, string text)
        {
            Row = row;
            Column = column;
            Author = author;
            Text = text;
        }

        internal int Row { get; }

        internal int Column { get; }

        internal string Author { get; }

        internal string Text { get; }

        public XLTextBox TextBox { get; } = new XLTextBox();
    }

    public class XLCommentCollection : IEnumerable<XLComment>
    {
        private readonly List<XLComment> _items = new List<XLComment>();

        public XLComment this[int index] => _items[index];

        public XLComment Add(int row, int column, string author, string text)
        {
            var comment = new XLComment(row, column, author, text);
            _items.Add(comment);
            return comment;
        }

        public IEnumerator<XLComment> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class XLSheet
    {
        internal XLSheet(C1XLBook book, string name)
        {
            Book = book;
            Name = name;
        }

        public C1XLBook Book { get; }

        public string Name { get; set; }

        public bool Locked { get; set; }

        public XLRowCollection Rows { get; } = new XLRowCollection();

        public XLColumnCollection Columns { get; } = new XLColumnCollection();

        public XLCommentCollection Comments { get; } = new XLCommentCollection();

        /// <summary>
        /// The cell at <paramref name="row"/>, <paramref name="column"/>; rows and columns are added up to it.
        /// </summary>
        public XLCell this[int row, int column]
        {
            get
            {
                while (Rows.Count <= row)
                {
                    Rows.Add();
                }
                while (Columns.Count <= column)
                {
                    Columns.Add();
                }

                XLCell cell;
                var cells = Rows.Items[row].Cells;
                if (!cells.TryGetValue(column, out cell))
                {
                    cell = new XLCell();
                    cells[column] = cell;
                }
                return cell;
            }
        }

        internal XLCell Find(int row, int column)
        {
            XLCell cell = null;
            Rows.Items[row].Cells.TryGetValue(column, out cell);
            return cell;
        }

        /// <summary>
        /// Fills the sheet from CSV text separated by the current culture's list separator; "" in a quoted field is a
        /// quote.
        /// </summary>
        public void LoadCsv(Stream stream)
        {
            var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
            var text = new StreamReader(stream, Encoding.UTF8, true).ReadToEnd();
            var records = new List<List<string>>();
            var record = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            for (var index = 0; index < text.Length; index++)
            {
                var c = text[index];
                if (quoted && c == '"' && index + 1 < text.Length && text[index + 1] == '"')
                {
                    field.Append(c);
                    index++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && (c == separator || c == '\n'))
                {
                    record.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        records.Add(record);
                        record = new List<string>();
                    }
                }
                else if (quoted || c != '\r')
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || record.Count > 0)
            {
                record.Add(field.ToString());
                records.Add(record);
            }

            for (var row = 0; row < records.Count; row++)
            {
                for (var column = 0; column < records[row].Count; column++)
                {
                    this[row, column].Value = records[row][column];
                }
            }
        }

        internal void SaveCsv(TextWriter writer)
        {
            var separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
            for (var row = 0; row < Rows.Count; row++)
            {
                writer.WriteLine(string.Join(separator.ToString(), Enumerable.Range(0, Columns.Count).Select(column =>
                {
                    var text = Find(row, column)?.Text ?? string.Empty;
                    return text.IndexOfAny(new[] { separator, '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
                })));
            }
        }
    }

    public class XLSheetCollection : IEnumerable<XLSheet>
    {
        private readonly List<XLSheet> _items = new List<XLSheet>();
        private readonly C1XLBook _book;

        internal XLSheetCollection(C1XLBook book)
        {
            _book = book;
        }

        public XLSheet this[int index] => _items[index];

        public XLSheet this[string name] => _items.FirstOrDefault(sheet => sheet.Name == name);

        public bool Contains(string name) => this[name] != null;

        /// <summary>
        /// Adds a sheet named "Sheet" and the first free number.
        /// </summary>
        public XLSheet Add()
        {
            var number = _items.Count + 1;
            while (Contains("Sheet" + number))
            {
                number++;
            }
            return Add("Sheet" + number);
        }

        public XLSheet Add(string name)
        {
            var sheet = new XLSheet(_book, name);
            _items.Add(sheet);
            return sheet;
        }

        public void Remove(XLSheet sheet) => _items.Remove(sheet);

        public void Clear() => _items.Clear();

        public IEnumerator<XLSheet> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
