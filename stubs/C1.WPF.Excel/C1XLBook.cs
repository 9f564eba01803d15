// Stand-in for ComponentOne's C1XLBook (not served by any registry): a workbook kept in memory and written and read
// through NPOI, as .xlsx (FileFormat.OpenXml) or .xls (FileFormat.Default); Save to a ".csv" path writes the first
// sheet as CSV. A new book holds one sheet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace C1.WPF.Excel
{
    public enum FileFormat
    {
        Default,
        OpenXml
    }

    public class C1XLBook : IDisposable
    {
        private const int TwipsPerPixel = 15;
        private const int PixelsPerCharacter = 7;

        public C1XLBook()
        {
            Sheets = new XLSheetCollection(this);
            Sheets.Add();
            DefaultFont = new XLFont("Calibri", 11, false, false, Colors.Black);
        }

        public XLSheetCollection Sheets { get; }

        public XLFont DefaultFont { get; set; }

        /// <summary>
        /// Kept for callers; the book is always built in memory.
        /// </summary>
        public bool UseTempStorage { get; set; }

        public static int PixelsToTwips(int pixels) => pixels * TwipsPerPixel;

        /// <summary>
        /// Replaces the sheets by those of the workbook in <paramref name="stream"/>; OpenXml reads .xlsx only,
        /// Default either kind. Without <paramref name="fillSheets"/> only the sheets' names are read.
        /// </summary>
        public void Load(Stream stream, FileFormat format, bool fillSheets)
        {
            // Only cell values, hyperlinks and sheet protection are read in this stub, while
            // ComponentOne's C1XLBook also loads cell styles, column widths and comments.
            var workbook = format == FileFormat.OpenXml ? new XSSFWorkbook(stream) : WorkbookFactory.Create(stream);
            Sheets.Clear();
            for (var index = 0; index < workbook.NumberOfSheets; index++)
            {
                var source = workbook.GetSheetAt(index);
                var sheet = Sheets.Add(source.SheetName);
                sheet.Locked = source.Protect;
                if (!fillSheets)
                {
                    continue;
                }
                for (var rowIndex = source.FirstRowNum; rowIndex <= source.LastRowNum; rowIndex++)
                {
                    var row = source.GetRow(rowIndex);
                    if (row == null)
                    {
                        continue;
                    }
                    foreach (var cell in row.Cells)
                    {
                        var target = sheet[rowIndex, cell.ColumnIndex];
                        target.Value = ReadValue(cell, cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType);
                        target.Hyperlink = cell.Hyperlink?.Address;
                    }
                }
            }
        }

        public void Save(string fileName)
        {
            using (var file = File.Create(fileName))
            {
                var extension = Path.GetExtension(fileName).ToLowerInvariant();
                if (extension == ".csv")
                {
                    using (var writer = new StreamWriter(file))
                    {
                        Sheets[0].SaveCsv(writer);
                    }
                    return;
                }
                Save(file, extension == ".xls" ? FileFormat.Default : FileFormat.OpenXml);
            }
        }

        public void Save(Stream stream, FileFormat format)
        {
            // DefaultFont is not applied to cells without a style in this stub, unlike
            // ComponentOne's C1XLBook, which uses it as the workbook's default font.
            IWorkbook workbook = format == FileFormat.OpenXml ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            var styles = new Dictionary<XLStyle, ICellStyle>();
            foreach (var sheet in Sheets)
            {
                var target = workbook.CreateSheet(sheet.Name);
                for (var rowIndex = 0; rowIndex < sheet.Rows.Count; rowIndex++)
                {
                    foreach (var cell in sheet.Rows.Items[rowIndex].Cells)
                    {
                        var targetCell = CellAt(target, rowIndex, cell.Key);
                        WriteValue(targetCell, cell.Value.Value);
                        if (cell.Value.Style != null)
                        {
                            ICellStyle style;
                            if (!styles.TryGetValue(cell.Value.Style, out style))
                            {
                                style = CreateStyle(workbook, cell.Value.Style);
                                styles[cell.Value.Style] = style;
                            }
                            targetCell.CellStyle = style;
                        }
                        if (!string.IsNullOrEmpty(cell.Value.Hyperlink))
                        {
                            var link = workbook.GetCreationHelper().CreateHyperlink(cell.Value.Hyperlink.Contains(":/") || cell.Value.Hyperlink.StartsWith("mailto:") ? HyperlinkType.Url : HyperlinkType.File);
                            link.Address = cell.Value.Hyperlink;
                            targetCell.Hyperlink = link;
                        }
                    }
                }

                for (var column = 0; column < sheet.Columns.Count; column++)
                {
                    if (sheet.Columns[column].Width > 0)
                    {
                        target.SetColumnWidth(column, Math.Min(255 * 256, sheet.Columns[column].Width / TwipsPerPixel * 256 / PixelsPerCharacter));
                    }
                }

                WriteComments(workbook, target, sheet);
                if (sheet.Locked)
                {
                    target.ProtectSheet(string.Empty);
                }
            }
            workbook.Write(stream, true);
        }

        public void Dispose()
        {
            Sheets.Clear();
        }

        private static ICell CellAt(ISheet sheet, int row, int column) => (sheet.GetRow(row) ?? sheet.CreateRow(row)).GetCell(column) ?? sheet.GetRow(row).CreateCell(column);

        private static object ReadValue(ICell cell, CellType type)
        {
            switch (type)
            {
                case CellType.Numeric:
                    return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                default:
                    return null;
            }
        }

        private static void WriteValue(ICell cell, object value)
        {
            if (value == null)
            {
                return;
            }
            if (value is bool)
            {
                cell.SetCellValue((bool)value);
            }
            else if (value is DateTime)
            {
                cell.SetCellValue((DateTime)value);
            }
            else if (value is IConvertible && !(value is string) && !(value is char) && !(value is Enum))
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }

        // A comment box starts at the right of its cell and is as large as its TextBox rectangle (in twips).
        private static void WriteComments(IWorkbook workbook, ISheet target, XLSheet sheet)
        {
            IDrawing drawing = null;
            foreach (var comment in sheet.Comments)
            {
                drawing = drawing ?? target.CreateDrawingPatriarch();
                var size = comment.TextBox.Rectangle;
                var anchor = workbook.GetCreationHelper().CreateClientAnchor();
                anchor.Col1 = comment.Column + 1;
                anchor.Row1 = comment.Row;
                anchor.Col2 = anchor.Col1 + Math.Max(1, (int)Math.Ceiling(size.Width / TwipsPerPixel / 64));
                anchor.Row2 = anchor.Row1 + Math.Max(1, (int)Math.Ceiling(size.Height / TwipsPerPixel / 20));
                var note = drawing.CreateCellComment(anchor);
                note.String = workbook.GetCreationHelper().CreateRichTextString(comment.Text);
                note.Author = comment.Author;
                CellAt(target, comment.Row, comment.Column).CellComment = note;
            }
        }

        private static ICellStyle CreateStyle(IWorkbook workbook, XLStyle source)
        {
            var style = workbook.CreateCellStyle();
            style.WrapText = source.WordWrap;
            if (!string.IsNullOrEmpty(source.Format))
            {
                style.DataFormat = workbook.CreateDataFormat().GetFormat(source.Format);
            }
            if (source.Font != null)
            {
                var font = workbook.CreateFont();
                font.FontName = source.Font.FontName;
                font.FontHeightInPoints = source.Font.FontSize;
                font.IsBold = source.Font.Bold;
                font.IsItalic = source.Font.Italic;
                font.IsStrikeout = source.Font.Strikeout;
                font.Underline = source.Font.Underline == XLUnderlineStyle.Single ? FontUnderlineType.Single : FontUnderlineType.None;
                Paint(workbook, source.Font.Color, index => font.Color = index, color => ((XSSFFont)font).SetColor(color));
                style.SetFont(font);
            }
            if (source.BackColor.A > 0)
            {
                style.FillPattern = FillPattern.SolidForeground;
                Paint(workbook, source.BackColor, index => style.FillForegroundColor = index, color => ((XSSFCellStyle)style).SetFillForegroundColor(color));
            }

            style.BorderBottom = Line(source.BorderBottom);
            style.BorderLeft = Line(source.BorderLeft);
            style.BorderRight = Line(source.BorderRight);
            style.BorderTop = Line(source.BorderTop);
            Paint(workbook, source.BorderColorBottom, index => style.BottomBorderColor = index, color => ((XSSFCellStyle)style).SetBottomBorderColor(color));
            Paint(workbook, source.BorderColorLeft, index => style.LeftBorderColor = index, color => ((XSSFCellStyle)style).SetLeftBorderColor(color));
            Paint(workbook, source.BorderColorRight, index => style.RightBorderColor = index, color => ((XSSFCellStyle)style).SetRightBorderColor(color));
            Paint(workbook, source.BorderColorTop, index => style.TopBorderColor = index, color => ((XSSFCellStyle)style).SetTopBorderColor(color));
            return style;
        }

        private static BorderStyle Line(XLLineStyleEnum line) =>
            line == XLLineStyleEnum.Thin ? BorderStyle.Thin : line == XLLineStyleEnum.Medium ? BorderStyle.Medium : line == XLLineStyleEnum.Thick ? BorderStyle.Thick : BorderStyle.None;

        // .xlsx takes the colour itself, .xls the nearest colour of its palette; a transparent colour is left out.
        private static void Paint(IWorkbook workbook, Color color, Action<short> setIndex, Action<XSSFColor> setColor)
        {
            if (color.A == 0)
            {
                return;
            }
            var hssf = workbook as HSSFWorkbook;
            if (hssf != null)
            {
                setIndex(hssf.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B).Indexed);
            }
            else
            {
                setColor(new XSSFColor(new[] { color.R, color.G, color.B }));
            }
        }
    }
}
