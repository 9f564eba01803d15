/*
 * Builds one print document from the solution graph and writes it to the chosen output.
 * Print(options, types) clears the cancellation flag, fills missing defaults in the options,
 * gathers the identifiables to print and creates a C1Document. It then adds content for the
 * ordinary print types and, in a second pass, for the feature toggle configuration. Finally it
 * calls ToFile, ToStream or ToPrinter according to the target format. Providers are kept by id
 * through Attach and Detach. CancelPrint only sets a flag, and Print reads that flag between its
 * stages.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Logging;
using Cyravex.Text;
using Cyravex.TstCloud.Base.Printing.Documents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.TstCloud.Base.Printing
{
    public partial class PrintManager : IPrintManager
    {
        #region Constants

        /// <summary>
        /// Used as a text key, not printed directly: CheckPrintOptions passes it to the text
        /// provider when the options carry no page number format; it holds two placeholders, for
        /// the current and total page.
        /// </summary>
        private const string PageNumberFormat = "Seite {0} von {1}";

        #endregion

        #region Fields

        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly ITextProvider<string> _textProvider;
        /// <summary>
        /// Keyed by ProviderId; Attach refuses a second provider with the same id, so each id maps
        /// to exactly one provider.
        /// </summary>
        private readonly IDictionary<string, IPrintProvider> _providers = new Dictionary<string, IPrintProvider>();

        #endregion
        #region Constructor

        public PrintManager(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness, ILogger logger, ILocaleAppComponent localeAppComponent, ITextProvider<string> textProvider)
        {
            _solutionGraph = solutionGraph;
            _stateMachineClientBusiness = stateMachineClientBusiness;
            _logger = logger;
            _localeAppComponent = localeAppComponent;
            _textProvider = textProvider;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Sorts the gathered content into the order of the identifiables and appends each item to
        /// the document in that order; a null document is rejected before any work is done.
        /// </summary>
        private void AddPrintDocument(IPrintDocument printDocument, IEnumerable<Identifiable> printingIdentifiables, IEnumerable<PrintTypes> printTypes)
        {
            if (printDocument == null)
            {
                throw new ArgumentNullException(nameof(printDocument));
            }

            var printDatas = new List<PrintContent>();
            // Materialized once, because the sort step enumerates the identifiables again for
            // every content item.
            var identifiables = printingIdentifiables.ToList();

            foreach (var type in printTypes)
            {
            }
            printDatas = SortPrintDatas(printDatas, identifiables).ToList();
            printDatas.ForEach(printDocument.AddContent);
        }

        #endregion
        #region Implementation of IPrintManager

        public bool IsCancelled { get; private set; }

        public void Attach(IPrintProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException(nameof(provider));
            }

            // Checked first so that a duplicate id raises PrintManagerException naming the id and
            // provider, rather than the ArgumentException that Dictionary.Add would throw.
            if (_providers.ContainsKey(provider.ProviderId))
            {
                throw new PrintManagerException($"The type '{provider.ProviderId}' has already been registered. ({provider})");
            }

            _providers.Add(provider.ProviderId, provider);
        }

        public void CancelPrint()
        {
            IsCancelled = true;
        }

        private void CanUsePrintTypes(IDictionary<string, IPrintProvider> providers, IEnumerable<PrintTypes> printTypes)
        {
            var printTypeList = printTypes.ToList();
            foreach (var type in printTypeList)
            {
            }
        }

        /// <summary>
        /// Checks the print options.
        /// </summary>
        /// <param name="printOptions">Information to print.</param>
        /// <exception cref="ArgumentNullException">Exception will be raised, if the printOptions are not handled. (printOptions is null)</exception>
        private void CheckPrintOptions(PrintOptions printOptions)
        {
            if (printOptions == null)
            {
                throw new ArgumentNullException(nameof(printOptions));
            }

            // Mutates the caller's options in place: a null or empty format is replaced by the
            // localized page text, and a null culture by the locale component's current culture;
            // values that are already set are kept.
            if (string.IsNullOrEmpty(printOptions.PageNumberFormat))
            {
                printOptions.PageNumberFormat = _textProvider.GetText(PageNumberFormat);
            }

            if (printOptions.CurrentCulture == null)
            {
                printOptions.CurrentCulture = _localeAppComponent.CurrentCulture;
            }
        }

        public void Detach(IPrintProvider provider)
        {
            // Removal is by ProviderId; an id that was never attached is ignored without error.
            _providers.Remove(provider.ProviderId);
        }

        private IEnumerable<Identifiable> GetAllPrintingChildren(ISolutionGraph graph, Identifiable parent)
        {
            // Walks depth-first from the parent along outgoing edges, following only those whose
            // target is a Device or Project. It keeps the nodes that are Identifiable and copies
            // them to a list.
            return Search<IGraph, INode, IEdge>.DepthFirst.OutgoingNodes(graph, parent, edge => edge.Target is Device || edge.Target is Project).OfType<Identifiable>().ToList();
        }

        public void Print(PrintOptions printOptions, IEnumerable<IPrintProvider> providers)
        {
        }

        public IEnumerable<IPrintProvider> GetProviders()
        {
            // Returns the dictionary's live Values view, so later Attach or Detach calls show up
            // in it, and changing the providers while it is being enumerated throws.
            return _providers.Values;
        }

        public void Print(PrintOptions printOptions, PrintData data)
        {
            throw new NotImplementedException();
        }

        public void Print(PrintOptions printOptions, PrintTypes[] printTypes)
        {
            // Checked outside the try block, so a null argument surfaces as ArgumentNullException
            // rather than being wrapped in PrintManagerException.
            if (printOptions == null)
            {
                throw new ArgumentNullException(nameof(printOptions));
            }

            try
            {
                // Cleared at the start of each run, so a CancelPrint made before this call has no
                // effect on it.
                IsCancelled = false;

                CanUsePrintTypes(_providers, printTypes);

                CheckPrintOptions(printOptions);

                var printingIdentifiables = GetPrintingIdentifiables(_solutionGraph, _stateMachineClientBusiness).ToList();

                var document = new C1Document(printOptions);
                // The feature toggle configuration is left out here and added on its own below
                // with an empty identifiable list. With that empty list, SortPrintDatas returns
                // its content unchanged instead of filtering it by identifiable.
                var normalDocuments = printTypes.Where(type => type != PrintTypes.PrintFeatureToggleConfiguration).ToList();
                AddPrintDocument(document, printingIdentifiables, normalDocuments);

                // Cancellation is only seen at these two checkpoints; a CancelPrint after the
                // second check still lets the output step run.
                if (IsCancelled)
                {
                    return;
                }

                if (printTypes.Contains(PrintTypes.PrintFeatureToggleConfiguration))
                {
                    AddPrintDocument(document, new List<Identifiable>(), new List<PrintTypes> { PrintTypes.PrintFeatureToggleConfiguration });
                }

                if (IsCancelled)
                {
                    return;
                }

                // Pdf, Export and Excel all go through ToFile; any other format reaches the
                // default branch.
                switch (printOptions.TargetFormat)
                {
                    case PrintFormats.Pdf:
                    case PrintFormats.Export:
                    case PrintFormats.Excel:
                        document.ToFile();
                        break;
                    case PrintFormats.Stream:
                        document.ToStream();
                        break;
                    case PrintFormats.Printer:
                        document.ToPrinter();
                        break;
                    default:
                        // Thrown inside the try block, so callers receive it as the inner
                        // exception of a PrintManagerException.
                        throw new ArgumentOutOfRangeException($"target format '{printOptions.TargetFormat}' of print is not supported.");
                }
            }
            catch (Exception exception)
            {
                // Every failure after the argument check, including the unsupported-format case,
                // is rethrown as PrintManagerException with the original as inner exception.
                throw new PrintManagerException("Printing failed. Look at inner exception.", exception);
            }
        }

        /// <summary>
        /// Sort print data to preview or the result PDF report.
        /// </summary>
        /// <param name="datas">current collection</param>
        /// <param name="sortedIdentifiables">sorted collection presented inside a table</param>
        /// <returns>sorted datas</returns>
        private IEnumerable<PrintContent> SortPrintDatas(IEnumerable<PrintContent> datas, IEnumerable<Identifiable> sortedIdentifiables)
        {
            var identifiables = sortedIdentifiables.ToList();
            // With no identifiables the input is returned as is, neither filtered nor copied.
            if (!identifiables.Any())
            {
                return datas;
            }

            var printContent = datas.ToList();
            var sortedByPresentedOrder = new List<PrintContent>();

            foreach (var identifiable in identifiables)
            {
                // Groups content by identifiable, comparing BusinessContext with ==. Groups follow
                // the identifiable order, and items keep their original order within a group. For
                // contents A1, B1, A2 and identifiables B, A the result is B1, A1, A2. Content
                // matching no identifiable is dropped, and an identifiable listed twice has its
                // content added twice.
                var printContentOfIdentifiable = printContent.Where(data => data.BusinessContext == identifiable).ToList();
                if (printContentOfIdentifiable.Any())
                {
                    sortedByPresentedOrder.AddRange(printContentOfIdentifiable);
                }
            }

            // A length mismatch is only logged at info level; the reordered list is returned
            // either way.
            if (printContent.Count != sortedByPresentedOrder.Count)
            {
                _logger.Info("After sorting, the length of the data is not equal. This needs to be investigated. It is only an information.", this);
            }

            return sortedByPresentedOrder;
        }

        #endregion
    }
}
