using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Printing.Utility;
using Cyravex.Base.SelectionTool.Printing;
using PrintingHelper = Cyravex.Base.Prism.SelectionTool.Printing.Utility.PrintingHelper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Services;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The printing helpers as the print manager joins them, beneath the logo (its graphic presenter's
    /// view model holds WPF types) and the texts (the editions lookup shows a WPF message box): the
    /// elements of the selected project to print, one page and bookmark each, the bookmarks nested as the
    /// solution is and numbered by chapter, exported through the Stimulsoft stand-in.
    /// </summary>
    public class PrintingTests
    {
        [Fact]
        public void ThePagesOfASmallProject_AreBookmarkedAsTheSolutionNestsThem_AndNumberedByChapter()
        {
            var project = ProgramServices.NewProject();
            ProgramServices.S7300Station(project, "Station_2");
            ProgramServices.S7300Station(project, "Station_1");
            var graph = ProgramServices.Resolve<ISolutionGraph>();
            var business = ProgramServices.Resolve<IStateMachineClientBusiness>();
            business.Process();
            business.Process(new ProjectsSelectedMessage(this, project));
            var identifiables = PrintingHelper.GetPrintingIdentifiables(graph, business, ProgramServices.Resolve<IStateMachineClientApplication>()).ToList();

            var pages = new List<StiPagesCollection>();
            var roots = new List<StiBookmark>();
            var stack = new Stack<System.Tuple<Identifiable, StiBookmark>>();
            foreach (var identifiable in identifiables)
            {
                var page = new StiPage { Name = identifiable.Name, Guid = identifiable.Id };
                var pageBookmark = new StiBookmark(string.Empty, null);
                pageBookmark.Bookmarks.Add(new StiBookmark(page.Name, page.Guid));
                pages.Add(new StiPagesCollection { page });
                PrintingHelper.CreateBookmarks(stack, roots, PrintingHelper.CreateBookmark(identifiable, pageBookmark), identifiable, graph);
            }
            var report = new StiReport();
            report.RenderedPages.RemoveAt(0);
            PrintingHelper.AddPages(System.Tuple.Create(pages, roots), report);
            report.Bookmark.Bookmarks.AddRange(roots);
            PrintingHelper.AddHeaderNumbers(report);
            var options = new PrintOptions { TargetFormat = PrintFormats.PdfStream };
            PrintingHelper.Export(options, report);

            // The selected project and its devices by name.
            Assert.Equal(new[] { "Report (Pdf)", "", "  1 P1", "    1.1 Station_1", "      1.1.1 Station_1", "    1.2 Station_2", "      1.2.1 Station_2",
                "--- Page 1: P1", "--- Page 2: Station_1", "--- Page 3: Station_2" },
                new StreamReader(options.TargetStream).ReadToEnd().TrimEnd().Split('\n'));
        }
    }
}
