namespace Cyravex.IO.Excel.Styles
{
    /// <summary>
    /// Look of a cell. Colors are strings such as "#233fc7" or a color name.
    /// </summary>
    public class Style
    {
        /// <summary>
        /// Background of every second content row.
        /// </summary>
        public string AlternativeBackground { get; set; }

        public string Background { get; set; }

        public string BorderBrushBottom { get; set; }

        public string BorderBrushLeft { get; set; }

        public string BorderBrushRight { get; set; }

        public string BorderBrushTop { get; set; }

        public ThicknessTypes BorderThicknessBottom { get; set; }

        public ThicknessTypes BorderThicknessLeft { get; set; }

        public ThicknessTypes BorderThicknessRight { get; set; }

        public ThicknessTypes BorderThicknessTop { get; set; }

        public bool FontBold { get; set; }

        public string FontFamily { get; set; }

        public bool FontItalic { get; set; }

        public double FontSize { get; set; }

        public string Foreground { get; set; }

        public bool WordWrap { get; set; }
    }
}
