namespace Cyravex.IO.Excel.Styles
{
    /// <summary>
    /// The styles of a written sheet: one for the header row, one for the content cells.
    /// </summary>
    public class StylesContainer
    {
        /// <summary>
        /// Fits each column's width to its content after writing.
        /// </summary>
        public bool AutoFit { get; set; }

        public Style CellStyle { get; set; }

        public Style HeaderStyle { get; set; }
    }
}
