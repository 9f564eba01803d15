/*
 * Answers configuration questions for identification-system products: which antennas,
 * transponders, cables, plugs, accessories, connection types and info texts fit a given reader or
 * communication module article. The constructor reads the product service's ident tables once,
 * through an IdentData helper. It builds lookup tables keyed by article or by an unordered pair of
 * group names, plus the parsed read-distance and handheld matrices. Most queries turn an article
 * into its groups and pair those with a second article's groups or with the special group of a
 * non-module connection type. The matched group names are then expanded back into article numbers,
 * often filtered by article-group membership or a property asked of the product service.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Business.SelectionTool.Model;
    using Business.SelectionTool.Services;
    using Business.SelectionTool.Specific.Ident;
    using Talnedor.Base.UserSelection.Engine.Core;
    using ValueObjects;

    /// <summary>
    /// Keeps the services passed to the constructor in the base-class and own properties, plus
    /// lookup tables built from them; every table is filled in the constructor and only read by the
    /// methods below.
    /// </summary>
    public class ServiceWrapper : ServiceWrapperBase
    {
        /// <summary>
        /// Inverse of the article-group table, from article number to each group it belongs to;
        /// used wherever an article must be turned into group names before a pair lookup.
        /// </summary>
        private readonly Dictionary<string, ISet<string>> _articleToArticleGroups;
        private readonly IdentData _data;
        private readonly IEnumerable<HandheldTransponderTuple> _handheldTransponderTuples;

        /// <summary>
        /// Info texts per article, taken from the "ArticleToTexts" rows of the Texts table.
        /// </summary>
        private readonly Dictionary<string, IList<string>> _infoTextsForArticle;
        /// <summary>
        /// Info texts per unordered group pair; keys are built by CreateGroupTuple, so every lookup
        /// must build its key the same way or it will miss.
        /// </summary>
        private readonly Dictionary<Tuple<string, string>, IList<string>> _infoTextsForGroups;
        /// <summary>
        /// Article to the connection-type keys of the mapping below that the article can use
        /// without a communication module.
        /// </summary>
        private readonly Dictionary<string, ISet<string>> _nonModuleConnectionTypesForReader;

        /// <summary>
        /// Connection-type key to special group name. CreateNonModuleConnectionTypesMappings reads
        /// it from value to key, while the non-module queries read it from key to value and pair
        /// the result with each reader group. Indexing with a key not listed here throws
        /// KeyNotFoundException. Being a field initializer, it is filled before the constructor
        /// body runs.
        /// </summary>
        private readonly Dictionary<string, string> _nonModuleConnectionTypeToSpecialGroupMapping = new Dictionary
            <string, string>
            {
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232Rs422",
                    "Rs232Rs422"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232", "Rs232"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.Rs232Ascii",
                    "Rs232Ascii"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster",
                    "ForeignIoLink"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.Ethernet",
                    "Ethernet"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.DirectOrSwitch",
                    "DirectOrSwitch"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.Serial",
                    "Serial"
                },
                {
                    "RfidConfigurator.CommunicationPage.NonModuleConnection.Usb",
                    "Usb"
                }
            };

        /// <summary>
        /// Tuples from both the reader and the stationary read-distance matrices; materialized in
        /// the constructor, so both matrices are parsed once and a malformed cell fails
        /// construction.
        /// </summary>
        private readonly IEnumerable<TransponderReaderTuple> _transponderReaderTuples;

        /// <summary>
        /// Group pair to accessory group names, from the "GroupsToAccessoryGroups" rows.
        /// </summary>
        private readonly Dictionary<Tuple<string, string>, ISet<string>> _twoGroupsToListOfAccessoryGroupsMapping;
        /// <summary>
        /// Group pair to group names, from the "GroupsToGroups" rows; drives the cable, plug and
        /// non-module article queries.
        /// </summary>
        private readonly Dictionary<Tuple<string, string>, ISet<string>> _twoGroupsToListOfGroupsMapping;

        public ServiceWrapper(IProductService productService, Cyravex.Base.Locale.ILocaleAppComponent localeAppComponent,
            Cyravex.Logging.ILogger logger, Cyravex.Base.Text.ITextAppComponent textAppComponent, Cyravex.Windows.Prism.Popup.IPopupService popupService,
            Cyravex.Business.SelectionTool.Model.ISolutionGraph solutionGraph, Cyravex.Business.SelectionTool.Model.Device device,
            Cyravex.ComponentModel.IChangeTrackingService changeTrackingService, Cyravex.Business.SelectionTool.Services.ICommercialService commercialService,
            Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.IInfoWaitingPopUpService waitingPopUpService, Cyravex.Base.Windows.Prism.Dialogs.IDialogService dialogService, Cyravex.Talnedor.Base.UserSelection.Engine.Core.IUserSelectionService userSelectionService, Cyravex.Base.Services.IAccessoryTypeService accessoryTypeService)
        {
            // Assigned before any table is built, because the Create... methods below read
            // ProductService.
            ProductService = productService;
            LocaleAppComponent = localeAppComponent;
            Logger = logger;
            TextAppComponent = textAppComponent;
            PopupService = popupService;
            GlobalSolutionGraph = solutionGraph;
            CurrentDevice = device;
            ChangeTrackingService = changeTrackingService;
            CommercialService = commercialService;
            WaitingPopUpService = waitingPopUpService;
            DialogService = dialogService;
            UserSelectionService = userSelectionService;
            AccessoryTypeService = accessoryTypeService;

            // Must come before the table builders, since each of them reads rows or groups through
            // _data.
            _data = new IdentData(productService);

            // Relies on the field-initialized connection mapping and on GetArticlesForGroup, both
            // usable at this point.
            _nonModuleConnectionTypesForReader = CreateNonModuleConnectionTypesMappings();

            _articleToArticleGroups = CreateArticlesToArticleGroups();
            _twoGroupsToListOfGroupsMapping = CreateTwoGroupsToListOfGroupsMapping("GroupsToGroups");

            _infoTextsForArticle = CreateInfoTextsForArticle();
            _infoTextsForGroups = CreateInfoTextsForGroups();

            // Both calls return lazy iterators; nothing is parsed until ToList runs on their
            // concatenation, which lists reader entries before stationary ones.
            var tableReader = CreateTransponderReaderTuples(ProductService.GetIdentData(IdentDataTypes.Reader));
            var tableStationary = CreateTransponderReaderTuples(ProductService.GetIdentData(IdentDataTypes.Stationary));
            _transponderReaderTuples =
                tableReader.Concat(tableStationary).ToList();

            // Kept as a lazy iterator without ToList, so each enumeration of
            // GetHandheldTransponderTuples fetches the table from ProductService and parses it
            // again.
            _handheldTransponderTuples = CreateHandheldTransponderTuples();
            _twoGroupsToListOfAccessoryGroupsMapping =
                CreateTwoGroupsToListOfGroupsMapping("GroupsToAccessoryGroups");
        }

        public Cyravex.Base.Services.IAccessoryTypeService AccessoryTypeService { get; set; }
        public Cyravex.ComponentModel.IChangeTrackingService ChangeTrackingService { get; set; }
        public Cyravex.Business.SelectionTool.Services.ICommercialService CommercialService { get; set; }
        public Cyravex.Business.SelectionTool.Model.Device CurrentDevice { get; set; }
        public Cyravex.Base.Windows.Prism.Dialogs.IDialogService DialogService { get; set; }
        public Cyravex.Talnedor.Base.UserSelection.Engine.Core.IUserSelectionService UserSelectionService { get; set; }
        public Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting.IInfoWaitingPopUpService WaitingPopUpService { get; set; }

        /// <summary>
        /// Inverts _data.ArticleGroups. With group G = {A, B} and group H = {A}, the result is A →
        /// {G, H} and B → {G}; the HashSet keeps a group once per article even if it lists the
        /// article twice.
        /// </summary>
        private Dictionary<string, ISet<string>> CreateArticlesToArticleGroups()
        {
            var mapping = new Dictionary<string, ISet<string>>();

            foreach (var articleGroup in _data.ArticleGroups)
            {
                foreach (var article in articleGroup.Value)
                {
                    if (!mapping.ContainsKey(article))
                    {
                        mapping.Add(article, new HashSet<string>());
                    }
                    mapping[article].Add(articleGroup.Key);
                }
            }
            return mapping;
        }

        /// <summary>
        /// Builds a key that ignores argument order: ("Reader", "Ethernet") and ("Ethernet",
        /// "Reader") both give ("Ethernet", "Reader"). A pair written either way in a table row
        /// therefore matches a lookup made either way. Sorting uses the default string comparer.
        /// </summary>
        private static Tuple<string, string> CreateGroupTuple(string group1, string group2)
        {
            var orderedGroups = new[]
            {
                group1, group2
            }.OrderBy(m => m).ToArray();
            return Tuple.Create(orderedGroups[0], orderedGroups[1]);
        }

        /// <summary>
        /// Parses the handheld matrix. The first row is a header whose columns from index 2 name
        /// transponders; each later row gives a reader in column 0 and an optional antenna in
        /// column 1. A non-empty cell under a transponder column marks that combination. Header (x,
        /// x, T1, T2) with row (R, "", "y", "") yields one tuple (R, null, T1); an empty table
        /// yields nothing.
        /// </summary>
        private IEnumerable<HandheldTransponderTuple> CreateHandheldTransponderTuples()
        {
            var table = ProductService.GetIdentData(IdentDataTypes.HandheldTransponder)
                .AsEnumerable().ToList();
            if (table.Count < 1)
            {
                yield break;
            }

            var transponderCells = _data.GetCells(table[0], false).ToList();

            foreach (var dataRow in table.Skip(1))
            {
                var cells = _data.GetCells(dataRow, false).ToList();
                var reader = cells[0];

                // An empty antenna cell becomes null, so consumers test for null rather than for
                // an empty string.
                var antenna = string.IsNullOrEmpty(cells[1]) ? null : cells[1];

                // The bound is the header's column count; each data row is read at the same
                // indexes.
                for (var i = 2; i < transponderCells.Count; i++)
                {
                    if (!string.IsNullOrEmpty(cells[i]))
                    {
                        yield return new HandheldTransponderTuple(reader, antenna, transponderCells[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Column 1 of each row names the article; every cell from index 2 on is added as one of
        /// its texts.
        /// </summary>
        private Dictionary<string, IList<string>> CreateInfoTextsForArticle()
        {
            var result = new Dictionary<string, IList<string>>();
            var rowsArticles = _data.GetRows(IdentDataTypes.Texts, "ArticleToTexts",
                2);

            foreach (var dataRow in rowsArticles)
            {
                var cells = _data.GetCells(dataRow, true).ToList();
                // Rows with fewer than two cells carry no article and are skipped.
                if (cells.Count < 2)
                {
                    continue;
                }
                var articleMlfb = cells[1];
                _data.AddEntries(result, articleMlfb, cells.Skip(2));
            }
            return result;
        }

        /// <summary>
        /// Columns 1 and 2 form the unordered group pair; every cell from index 3 on is one of its
        /// texts.
        /// </summary>
        private Dictionary<Tuple<string, string>, IList<string>> CreateInfoTextsForGroups()
        {
            var result = new Dictionary<Tuple<string, string>, IList<string>>();

            var rowsGroups = _data.GetRows(IdentDataTypes.Groups, "GroupsToTexts",
                3);

            foreach (var dataRow in rowsGroups)
            {
                var cells = _data.GetCells(dataRow, true).ToList();
                // Rows without both group names are skipped.
                if (cells.Count < 3)
                {
                    continue;
                }
                var group1 = cells[1];
                var group2 = cells[2];

                var tuple = CreateGroupTuple(group1, group2);

                _data.AddEntries(result, tuple, cells.Skip(3));
            }
            return result;
        }

        /// <summary>
        /// For each "GroupToGroups" row of the Texts table, column 1 names a group and the
        /// remaining cells are filtered to IdentData.SpecialGroupsList. Those special groups are
        /// translated to connection-type keys and attached to every article of the group. For
        /// example, a row (x, "ReaderGroup", "Ethernet") gives each ReaderGroup article the
        /// Ethernet key, if "Ethernet" is in that list.
        /// </summary>
        private Dictionary<string, ISet<string>> CreateNonModuleConnectionTypesMappings()
        {
            var mapping = new Dictionary<string, ISet<string>>();

            foreach (var dataRow in _data.GetRows(IdentDataTypes.Texts, "GroupToGroups",
                2))
            {
                var cells = _data.GetCells(dataRow, true).ToList();
                if (cells.Count < 2)
                {
                    continue;
                }

                var articles = GetArticlesForGroup(cells[1]);
                var specialGroups = cells.Skip(2).Where(cell => IdentData.SpecialGroupsList.Contains(cell)).ToList();
                // Reverse lookup by value; a special group that is not a value of the mapping
                // contributes no key.
                var nonModuleTypesForCells = _nonModuleConnectionTypeToSpecialGroupMapping.Where(
                    pair => specialGroups.Contains(pair.Value))
                    .Select(pair => pair.Key)
                    .ToList();

                foreach (var article in articles)
                {
                    _data.AddEntries(mapping, article, nonModuleTypesForCells);
                }
            }
            return mapping;
        }

        /// <summary>
        /// Parses a read-distance matrix laid out like the handheld one. Here each filled cell
        /// holds "min..max" in invariant culture, e.g. "10..50" gives minRead 10 and maxRead 50.
        /// </summary>
        private IEnumerable<TransponderReaderTuple> CreateTransponderReaderTuples(DataTable dataTable)
        {
            var table = dataTable.AsEnumerable().ToList();

            if (table.Count < 1)
            {
                yield break;
            }

            var transponderCells = _data.GetCells(table[0], false).ToList();

            foreach (var dataRow in table.Skip(1))
            {
                var cells = _data.GetCells(dataRow, false).ToList();
                var reader = cells[0];

                var antenna = string.IsNullOrEmpty(cells[1]) ? null : cells[1];

                for (var i = 2; i < transponderCells.Count; i++)
                {
                    var transponder = transponderCells[i];

                    if (!string.IsNullOrEmpty(cells[i]))
                    {
                        // "10..50" splits into ["10", "50"]; "10-50" gives one part and
                        // "5..10..20" three, and both are rejected below.
                        var minReadMaxRead = cells[i].Split(new[] { ".." }, StringSplitOptions.None);

                        if (minReadMaxRead.Length != 2)
                        {
                            throw new IdentConfiguratorException("Wrong format of cell in ReadDistance matrix.");
                        }

                        // Convert.ToInt32 throws FormatException for parts that are not integers,
                        // such as "1.5".
                        var minRead = Convert.ToInt32(minReadMaxRead[0], CultureInfo.InvariantCulture);
                        var maxRead = Convert.ToInt32(minReadMaxRead[1], CultureInfo.InvariantCulture);

                        yield return new TransponderReaderTuple(transponder, reader, antenna, minRead, maxRead);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both pair mappings: rowIdentifier picks the rows of the Groups table, columns
        /// 1 and 2 form the unordered key, and cells from index 3 on are the mapped group names.
        /// </summary>
        private Dictionary<Tuple<string, string>, ISet<string>> CreateTwoGroupsToListOfGroupsMapping(
            string rowIdentifier)
        {
            var mapping = new Dictionary<Tuple<string, string>, ISet<string>>();

            var dataRows = _data.GetRows(IdentDataTypes.Groups, rowIdentifier,
                3);

            foreach (var dataRow in dataRows)
            {
                var cells = _data.GetCells(dataRow, true).ToList();
                if (cells.Count < 3)
                {
                    continue;
                }

                var groupsTuple = CreateGroupTuple(cells[1], cells[2]);

                _data.AddEntries(mapping, groupsTuple, cells.Skip(3));
            }

            return mapping;
        }

        /// <summary>
        /// Articles related to mlfb that also belong to the IdentAccessory group.
        /// </summary>
        public IEnumerable<string> GetAccessories(string mlfb)
        {
            return GetArticlesOfArticleGroupForSingleArticle(mlfb, "IdentAccessory");
        }

        public IEnumerable<string> GetAllNonModuleConnectionTypes()
        {
            // Flattens the connection keys of all readers and lists each key once.
            return _nonModuleConnectionTypesForReader.Values.SelectMany(item => item).Distinct();
        }

        public IEnumerable<string> GetAntennasForReader(string readerMlfb)
        {
            // Searches only the read-distance tuples, not the handheld ones; entries without an
            // antenna are dropped and each antenna appears once.
            return
                _transponderReaderTuples.Where(t => t.ReaderMlfb == readerMlfb && t.AntennaMlfb != null)
                    .Select(t => t.AntennaMlfb)
                    .Distinct();
        }

        /// <summary>
        /// Includes both editions through EditionsFilterMode.Both; GetMembersOfArticleGroup makes
        /// the same call.
        /// </summary>
        public IEnumerable<string> GetArticleGroupMembers(string deviceType, string groupName)
        {
            return ProductService.GetArticleGroupMembers(deviceType, EditionsFilterMode.Both, groupName);
        }

        public IEnumerable<string> GetArticlesForGroup(string groupName)
        {
            return _data.GetArticlesForGroup(groupName);
        }

        public IEnumerable<string> GetArticlesForSingleArticle(string singleArticle)
        {
            return _data.GetArticlesForSingleArticle(singleArticle);
        }

        /// <summary>
        /// Pairs every group of the first article with every group of the second and looks each
        /// pair up in twoGroupMapping. With mlfb1 in {R1, R2} and mlfb2 in {M1}, the pairs (R1, M1)
        /// and (R2, M1) are tried. Distinct removes articles reached through several pairs.
        /// </summary>
        private IEnumerable<string> GetArticlesForTwoArticles(string mlfb1, string mlfb2,
            Dictionary<Tuple<string, string>, ISet<string>> twoGroupMapping)
        {
            // An article without any group cannot form a pair, so the result is empty rather than
            // an exception.
            if (!_articleToArticleGroups.ContainsKey(mlfb1) || !_articleToArticleGroups.ContainsKey(mlfb2))
            {
                return Enumerable.Empty<string>();
            }

            var articleGroups1 = _articleToArticleGroups[mlfb1];
            var articleGroups2 = _articleToArticleGroups[mlfb2];

            return
                articleGroups1.SelectMany(group1 => articleGroups2.Select(group2 => new
                    {
                        Group1 = group1,
                        Group2 = group2
                    }))
                    .SelectMany(
                        groupPair => GetArticlesForTwoGroups(twoGroupMapping, groupPair.Group1, groupPair.Group2))
                    .Distinct();
        }

        /// <summary>
        /// The mapped values are group names, each expanded to its member articles; names missing
        /// from _data.ArticleGroups are skipped. Duplicates are not removed here; callers apply
        /// Distinct where needed.
        /// </summary>
        private IEnumerable<string> GetArticlesForTwoGroups(Dictionary<Tuple<string, string>, ISet<string>> mapping,
            string group1, string group2)
        {
            var groupTuple = CreateGroupTuple(group1, group2);

            if (!mapping.ContainsKey(groupTuple))
            {
                yield break;
            }

            var accessoryGroups = mapping[groupTuple];

            foreach (var accessoryGroup in accessoryGroups)
            {
                if (_data.ArticleGroups.ContainsKey(accessoryGroup))
                {
                    foreach (var accessory in _data.ArticleGroups[accessoryGroup])
                    {
                        yield return accessory;
                    }
                }
            }
        }

        public IEnumerable<string> GetArticlesOfArticleGroupForSingleArticle(string mlfb, string articleGroup)
        {
            // Keeps only the related articles that the product service reports as members of
            // articleGroup.
            return GetArticlesForSingleArticle(mlfb).Where(article => IsMemberOfArticleGroup(article, articleGroup));
        }

        public bool GetBoolPropertyValue(string mlfb, string propertyName)
        {
            return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsBool();
        }

        /// <summary>
        /// Keeps cables whose "Preassambled" property equals the requested flag, so true and false
        /// split the group's related cables into two disjoint lists.
        /// </summary>
        public IEnumerable<string> GetCablesForArticle(string mlfb, string cableArticleGroup, bool preassembled)
        {
            return
                GetArticlesOfArticleGroupForSingleArticle(mlfb, cableArticleGroup)
                    .Where(cableMlfb => GetBoolPropertyValue(cableMlfb, "Preassambled") == preassembled);
        }

        public IEnumerable<string> GetCommunicationModuleMlfbs(string readerMlfb)
        {
            return _data.GetCommunicationModuleMlfbs(readerMlfb);
        }

        public IEnumerable<string> GetConnectionBlocks(string communicationModuleMlfb)
        {
            // Related articles counting as connection blocks, meaning members of the Terminalblock
            // or Terminalmodule group.
            return GetArticlesForSingleArticle(communicationModuleMlfb).Where(IsConnectionBlock);
        }

        public IEnumerable<string> GetConnectionCableAccessories(string readerMlfb, string communicationMlfb)
        {
            return GetTwoArticleAccessoriesOfArticleGroup(readerMlfb, communicationMlfb,
                "CommunicationCableAccessory");
        }

        public IEnumerable<string> GetConnectionCablePlugs(string readerMlfb, string communicationMlfb)
        {
            return GetTwoArticleAccessoriesOfArticleGroup(readerMlfb, communicationMlfb,
                "CommunicationPlug");
        }

        public double GetDoublePropertyValue(string mlfb, string propertyName)
        {
            return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsDouble();
        }

        private IEnumerable<string> GetFlatCatalog(string deviceType)
        {
            // Root of the catalog walk; GetFlatCatalog asks the product service for its children
            // and recurses from there.
            var rootCatalogItem = new CatalogItem("IdentificationSystems",
                string.Empty, null, null, null) {Position = "0"};
            return GetFlatCatalog(deviceType, rootCatalogItem);
        }

        /// <summary>
        /// Depth-first flattening: at each level, the direct articles come first and then the
        /// contents of each folder in catalog order. Root {A, F1{B}, C} yields A, C, B.
        /// </summary>
        private IEnumerable<string> GetFlatCatalog(string deviceType, CatalogItem parentCatalogItem)
        {
            var catalogItems = ProductService.GetCatalog(deviceType, parentCatalogItem).ToList();

            var articles = catalogItems.Where(catalogItem => catalogItem.IsArticle)
                .Select(catalogItem => catalogItem.Id);

            var folders =
                catalogItems.Where(catalogItem => !catalogItem.IsArticle)
                    .SelectMany(folder => GetFlatCatalog(deviceType, folder));

            return articles.Concat(folders);
        }

        /// <summary>
        /// An unknown article yields an empty sequence, so the group cross products below produce
        /// nothing instead of throwing.
        /// </summary>
        private IEnumerable<string> GetGroupsForArticle(string mlfb)
        {
            if (_articleToArticleGroups.ContainsKey(mlfb))
            {
                return _articleToArticleGroups[mlfb];
            }
            return Enumerable.Empty<string>();
        }

        public IEnumerable<HandheldTransponderTuple> GetHandheldTransponderTuples()
        {
            return _handheldTransponderTuples;
        }

        /// <summary>
        /// Yields the reader's own texts, then the module's, then texts for every pair of reader
        /// group and module group; no duplicates are removed.
        /// </summary>
        public IEnumerable<string> GetInfoTextsWithCommunicationModule(string readerMlfb, string communicationModuleMlfb)
        {
            foreach (var text in GetTextsForSingleArticle(readerMlfb))
            {
                yield return text;
            }

            foreach (var text in GetTextsForSingleArticle(communicationModuleMlfb))
            {
                yield return text;
            }

            var readerGroups = GetGroupsForArticle(readerMlfb);
            var communicationGroups = GetGroupsForArticle(communicationModuleMlfb);

            // Cross product of group lists: two reader groups and three module groups give six
            // pairs.
            var readerTupleWithCommunicationGroups =
                readerGroups.SelectMany(readerGroup => communicationGroups,
                    (readerGroup, communicationGroup) => new { readerGroup, communicationGroup });

            foreach (
                var text in
                    readerTupleWithCommunicationGroups.SelectMany(
                        pair => GetTextsForTwoGroups(pair.readerGroup, pair.communicationGroup)))
            {
                yield return text;
            }
        }

        public IEnumerable<string> GetInfoTextsWithoutCommunicationModule(string readerMlfb,
            string nonModuleConnectionType)
        {
            foreach (var text in GetTextsForSingleArticle(readerMlfb))
            {
                yield return text;
            }

            var readerGroups = GetGroupsForArticle(readerMlfb);
            // Throws KeyNotFoundException for a connection type missing from the special-group
            // mapping; because this is an iterator, that happens only after the reader's own texts
            // have been yielded.
            var specialGroup = _nonModuleConnectionTypeToSpecialGroupMapping[nonModuleConnectionType];

            foreach (var text in readerGroups.SelectMany(readerGroup => GetTextsForTwoGroups(readerGroup, specialGroup)))
            {
                yield return text;
            }
        }

        public int GetIntPropertyValue(string mlfb, string propertyName)
        {
            return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsInt();
        }

        public IEnumerable<string> GetMembersOfArticleGroup(string deviceType, string groupName)
        {
            return ProductService.GetArticleGroupMembers(deviceType, EditionsFilterMode.Both, groupName);
        }

        /// <summary>
        /// Pairs each reader group with the connection type's special group in the groups mapping;
        /// the result is deduplicated and sorted by the default string comparer.
        /// </summary>
        public IEnumerable<string> GetNonModuleArticles(string readerMlfb, string nonModuleConnectionType)
        {
            var specialGroup = _nonModuleConnectionTypeToSpecialGroupMapping[nonModuleConnectionType];

            return
                GetGroupsForArticle(readerMlfb)
                    .SelectMany(readerGroup => GetArticlesForTwoGroups(_twoGroupsToListOfGroupsMapping, readerGroup,
                        specialGroup))
                    .Distinct()
                    .OrderBy(mlfb => mlfb);
        }

        /// <summary>
        /// An empty or null reader returns the keys of all readers without removing repeats; an
        /// unknown reader returns an empty sequence.
        /// </summary>
        public IEnumerable<string> GetNonModuleConnectionTypes(string readerMlfb)
        {
            if (string.IsNullOrEmpty(readerMlfb))
            {
                return _nonModuleConnectionTypesForReader.Values.SelectMany(item => item);
            }

            if (_nonModuleConnectionTypesForReader.ContainsKey(readerMlfb))
            {
                return _nonModuleConnectionTypesForReader[readerMlfb];
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Communication cables for the reader and module pair whose "Preassambled" property is
        /// true; GetUnassembledConnectionCables returns the rest of the same list.
        /// </summary>
        public IEnumerable<string> GetPreassembledConnectionCables(string readerMlfb, string communicationMlfb)
        {
            return GetTwoArticleAccessoriesOfArticleGroup(readerMlfb, communicationMlfb, "CommunicationCable")
                .Where(mlfb => GetBoolPropertyValue(mlfb, "Preassambled"));
        }

        /// <summary>
        /// Uses the accessory-group mapping, unlike the cable and plug queries, which use the
        /// groups mapping.
        /// </summary>
        public IEnumerable<string> GetReaderAccessoriesForCommunicationModule(string readerMlfb, string communicationMlfb)
        {
            return GetArticlesForTwoArticles(readerMlfb, communicationMlfb, _twoGroupsToListOfAccessoryGroupsMapping);
        }

        /// <summary>
        /// Same pairing as GetNonModuleArticles but through the accessory-group mapping, and
        /// without sorting.
        /// </summary>
        public IEnumerable<string> GetReaderAccessoriesForNonModuleConnection(string readerMlfb,
            string nonModuleConnectionType)
        {
            var specialGroup = _nonModuleConnectionTypeToSpecialGroupMapping[nonModuleConnectionType];

            return
                GetGroupsForArticle(readerMlfb)
                    .SelectMany(readerGroup =>
                        GetArticlesForTwoGroups(_twoGroupsToListOfAccessoryGroupsMapping, readerGroup, specialGroup))
                    .Distinct();
        }

        public string GetStringPropertyValue(string mlfb, string propertyName)
        {
            return ProductService.GetArticlePropertyValue(mlfb, propertyName).AsString();
        }

        /// <summary>
        /// An unknown article yields an empty sequence rather than a missing-key exception.
        /// </summary>
        private IEnumerable<string> GetTextsForSingleArticle(string singleArticle)
        {
            if (!_infoTextsForArticle.ContainsKey(singleArticle))
            {
                return Enumerable.Empty<string>();
            }

            return _infoTextsForArticle[singleArticle];
        }

        /// <summary>
        /// Builds the key with CreateGroupTuple, so the argument order does not matter.
        /// </summary>
        private IEnumerable<string> GetTextsForTwoGroups(string group1, string group2)
        {
            var groupTuple = CreateGroupTuple(group1, group2);

            if (!_infoTextsForGroups.ContainsKey(groupTuple))
            {
                yield break;
            }

            var texts = _infoTextsForGroups[groupTuple];
            foreach (var text in texts)
            {
                yield return text;
            }
        }

        public IEnumerable<TransponderReaderTuple> GetTransponderReaderTuples()
        {
            return _transponderReaderTuples;
        }

        /// <summary>
        /// Articles reached through the groups mapping for the two articles' group pairs, limited
        /// to members of groupName.
        /// </summary>
        public IEnumerable<string> GetTwoArticleAccessoriesOfArticleGroup(string mlfb1, string mlfb2, string groupName)
        {
            return
                GetArticlesForTwoArticles(mlfb1, mlfb2, _twoGroupsToListOfGroupsMapping)
                    .Where(mlfb => IsMemberOfArticleGroup(mlfb, groupName));
        }

        public IEnumerable<string> GetUnassembledConnectionCables(string readerMlfb, string communicationMlfb)
        {
            return GetTwoArticleAccessoriesOfArticleGroup(readerMlfb, communicationMlfb, "CommunicationCable")
                .Where(mlfb => !GetBoolPropertyValue(mlfb, "Preassambled"));
        }

        /// <summary>
        /// True if any related article is a communication cable, cable accessory or plug.
        /// </summary>
        public bool HasCommunicationCableSelection(string mlfb)
        {
            return GetArticlesForSingleArticle(mlfb).Any(IsCommunicationCableSelectionArticle);
        }

        /// <summary>
        /// Like HasCommunicationCableSelection, but searches articles reached through the reader
        /// and module group pairs instead of the articles related to one article.
        /// </summary>
        public bool HasConnectionCableSelection(string readerMlfb, string communicationModuleMlfb)
        {
            return
                GetArticlesForTwoArticles(readerMlfb, communicationModuleMlfb, _twoGroupsToListOfGroupsMapping)
                    .Any(IsCommunicationCableSelectionArticle);
        }

        public bool HasHybridCableSelection(string mlfb)
        {
            return GetArticlesForSingleArticle(mlfb).Any(IsHybridCableSelectionArticle);
        }

        public bool HasPowerCableSelection(string mlfb)
        {
            return GetArticlesForSingleArticle(mlfb).Any(IsPowerCableSelectionArticle);
        }

        /// <summary>
        /// Membership in any of the three communication groups counts, and the first match stops
        /// the checks.
        /// </summary>
        private bool IsCommunicationCableSelectionArticle(string mlfb)
        {
            return IsMemberOfArticleGroup(mlfb, "CommunicationCable") ||
                   IsMemberOfArticleGroup(mlfb, "CommunicationCableAccessory") ||
                   IsMemberOfArticleGroup(mlfb, "CommunicationPlug");
        }

        public bool IsCommunicationModule(string mlfb)
        {
            return _data.IsCommunicationModule(mlfb);
        }

        private bool IsConnectionBlock(string mlfb)
        {
            return IsMemberOfArticleGroup(mlfb, "Terminalblock") ||
                   IsMemberOfArticleGroup(mlfb, "Terminalmodule");
        }

        private bool IsHybridCableSelectionArticle(string mlfb)
        {
            return IsMemberOfArticleGroup(mlfb, "HybridCable") ||
                   IsMemberOfArticleGroup(mlfb, "HybridCableAccessory") ||
                   IsMemberOfArticleGroup(mlfb, "HybridPlug");
        }

        public bool IsMemberOfArticleGroup(string mlfb, string groupName)
        {
            return ProductService.IsMemberOfArticleGroup(mlfb, groupName);
        }

        private bool IsPowerCableSelectionArticle(string mlfb)
        {
            return IsMemberOfArticleGroup(mlfb, "PowerCable") ||
                   IsMemberOfArticleGroup(mlfb, "PowerCableAccessory") ||
                   IsMemberOfArticleGroup(mlfb, "PowerPlug");
        }

        /// <summary>
        /// Sorts by position in the flattened catalog, which is rebuilt on every call. Articles
        /// missing from the catalog get index -1 and so come before all found ones. OrderBy is
        /// stable, so ties keep their input order: catalog [A, B] with input [B, X, A] gives X, A,
        /// B.
        /// </summary>
        public IEnumerable<string> OrderByCatalog(IEnumerable<string> mlfbs, string deviceType)
        {
            var flatCatalog = GetFlatCatalog(deviceType).ToList();

            return mlfbs.OrderBy(flatCatalog.IndexOf);
        }
    }
}
