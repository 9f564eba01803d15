/*
 * Looks up IPC product types and their list prices for MLFB strings. Search normalizes the MLFB
 * and picks the product-type groups of the family graph whose trunk MLFB is a prefix of it. It
 * loads a .capt type file lying next to the family file for each such group, then tries the loaded
 * graphs in order: the MLFB is applied to the option lists, the conditioned action processor runs,
 * and the first graph that accepts it and is not flagged invalid yields the type name and LN total
 * price. Missing files, load errors and non-matches come back as an IpcSearchResult carrying a
 * FailureType.
 */
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Business.Services;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public static class IpcBatchSearch
    {
        /// <summary>
        /// Given without a leading dot; Path.ChangeExtension adds the dot when building the type
        /// file path.
        /// </summary>
        private const string ProductTypeExtension = "capt";

        /// <summary>
        /// Suche alle IPC konfigurationen nach der gewünschten MLFB ab
        /// </summary>
        /// <param name="graphsForIpcs">Bootcheckergraphen in denen Ipcs konfiguriert werden können</param>
        /// <param name="searchMlfb">Gesuchte Mlfb</param>
        private static IpcSearchResult FindIpcConfigurationFromCandidates(IEnumerable<ProductDefinitionGraph> graphsForIpcs, string searchMlfb)
        {
            // Result kept if graphsForIpcs is empty, so an empty candidate set reports
            // InvalidMlfb.
            var candidateSearchResult =
                new IpcSearchResult(new IpcSearchFailure(0, FailureType.InvalidMlfb));

            // Candidates are tried in enumeration order and the first one that accepts the MLFB
            // ends the loop.
            foreach (var candidateIpcGraph in graphsForIpcs)
            {
                IpcSearchFailure candidateDecision;
                var productType = candidateIpcGraph.GetSelectedProductType();

                //Wenn die gesuchte MLFB in der Configuration Ipc nicht zu einer vorhandenen DeviceMezzanine des Types [Ipc] passt ist kein Ergebnis vorhanden
                if (IpcQueries.SelectListValuesForMlfbConfiguration(candidateIpcGraph, productType, searchMlfb, out candidateDecision))
                {
                    //Alle Eingabe/Ausgabe möglichkeiten setzen, accliaten/deaktiviern
                    RunConditionedActionProcessor(candidateIpcGraph);

                    // An accepted but invalid configuration returns at once, so later candidates
                    // are not tried.
                    if (IsInvalidConfiguration(candidateIpcGraph, productType))
                    {
                        candidateDecision = new IpcSearchFailure(0, FailureType.InvalidConfiguration);
                        return new IpcSearchResult(candidateDecision);
                    }

                    // Hole den Listenpreis
                    Price listPrice = IpcHelper.GetTotalPriceForIpc(candidateIpcGraph, PriceType.LN, productType);
                    candidateSearchResult = new IpcSearchResult(productType.Name, listPrice);
                    break;
                }

                // Overwritten on every rejected candidate, so a failed search reports the decision
                // of the last candidate tried.
                candidateSearchResult = new IpcSearchResult(candidateDecision);
            }

            return candidateSearchResult;
        }

        /// <summary>
        /// Returns true when any selected option list value has at least one visible information
        /// option mapped to it by IpcHelper. It is called only after the conditioned action
        /// processor has run on the same graph.
        /// </summary>
        private static bool IsInvalidConfiguration(ProductDefinitionGraph candidateIpcGraph, Group productType)
        {
            Dictionary<OptionListValue, List<InformationOption>> depending = IpcHelper.GetInvalidMlfbListValueToInfoOption(candidateIpcGraph, productType);

            foreach (OptionListValue selectedMezz in candidateIpcGraph.GetInputElements<OptionListValue>().Where(el => el.Selected))
            {
                if (depending.ContainsKey(selectedMezz))
                {
                    if (depending[selectedMezz].Any(c => c.Visible))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static void RunConditionedActionProcessor(ProductDefinitionGraph candidateIpcGraph)
        {
            // Both the logger and the product service come from ServiceLocator.Current, which must
            // be set up before any search runs.
            var conditionedActionProcessor = new ConditionedActionProcessor(candidateIpcGraph, ServiceLocator.Current.GetInstance<ILogger>(), ServiceLocator.Current.GetInstance<IBaseProductService>());
            conditionedActionProcessor.Process(null);
        }

        public static IXGraph FindIpcTypeGraphForMlfb(IEnumerable<IXGraph> graphs, string searchMlfb)
        {
            // The family graph is taken to be the first product-type-level graph that has no
            // selected product type.
            var familyGraph = graphs.OfType<IProductDefinitionGraph>().FirstOrDefault(graph => graph.ProductLevel == ProductLevels.ProductType && graph.GetSelectedProductType() == null);
            if (familyGraph == null)
            {
                return null;
            }
            // The search MLFB is matched here as passed in, without the normalization that Search
            // applies; only the first matching group is used.
            var ipcGroup = GetIpcModelsMatchingSearchPrefix(familyGraph, searchMlfb).FirstOrDefault();
            if (ipcGroup == null)
            {
                return null;
            }
            // Resolves the group to the loaded type graph whose selected product type has the same
            // Id; returns null if none is loaded.
            return graphs.OfType<IProductDefinitionGraph>().FirstOrDefault(graph => graph.GetSelectedProductType() != null && graph.GetSelectedProductType().Id == ipcGroup.Id);
        }

        /// <summary>
        /// Finde alle Gruppen im Ipc/Familiengraphen, deren Mlfb-Specification (Produkttyp) das Prefix vom Suchstring bildet.
        /// </summary>
        /// <param name="familyGraph">Graph zur Ipc/Familie in der gesucht werden soll.</param>
        /// <param name="searchString">Suche nach diesem String.</param>
        public static IEnumerable<Group> GetIpcModelsMatchingSearchPrefix(IProductDefinitionGraph familyGraph, string searchString)
        {
            // Only groups flagged as product types take part in the prefix match.
            var productTypes = familyGraph.GetInputElements<Group>().Where(group => group.ProductType).ToList();
            if (!productTypes.Any())
            {
                ServiceLocator.Current.GetInstance<ILogger>().Info("Batch search: No product type group found in graph.", familyGraph);
                return Enumerable.Empty<Group>();
            }
            // Each trunk MLFB is computed once per group; ToDictionary throws if the same group
            // object appears twice in the list.
            var ipcTrunkMlfbLookup = productTypes.ToDictionary(group => group, typeGroup => IpcHelper.GetTrunkMlfb(familyGraph, typeGroup));
            // Deferred query: a group whose trunk is "AB12" matches a search for "AB12-3CD".
            // Callers enumerate it later.
            return productTypes.Where(typeGroup => searchString.StartsWith(ipcTrunkMlfbLookup[typeGroup]));
        }

        private static IProductDefinitionGraph LoadTypeGraph(string typeFilePath)
        {
            // Any exception from deserialization or from the checks below is caught in
            // TypeGraphsForIpcs and reported as IpcDefinitionFailedToLoad.
            var graph = (FrameworkExtension.Graph.XGraphXmlSerializer.Deserialize(typeFilePath, new ProductDefinitionGraphFactory(ProductLevels.ProductType)) as IProductDefinitionGraph);
            if (graph == null)
            {
                throw new ProductDefinitionGraphException("Deserialized graph is not an IProductDefinitionGraph");
            }
            if (graph.ProductLevel != ProductLevels.ProductType)
            {
                throw new ProductDefinitionGraphException("Graph is not of type ProductFamily");
            }
            // A type file must have a selected product type; FindIpcConfigurationFromCandidates
            // relies on it through GetSelectedProductType.
            if (graph.GetSelectedProductType() == null)
            {
                throw new ProductDefinitionGraphException("No selected product type in file " + typeFilePath);
            }
            return graph;
        }

        public static string PathToProductTypeFile(string ipcDeviceTypeName, string pathToFamily)
        {
            if (string.IsNullOrEmpty(pathToFamily))
            {
                return string.Empty;
            }
            // Type files are looked up in the same directory as the family file.
            string familyDirectory = Path.GetDirectoryName(pathToFamily);
            // For a family file "dir/family.x" and type name "TypeA" this gives "dir/TypeA.capt".
            // A name that already contains a dot loses its last segment, since ChangeExtension
            // replaces it.
            string path = Path.ChangeExtension(Path.Combine(familyDirectory, ipcDeviceTypeName), ProductTypeExtension);
            if (File.Exists(path))
            {
                return path;
            }
            // An empty string, never null, means no type file was found.
            return string.Empty;
        }

        /// <summary>
        /// Suche in der Produkttyp-Datei nach Komponenten einer MLFB.
        /// </summary>
        /// <param name="familyFilePath">Produktfamilien-Datei.</param>
        /// <param name="familyGraph">Produktfamilien Graph.</param>
        /// <param name="mlfbList">Liste mit zu suchenden MLFB-Strings.</param>
        /// <returns>IPC, Preis der IPC und Failure-Grund Dictionary pro MLFB.</returns>
        public static Dictionary<String, IpcSearchResult> Search(string familyFilePath,
            IProductDefinitionGraph familyGraph, IEnumerable<String> mlfbList)
        {
            // Each MLFB is searched on its own; ToDictionary throws on duplicate MLFB strings in
            // mlfbList.
            return mlfbList.ToDictionary(mlfb => mlfb, mlfb => Search(familyFilePath, familyGraph, mlfb));
        }

        /// <summary>
        /// Suche in der Produkttyp-Datei nach einer bestimmten Komponenten-MLFB.
        /// </summary>
        /// <param name="familyFilePath">Produktfamilien-Datei.</param>
        /// <param name="familyGraph">Produktfamilien Graph.</param>
        /// <param name="searchMlfb">Die zu suchende MLFB.</param>
        public static IpcSearchResult Search(string familyFilePath, IProductDefinitionGraph familyGraph, string searchMlfb)
        {
            // The normalized form is used both for the prefix match and for the configuration
            // search.
            var searchMlfbNormalized = IpcQueries.NormalizeMlfb(searchMlfb, false);
            var ipcNames = GetIpcModelsMatchingSearchPrefix(familyGraph, searchMlfbNormalized).Select(ipc => ipc.Name);
            // Stays the result when no group matches, because TypeGraphsForIpcs then returns an
            // empty list without touching it.
            var searchResult = new IpcSearchResult(new IpcSearchFailure(0, FailureType.IpcDefinitionDoesNotExist));
            // The ref parameter lets the loader replace the default with the specific reason a
            // type file was missing or failed to load.
            var candidateIpcGraphs = TypeGraphsForIpcs(familyFilePath, ipcNames, ref searchResult);
            if (!candidateIpcGraphs.Any())
            {
                return searchResult;
            }
            return FindIpcConfigurationFromCandidates(candidateIpcGraphs, searchMlfbNormalized);
        }

        private static IEnumerable<ProductDefinitionGraph> TypeGraphsForIpcs(string familyFilePath, IEnumerable<string> ipcNames, ref IpcSearchResult searchResult)
        {
            // Collects one loaded graph per matching IPC name, in the order of ipcNames.
            var candidateIpcs = new List<ProductDefinitionGraph>();
            foreach (string candidateIpc in ipcNames)
            {
                var ipcTypeFilePath = PathToProductTypeFile(candidateIpc, familyFilePath);
                if (string.IsNullOrEmpty(ipcTypeFilePath))
                {
                    // A single missing type file ends the whole search; graphs already loaded for
                    // earlier names are discarded.
                    searchResult = new IpcSearchResult(new IpcSearchFailure(0, FailureType.IpcDefinitionDoesNotExist));
                    return new List<ProductDefinitionGraph>();
                }
                // Logged once for each IPC whose type file exists, before loading it.
                ServiceLocator.Current.GetInstance<ILogger>().Info($"Looking in file {ipcTypeFilePath} for candidateIpc {candidateIpc}", candidateIpc);
                IProductDefinitionGraph ipcGraph;
                try
                {
                    ipcGraph = LoadTypeGraph(ipcTypeFilePath);
                }
                catch (Exception)
                {
                    // Load exceptions are swallowed here so that the caller gets a FailureType and
                    // not an exception.
                    ipcGraph = null;
                }
                // A file that fails to load yields null here and produces this failure.
                if (ipcGraph == null)
                {
                    searchResult = new IpcSearchResult(new IpcSearchFailure(0, FailureType.IpcDefinitionFailedToLoad));
                    return new List<ProductDefinitionGraph>();
                }
                // The concrete class is required because FindIpcConfigurationFromCandidates takes
                // ProductDefinitionGraph instances.
                candidateIpcs.Add(ipcGraph as ProductDefinitionGraph);
            }
            return candidateIpcs;
        }
    }
}
