// Stands in for the report of the Stimulsoft reports engine (Stimulsoft.Report), which no registry serves.
// No layout engine: a template (.mrt) is an XML file whose Page elements each name the business objects
// they show, e.g. <Report><Page Name="Cart" DataSource="OrderList,LogoData" /></Report>; rendering turns
// each page into the text lines of those objects, and every export writes those pages as plain text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Export;

namespace Stimulsoft.Report
{
    public enum StiExportFormat
    {
        Pdf,
        Xps,
        Word2007,
        Json
    }

    public static class StiOptions
    {
        public static class Engine
        {
            public static class GlobalEvents
            {
                /// <summary>
                /// Raised by <see cref="StiReport.Print"/> when a report starts printing.
                /// </summary>
                public static event EventHandler ReportPrinting;

                internal static void InvokeReportPrinting(object sender)
                {
                    ReportPrinting?.Invoke(sender, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// A business object registered under a category and the name the template binds to.
    /// </summary>
    public class StiBusinessObjectData
    {
        public StiBusinessObjectData(string category, string name, object businessObjectValue)
        {
            this.Category = category;
            this.Name = name;
            this.BusinessObjectValue = businessObjectValue;
        }

        public string Category { get; }

        public string Name { get; }

        public object BusinessObjectValue { get; }
    }

    /// <summary>
    /// The data a render sees: the business objects of the store as of the last synchronization.
    /// </summary>
    public class StiDictionary
    {
        private readonly StiReport report;

        internal StiDictionary(StiReport report)
        {
            this.report = report;
        }

        internal Dictionary<string, object> BusinessObjects { get; } = new Dictionary<string, object>();

        /// <summary>
        /// How deep the properties of a business object are read when rendering.
        /// </summary>
        internal int MaxLevel { get; private set; }

        public void SynchronizeBusinessObjects(int maxLevel = 2)
        {
            this.MaxLevel = maxLevel;
            this.BusinessObjects.Clear();
            foreach (var data in this.report.BusinessObjectsStore)
            {
                this.BusinessObjects[data.Name] = data.BusinessObjectValue;
            }
        }
    }

    public class StiReport
    {
        private List<XElement> templatePages = new List<XElement>();

        public StiReport()
        {
            this.Dictionary = new StiDictionary(this);
            this.RenderedPages = new StiPagesCollection { new StiPage() };
            this.Bookmark = new StiBookmark(string.Empty, null);
        }

        public StiDictionary Dictionary { get; }

        public List<StiBusinessObjectData> BusinessObjectsStore { get; } = new List<StiBusinessObjectData>();

        public StiPagesCollection RenderedPages { get; private set; }

        /// <summary>
        /// The outline root; a render gives it one child per rendered page.
        /// </summary>
        public StiBookmark Bookmark { get; private set; }

        public bool NeedsCompiling { get; set; } = true;

        public bool IsRendered { get; set; }

        public void Load(string path)
        {
            this.templatePages = XDocument.Load(path).Descendants("Page").ToList();
        }

        public void RegBusinessObject(string category, string name, object value)
        {
            this.BusinessObjectsStore.Add(new StiBusinessObjectData(category, name, value));
        }

        /// <summary>
        /// Renders into a new page collection and bookmark. A template page is rendered only when all the
        /// business objects it names (all synchronized ones when it names none) are in the dictionary.
        /// </summary>
        public void Render(bool showProgress)
        {
            this.RenderedPages = new StiPagesCollection();
            this.Bookmark = new StiBookmark(string.Empty, null);
            foreach (var templatePage in this.templatePages)
            {
                var names = ((string)templatePage.Attribute("DataSource"))?.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(name => name.Trim()).ToList()
                            ?? this.Dictionary.BusinessObjects.Keys.ToList();
                if (!names.All(this.Dictionary.BusinessObjects.ContainsKey))
                {
                    continue;
                }

                var page = new StiPage { Name = (string)templatePage.Attribute("Name"), Guid = Guid.NewGuid().ToString("N") };
                names.ForEach(name => WriteLines(page.Lines, name, this.Dictionary.BusinessObjects[name], this.Dictionary.MaxLevel));
                this.RenderedPages.Add(page);
                this.Bookmark.Bookmarks.Add(new StiBookmark(page.Name, page.Guid));
            }

            this.NeedsCompiling = false;
            this.IsRendered = true;
        }

        /// <summary>
        /// Forgets the synchronized data; the loaded template stays.
        /// </summary>
        public void Reset()
        {
            this.Dictionary.BusinessObjects.Clear();
        }

        /// <summary>
        /// Starts a new, empty page collection and bookmark; collections handed out before keep their pages.
        /// </summary>
        public void ResetRenderedState()
        {
            this.RenderedPages = new StiPagesCollection();
            this.Bookmark = new StiBookmark(string.Empty, null);
            this.IsRendered = false;
        }

        public void ExportDocument(StiExportFormat format, string fileName, StiExportSettings settings)
        {
            using (var stream = File.Create(fileName))
            {
                this.ExportDocument(format, stream, settings);
            }
        }

        /// <summary>
        /// Writes the outline and the rendered pages as text; the stream stays open, positioned at its end.
        /// </summary>
        public void ExportDocument(StiExportFormat format, Stream stream, StiExportSettings settings)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
            {
                writer.WriteLine("Report ({0})", format);
                WriteBookmark(writer, this.Bookmark, string.Empty);
                for (var index = 0; index < this.RenderedPages.Count; index++)
                {
                    writer.WriteLine("--- Page {0}: {1}", index + 1, this.RenderedPages[index].Name);
                    this.RenderedPages[index].Lines.ForEach(writer.WriteLine);
                }
            }
        }

        /// <summary>
        /// Prints the rendered pages on the default printer (or the one chosen in the dialog), one text page
        /// each; renders first unless the report is marked rendered and compiled.
        /// </summary>
        public void Print(bool showPrintDialog)
        {
            if (this.NeedsCompiling || !this.IsRendered)
            {
                this.Render(false);
            }

            StiOptions.Engine.GlobalEvents.InvokeReportPrinting(this);
            if (this.RenderedPages.Count == 0)
            {
                return;
            }

            using (var document = new PrintDocument())
            {
                if (showPrintDialog)
                {
                    using (var dialog = new PrintDialog { Document = document })
                    {
                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }

                var pageIndex = 0;
                document.PrintPage += (sender, args) =>
                {
                    var lines = this.RenderedPages[pageIndex++].Lines;
                    args.Graphics.DrawString(string.Join(Environment.NewLine, lines), SystemFonts.DefaultFont, Brushes.Black, args.MarginBounds);
                    args.HasMorePages = pageIndex < this.RenderedPages.Count;
                };
                document.Print();
            }
        }

        private static void WriteBookmark(TextWriter writer, StiBookmark bookmark, string indent)
        {
            writer.WriteLine(indent + bookmark.Text);
            bookmark.Bookmarks.ForEach(child => WriteBookmark(writer, child, indent + "  "));
        }

        /// <summary>
        /// Adds "name: value" lines, reading items and public properties down to <paramref name="level"/>.
        /// </summary>
        private static void WriteLines(List<string> lines, string name, object value, int level)
        {
            if (value is byte[] bytes)
            {
                lines.Add($"{name}: image, {bytes.Length} bytes");
            }
            else if (level <= 0 || value == null || value is string || value.GetType().IsValueType)
            {
                lines.Add($"{name}: {value}");
            }
            else if (value is IEnumerable items)
            {
                var index = 0;
                foreach (var item in items)
                {
                    WriteLines(lines, $"{name}[{index++}]", item, level - 1);
                }
            }
            else
            {
                foreach (var property in value.GetType().GetProperties().Where(property => property.CanRead && property.GetIndexParameters().Length == 0))
                {
                    WriteLines(lines, name + "." + property.Name, property.GetValue(value), level - 1);
                }
            }
        }
    }
}
