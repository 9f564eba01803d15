/*
 * Renders print output for a set of identifiables through registered print providers and exports
 * it as one Stimulsoft report. The provider-based Print orders the chosen providers by Sorting and
 * gathers identifiables from the solution graph and state machines. It hands them to
 * CreatePrintReports, which renders one reused template report stage by stage and collects each
 * stage's pages and bookmarks. Print then copies those pages and bookmarks into a fresh report,
 * numbers it and exports it. CancelPrint sets a flag that the stages check between steps, which
 * makes the build return null so nothing is exported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Printing.Utility;
using PrintingHelper = Cyravex.Base.Prism.SelectionTool.Printing.Utility.PrintingHelper;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;

namespace Cyravex.Base.Prism.SelectionTool.Printing
{
  public class PrintManager : IPrintManager
  {
    #region Fields

    private readonly ISolutionGraph _solutionGraph;
    private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
    private readonly ITextAppComponent _textAppComponent;
    private readonly IStateMachineClientApplication _stateMachineClientApplication;
    /// <summary>
    /// Registered providers keyed by ProviderId, so each id holds one provider at a time.
    /// </summary>
    private readonly IDictionary<string, IPrintProvider> _providers = new Dictionary<string, IPrintProvider>();
    #endregion Fields

    #region Constructors

    public PrintManager(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness, ITextAppComponent textAppComponent, IStateMachineClientApplication stateMachineClientApplication)
    {
      _solutionGraph = solutionGraph;
      _stateMachineClientBusiness = stateMachineClientBusiness;
      _textAppComponent = textAppComponent;
      _stateMachineClientApplication = stateMachineClientApplication;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Set by CancelPrint and cleared only at the start of the provider-based Print. It is checked
    /// between rendering steps, so a render already under way finishes first.
    /// </summary>
    public bool IsCancelled { get; private set;}

    #endregion Properties

    #region Methods

    public void Attach(IPrintProvider provider)
    {
      if (provider == null)
      {
        throw new ArgumentNullException(nameof(provider));
      }

      // A second provider with an existing ProviderId is rejected rather than replacing the first
      // one.
      if (_providers.ContainsKey(provider.ProviderId))
      {
        throw new PrintManagerException($"The type '{provider.ProviderId}' has already been registered. ({provider})");
      }

      _providers.Add(provider.ProviderId, provider);
    }

    public void CancelPrint()
    {
      this.IsCancelled = true;
    }

    public void Detach(IPrintProvider provider)
    {
      // Removes whatever provider is registered under this provider's id; an id that is not
      // registered is ignored.
      _providers.Remove(provider.ProviderId);
    }

    public IEnumerable<IPrintProvider> GetProviders()
    {
      // Returns the dictionary's live value view, so later Attach or Detach calls show through it.
      return _providers.Values;
    }

    public void Print(PrintOptions printOptions, IEnumerable<IPrintProvider> providers)
    {
      IsCancelled = false;

      var orderedProviders = providers.OrderBy(item => item.Sorting);

      var identifiables = PrintingHelper.GetPrintingIdentifiables(_solutionGraph, _stateMachineClientBusiness, _stateMachineClientApplication).ToList();
     
      var reportPagesAndBookmarks = CreatePrintReports(identifiables, orderedProviders);
      // A null result means the print was cancelled, so nothing is exported.
      if (reportPagesAndBookmarks == null)
      {
        return;
      }

      var report = new StiReport();
      // Drops the fresh report's first rendered page so that the report holds only the pages
      // copied in next.
      report.RenderedPages.RemoveAt(0);

      PrintingHelper.AddPages(reportPagesAndBookmarks, report);
      PrintingHelper.AddBookmarks(reportPagesAndBookmarks, report, _textAppComponent);

      PrintingHelper.AddHeaderNumbers(report);
      if (printOptions.PrintPageNumbers)
      {
        PrintingHelper.AddPageNumbers(report, _textAppComponent);
      }
      PrintingHelper.Export(printOptions, report);
    }


    public Tuple<List<StiPagesCollection>, List<StiBookmark>> CreatePrintReports(IEnumerable<Identifiable> identifiables, IEnumerable<IPrintProvider> providers)
    {
      // Providers implementing ISingleContentPrintProvider render once per identifiable. Every
      // other provider is rendered once over all identifiables further down.
      var multiProviders = providers.Where(provider => provider is ISingleContentPrintProvider).ToList();

      // This one template report is reused for every stage and reset between stages.
      StiReport report = PrintingHelper.CreateReportWithTemplate();
      var logoPrintObject = Printing.Utility.PrintingHelper.CreateLogoPrintObject();

      var reportPages = new List<StiPagesCollection>();
      var bookmarkMappings = new Stack<Tuple<Identifiable, StiBookmark>>();
      var bookmarks = new List<StiBookmark>();
      if (multiProviders.Any())
        {
          foreach (var identifiable in identifiables)
          {
            if (IsCancelled)
            {
              return null;
            }
            var printDataList = ReportCreator.CreateSinglePrintData(multiProviders, identifiable).ToList();
            if (printDataList.Any())
            {
              // Each content is registered under its ContentName as both name and alias, alongside
              // the shared logo object, before rendering.
              printDataList.ForEach(item => report.RegBusinessObject(item.ContentName, item.ContentName, item.Content));
              report.RegBusinessObject("LogoData", "LogoData", logoPrintObject);
              report.Dictionary.SynchronizeBusinessObjects();
              report.Render(false);
              reportPages.Add(report.RenderedPages);
            }

            // A bookmark is made for every identifiable, even one that produced no print data.
            // ResetReport then clears the report for the next identifiable.
            var reportBookmark = PrintingHelper.CreateBookmark(identifiable, report.Bookmark);
            PrintingHelper.CreateBookmarks(bookmarkMappings, bookmarks, reportBookmark, identifiable, _solutionGraph);
            PrintingHelper.ResetReport(report);
          }
        }
        
        if (IsCancelled)
        {
          return null;
        }

        var singleProviders = providers.Except(multiProviders).ToList();


        // With no providers left for the all-identifiable stage, only the disclaimer pages are
        // appended, and their bookmark gets the warranty header text.
        if (!singleProviders.Any())
        {
          reportPages.Add(Printing.Utility.PrintingHelper.AddDisclaimer(report, _textAppComponent, logoPrintObject));

          report.Bookmark.Text = _textAppComponent.GetText("Ipt.App.Information.WarrantyAndLiability.Header");
          bookmarks.Add(report.Bookmark);

          if (IsCancelled)
          {
            return null;
          }
          return Tuple.Create(reportPages, bookmarks);
        }

        if (IsCancelled)
        {
          return null;
        }
        // All identifiables are rendered together into one section, whose bookmark text is "Cart /
        // " followed by the warranty header.
        ReportCreator.CreateMultiPrintData(singleProviders, identifiables).ForEach(item => report.RegBusinessObject(item.ContentName, item.ContentName, item.Content));
        report.RegBusinessObject("LogoData", "LogoData", logoPrintObject);
        report.Dictionary.SynchronizeBusinessObjects();
        report.Render(false);
        report.Bookmark.Text = _textAppComponent.GetText("Cart") + " / " + _textAppComponent.GetText("Ipt.App.Information.WarrantyAndLiability.Header");

        if (IsCancelled)
        {
          return null;
        }
        // The cart bookmark is held in a local. After the report is reset and reused for the
        // disclaimer, the disclaimer's child bookmarks can then be nested under it.
        var bookmark = report.Bookmark;

        reportPages.Add(report.RenderedPages);
        PrintingHelper.ResetReport(report);
        reportPages.Add(Printing.Utility.PrintingHelper.AddDisclaimer(report, _textAppComponent, logoPrintObject));

        bookmark.Bookmarks.AddRange(report.Bookmark.Bookmarks);

        bookmarks.Add(bookmark);
      if (IsCancelled)
      {
        return null;
      }
      // The two lists are returned together so that AddPages and AddBookmarks can copy the pages
      // and their bookmarks into the final report.
      return Tuple.Create(reportPages, bookmarks);
    }

    /// <summary>
    /// Prints a ready PrintData directly, without using providers or checking the cancellation
    /// flag.
    /// </summary>
    public void Print(PrintOptions printOptions, PrintData data)
    {
      var report = ReportCreator.Create(data, _textAppComponent);

      PrintingHelper.AddHeaderNumbers(report);
      if (printOptions.PrintPageNumbers)
      {
        PrintingHelper.AddPageNumbers(report, _textAppComponent);
      }

      PrintingHelper.Export(printOptions, report);
    }

    #endregion Methods
  }
}
