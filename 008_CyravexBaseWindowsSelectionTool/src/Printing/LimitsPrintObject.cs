using System.Data;

namespace Cyravex.Base.Windows.SelectionTool.Printing
{
    /// <summary>
    /// One printed limit: its localized title and description and its table of display values.
    /// </summary>
    public class LimitsPrintObject
    {
        public string IdentifiableText { get; set; }

        public string Topic { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// String cells; the column captions hold the localized column names.
        /// </summary>
        public DataTable Table { get; set; }
    }
}
