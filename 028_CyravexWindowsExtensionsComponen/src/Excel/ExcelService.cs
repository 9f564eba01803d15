/*
 * Reads Excel workbooks and builds cell styles for writing them, both through the ComponentOne
 * Excel library. ExcelStylingHelper turns the style settings of a WriteExcelSettings into XLStyle
 * objects for header, content and hyperlink cells. It converts color strings with the WPF
 * BrushConverter and thickness values to line styles, and it can size each sheet column to its
 * widest text. ExcelService loads an OpenXml book from a file or stream and wraps each sheet in an
 * XlSheetInfo that keeps the XLSheet. ReadDataFromSheet then reads blocks of cell text, but only
 * from sheets returned by ReadFileInfo.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using C1.WPF.Excel;
using Cyravex.IO.Excel;
using Cyravex.IO.Excel.Styles;

namespace Cyravex.Windows.Extensions.ComponentOne.Excel
{
    /// <summary>
    /// Extension and factory methods that map style settings to ComponentOne Excel types; the
    /// private converters throw on any value they cannot convert instead of falling back to
    /// defaults.
    /// </summary>
    internal static class ExcelStylingHelper
    {
        #region Constants

        /// <summary>
        /// Appended to every string before it is measured, so each column gets the width of one
        /// extra space.
        /// </summary>
        private const string RightCellMargin = " "; // prevent char cutting at the end

        #endregion Constants

        #region Instance methods

        private static System.Windows.Media.Color AsMediaColor(this string hexValue)
        {
            // Accepts anything BrushConverter reads, such as a "#RRGGBB" string or a named color
            // like "Red"; null or empty input throws ArgumentNullException before any conversion.
            if (string.IsNullOrEmpty(hexValue))
            {
                throw new ArgumentNullException("hexValue");
            }
            try
            {
                var brush = new System.Windows.Media.BrushConverter().ConvertFromString(hexValue) as System.Windows.Media.SolidColorBrush;

                // A string that converts to a brush other than SolidColorBrush gives null here,
                // and this exception is caught below and wrapped like any other failure.
                if (brush == null)
                {
                    throw new Exception(string.Format("hex value '{0}' could not convert to '{1}'", hexValue, nameof(System.Windows.Media.Color)));
                }

                return brush.Color;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("hex value '{0}' could not convert to '{1}'. Look at inner exception: {2}", hexValue, nameof(System.Windows.Media.Color), ex), ex);
            }
        }

        private static XLFont AsXlFont(this Style style)
        {
            // The font family must be set and the size must be above zero; Foreground goes through
            // AsMediaColor, so an empty foreground throws too.
            if (style == null)
            {
                throw new ArgumentNullException("style");
            }
            if (string.IsNullOrEmpty(style.FontFamily))
            {
                throw new ArgumentException("The given style has no informations about the font family.");
            }
            if (style.FontSize <= 0)
            {
                throw new ArgumentException("The given style has a font size which is less than or equal 0.");
            }

            // FontSize is narrowed to float for XLFont.
            return new XLFont(style.FontFamily, (float)style.FontSize, style.FontBold, style.FontItalic, AsMediaColor(style.Foreground));
        }

        private static XLLineStyleEnum AsXlLineStyleEnum(this ThicknessTypes thickness)
        {
            // Single maps to Thin, Double to Medium rather than a double line, and Heavy to Thick.
            switch (thickness)
            {
                case ThicknessTypes.None:
                    return XLLineStyleEnum.None;

                case ThicknessTypes.Single:
                    return XLLineStyleEnum.Thin;

                case ThicknessTypes.Double:
                    return XLLineStyleEnum.Medium;

                case ThicknessTypes.Heavy:
                    return XLLineStyleEnum.Thick;

                default:
                    // A value outside the four defined members throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("thickness", thickness, null);
            }
        }

        public static void AutoSizeColumns(this XLSheet sheet)
        {
            // A Graphics for the desktop window (handle zero) is used only to measure text, and it
            // is disposed when sizing ends.
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                for (var col = 0; col < sheet.Columns.Count; col++)
                {
                    // -1 marks a column whose cells are all null, and such a column keeps its
                    // width.
                    var width = -1;

                    for (var row = 0; row < sheet.Rows.Count; row++)
                    {
                        var cell = sheet[row, col];

                        var value = cell.Value;

                        if (value == null)
                        {
                            continue;
                        }

                        var str = value.ToString();
                        var style = cell.Style;

                        // A formattable value with an Excel number format is measured as
                        // displayed: the format is translated to a .NET format and applied with
                        // the current culture, instead of measuring the raw ToString.
                        if (style != null && style.Format.Length > 0 && value is IFormattable)
                        {
                            var fmt = XLStyle.FormatXLToDotNet(style.Format);
                            str = ((IFormattable)value).ToString(fmt, CultureInfo.CurrentCulture);
                        }

                        var font = sheet.Book.DefaultFont;

                        if (style?.Font != null)
                        {
                            font = style.Font;
                        }

                        // Size.Ceiling rounds the measured size up to whole units, so 57.2 becomes
                        // 58.
                        var adjustedSize = System.Drawing.Size.Ceiling(g.MeasureString(str + RightCellMargin, ConvertTo(font)));

                        if (width < adjustedSize.Width)
                        {
                            width = adjustedSize.Width;
                        }
                    }

                    if (width > -1)
                    {
                        // The widest width in the column, in pixels, is converted to twips before
                        // it is stored.
                        sheet.Columns[col].Width = C1XLBook.PixelsToTwips(width);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a <see cref="XLFont">Font</see> instance to a given <see cref="System.Drawing.Font"/> instance.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <returns><c>font</c> as <see cref="System.Drawing.Font"/> instance.</returns>
        private static System.Drawing.Font ConvertTo(XLFont font)
        {
            // Bold, italic and strikeout map one to one, and any underline style other than None
            // becomes plain Underline.
            var style = System.Drawing.FontStyle.Regular;
            if (font.Bold)
            {
                style = style | System.Drawing.FontStyle.Bold;
            }
            if (font.Italic)
            {
                style = style | System.Drawing.FontStyle.Italic;
            }
            if (font.Strikeout)
            {
                style = style | System.Drawing.FontStyle.Strikeout;
            }
            if (font.Underline != XLUnderlineStyle.None)
            {
                style = style | System.Drawing.FontStyle.Underline;
            }

            return new System.Drawing.Font(font.FontName, font.FontSize, style);
        }

        public static XLStyle GetStylingForContent(XLSheet sheet, WriteExcelSettings settings, bool useAlternativ)
        {
            if (sheet == null)
            {
                throw new ArgumentNullException("sheet");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // Without a CellStyle, the result is a plain XLStyle of the book with its defaults.
            if (settings.StylesContainer?.CellStyle == null)
            {
                return new XLStyle(sheet.Book);
            }
            var style = settings.StylesContainer.CellStyle;
            // useAlternativ true picks AlternativeBackground instead of Background; every color
            // string must convert, or AsMediaColor throws.
            var defaultBgColor = useAlternativ ? AsMediaColor(style.AlternativeBackground) : AsMediaColor(style.Background);
            return new XLStyle(sheet.Book)
                       {
                           BackColor = defaultBgColor,
                           BorderColorBottom = AsMediaColor(style.BorderBrushBottom),
                           BorderColorLeft = AsMediaColor(style.BorderBrushLeft),
                           BorderColorRight = AsMediaColor(style.BorderBrushRight),
                           BorderColorTop = AsMediaColor(style.BorderBrushTop),
                           BorderBottom = AsXlLineStyleEnum(style.BorderThicknessBottom),
                           BorderLeft = AsXlLineStyleEnum(style.BorderThicknessLeft),
                           BorderRight = AsXlLineStyleEnum(style.BorderThicknessRight),
                           BorderTop = AsXlLineStyleEnum(style.BorderThicknessTop),
                           Font = AsXlFont(style),
                           WordWrap = style.WordWrap
                       };
        }

        public static XLStyle GetStylingForHeader(XLSheet sheet, WriteExcelSettings settings)
        {
            if (sheet == null)
            {
                throw new ArgumentNullException("sheet");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (settings.StylesContainer?.HeaderStyle == null)
            {
                return new XLStyle(sheet.Book);
            }
            var style = settings.StylesContainer.HeaderStyle;
            // This is the same mapping as GetStylingForContent, but it always uses Background
            // because there is no alternate choice.
            var defaultBgColor = AsMediaColor(style.Background);
            return new XLStyle(sheet.Book)
                       {
                           BackColor = defaultBgColor,
                           BorderColorBottom = AsMediaColor(style.BorderBrushBottom),
                           BorderColorLeft = AsMediaColor(style.BorderBrushLeft),
                           BorderColorRight = AsMediaColor(style.BorderBrushRight),
                           BorderColorTop = AsMediaColor(style.BorderBrushTop),
                           BorderBottom = AsXlLineStyleEnum(style.BorderThicknessBottom),
                           BorderLeft = AsXlLineStyleEnum(style.BorderThicknessLeft),
                           BorderRight = AsXlLineStyleEnum(style.BorderThicknessRight),
                           BorderTop = AsXlLineStyleEnum(style.BorderThicknessTop),
                           Font = AsXlFont(style),
                           WordWrap = style.WordWrap
                       };
        }

        internal static XLStyle GetHyperlinkFont(XLSheet sheet, WriteExcelSettings settings, XLStyle baseStyle)
        {
            // Copies colors, borders and wrapping from baseStyle and replaces only the font, which
            // keeps its name, size, bold and italic but gets no strikeout, a single underline and
            // a fixed color given as a hex string. baseStyle and its Font must not be null.
            var baseFont = baseStyle.Font;
            return new XLStyle(sheet.Book)
                       {
                           BackColor = baseStyle.BackColor,
                           BorderColorBottom = baseStyle.BorderColorBottom,
                           BorderColorLeft = baseStyle.BorderColorLeft,
                           BorderColorRight = baseStyle.BorderColorRight,
                           BorderColorTop = baseStyle.BorderColorTop,
                           BorderBottom = baseStyle.BorderBottom,
                           BorderLeft = baseStyle.BorderLeft,
                           BorderRight = baseStyle.BorderRight,
                           BorderTop = baseStyle.BorderTop,
                           Font = new XLFont(baseFont.FontName, baseFont.FontSize, baseFont.Bold, baseFont.Italic, false, XLFontScript.None, XLUnderlineStyle.Single, "#233fc7".AsMediaColor()),
                           WordWrap = baseStyle.WordWrap
                       };
        }

        #endregion Instance methods
    }

    /// <summary>
    /// Keeps no state, so each call works only on its arguments.
    /// </summary>
    public class ExcelService : IExcelSerivce
    {
        #region Instance methods

        public string[,] ReadDataFromSheet(ExcelSheetInfo sheet, int row, int column, int rowCount = 1, int columnCount = 1)
        {
            // Only sheets wrapped by this service carry an XLSheet; any other ExcelSheetInfo, or
            // null, gives an empty 0 by 0 array.
            var xlSheet = (sheet as XlSheetInfo)?.Sheet;
            if (xlSheet == null)
            {
                return new string[0, 0];
            }

            // The result is rowCount by columnCount and starts at the given offsets: row 2, column
            // 1, rowCount 2 and columnCount 3 read sheet rows 2 and 3, columns 1 to 3.
            var columns = new string[rowCount, columnCount];
            for (var r = 0; r < rowCount; r++)
            {
                for (var c = 0; c < columnCount; c++)
                {
                    var text = xlSheet[r + row, c + column].Text;
                    // A cell without text gives an empty string, never null.
                    columns[r, c] = text?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
                }
            }

            return columns;
        }

        public ExcelFileInfo ReadFileInfo(string fileName)
        {
            try
            {
                // The file stream lives only for the load, and the returned info is never given
                // the stream.
                using (var filestream = File.OpenRead(fileName))
                {
                    return ReadFileInfo(filestream);
                }
            }
            catch (IOException)
            {
                // Only IOException, including file-not-found, yields null; other exceptions, such
                // as an access denial, propagate.
                return null;
            }
        }

        public ExcelFileInfo ReadFileInfo(Stream stream)
        {
            try
            {
                var file = new C1XLBook();
                // Only the OpenXml format is tried, and load failures other than IOException
                // propagate to the caller.
                file.Load(stream, FileFormat.OpenXml, true);

                // Select is lazy, so the wrappers are created whenever the sequence is enumerated.
                var sheets = file.Sheets.Cast<XLSheet>().Select(s => new XlSheetInfo(s));
                return new ExcelFileInfo(sheets);
            }
            catch (IOException)
            {
                return null;
            }
        }

        #endregion Instance methods

        #region Helper classes

        private class XlSheetInfo : ExcelSheetInfo
        {
            #region Constructors

            /// <summary>
            /// The name, row count and column count are taken from the sheet once, when the wrapper
            /// is built.
            /// </summary>
            public XlSheetInfo(XLSheet sheet)
                : base(sheet.Name, sheet.Rows.Count, sheet.Columns.Count)
            {
                Sheet = sheet;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// Kept so that ReadDataFromSheet can read cells from the loaded book.
            /// </summary>
            internal XLSheet Sheet { get; }

            #endregion Properties
        }

        #endregion Helper classes
    }
}
