// Stands in for the rendered pages and bookmarks of the Stimulsoft reports engine (Stimulsoft.Report.Components):
// only what the printing code of part 003 uses.
using System.Collections.Generic;

namespace Stimulsoft.Report.Components
{
    /// <summary>
    /// One rendered page: the template page it came from and the text lines of the data bound to it.
    /// </summary>
    public class StiPage
    {
        public string Name { get; set; }

        public string Guid { get; set; }

        public List<string> Lines { get; } = new List<string>();
    }

    /// <summary>
    /// The rendered pages of a report, in print order.
    /// </summary>
    public class StiPagesCollection : List<StiPage>
    {
    }

    /// <summary>
    /// A node of the document outline; it points at the component (page) with <see cref="ComponentGuid"/>.
    /// </summary>
    public class StiBookmark
    {
        public StiBookmark(string text, string componentGuid)
        {
            this.Text = text;
            this.ComponentGuid = componentGuid;
        }

        public string Text { get; set; }

        public string ComponentGuid { get; set; }

        public List<StiBookmark> Bookmarks { get; } = new List<StiBookmark>();
    }
}
