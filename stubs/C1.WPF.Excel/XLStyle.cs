// Stand-in for ComponentOne's Excel styles (not served by any registry): font, fill, borders, wrapping and number
// format of a cell, handed to NPOI when the book is saved.
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace C1.WPF.Excel
{
    public enum XLLineStyleEnum
    {
        None,
        Thin,
        Medium,
        Thick
    }

    public enum XLUnderlineStyle
    {
        None,
        Single
    }

    public enum XLFontScript
    {
        None
    }

    public class XLFont
    {
        public XLFont(string fontName, float fontSize, bool bold, bool italic, Color color)
            : this(fontName, fontSize, bold, italic, false, XLFontScript.None, XLUnderlineStyle.None, color)
        {
        }

        public XLFont(string fontName, float fontSize, bool bold, bool italic, bool strikeout, XLFontScript script, XLUnderlineStyle underline, Color color)
        {
            FontName = fontName;
            FontSize = fontSize;
            Bold = bold;
            Italic = italic;
            Strikeout = strikeout;
            Underline = underline;
            Color = color;
        }

        public string FontName { get; }

        public float FontSize { get; }

        public bool Bold { get; }

        public bool Italic { get; }

        public bool Strikeout { get; }

        public XLUnderlineStyle Underline { get; }

        internal Color Color { get; }
    }

    public class XLStyle
    {
        public XLStyle(C1XLBook book)
        {
        }

        /// <summary>
        /// Excel number format, e.g. "#,##0.00"; empty for the general format.
        /// </summary>
        public string Format { get; set; } = string.Empty;

        public XLFont Font { get; set; }

        /// <summary>
        /// Fill colour; a fully transparent colour (the default) means no fill. The same holds for border colours.
        /// </summary>
        public Color BackColor { get; set; }

        public Color BorderColorBottom { get; set; }

        public Color BorderColorLeft { get; set; }

        public Color BorderColorRight { get; set; }

        public Color BorderColorTop { get; set; }

        public XLLineStyleEnum BorderBottom { get; set; }

        public XLLineStyleEnum BorderLeft { get; set; }

        public XLLineStyleEnum BorderRight { get; set; }

        public XLLineStyleEnum BorderTop { get; set; }

        public bool WordWrap { get; set; }

        /// <summary>
        /// Turns an Excel number format into a .NET one: "General" becomes "G", colour tags such as [Red] go, and in
        /// date formats the month's m becomes M (an m after h or before : stays minutes).
        /// </summary>
        public static string FormatXLToDotNet(string format)
        {
            if (string.IsNullOrEmpty(format) || format.Equals("General", System.StringComparison.OrdinalIgnoreCase))
            {
                return "G";
            }

            format = Regex.Replace(format, @"\[[^\]]*\]", string.Empty);
            return Regex.IsMatch(format, "[dy]") ? Regex.Replace(format, @"(?<!h[^a-z]*|m)m+(?!\s*:)", month => month.Value.ToUpperInvariant()) : format;
        }
    }
}
