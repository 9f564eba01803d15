/*
 * Builds devices, articles and connections in the result solution graph from user-selection
 * configurator models, as an abstract base whose concrete subclass is chosen by Create from an
 * identification type and filled in by CreatePlantDevices. One set of helpers copies option values
 * between two configurator graphs: CopyPage calls CopyComposition, which calls CopyRows for lists,
 * which calls CopyUserSelectionValues for each row option. CreateCommunicationDevices turns the
 * communication options of a model into communication devices or articles, and
 * CreateIdentCommunicationConnections links readers to those articles. It then writes each chosen
 * article's id back into the reader's own model through a UserSelectionConfiguratorCore.
 * CreateCore replaces the shared ModelInitializer, and CopyRows passes that initializer on when it
 * resizes lists, so a core has to be built before rows are copied.
 */
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core.ResultCalculation
{
    /// <summary>
    /// Erstellt Identifiables in der ResultSolution.
    /// </summary>
    public abstract class IdentDeviceCreator
    {
        /// <summary>
        /// Serves three purposes: the minimum count for which CreateCommunicationDevices creates
        /// anything, the fallback module count when the count option is unset, and the default
        /// maximum reader count when a product property is null.
        /// </summary>
        private const int DefaultCommunicationCount = 1;

        /// <summary>
        /// The calculator supplies the result graph, main project, device factories and services
        /// used by every helper below.
        /// </summary>
        protected IdentDeviceCreator(ResultCalculator resultCalculator)
        {
            ResultCalculator = resultCalculator;
        }

        /// <summary>
        /// Only CreateCore assigns this, with a new instance each time it succeeds; CopyRows hands
        /// it to UpdateCount when the target list is resized.
        /// </summary>
        private CommonModelInitializer ModelInitializer { get; set; }

        protected ResultCalculator ResultCalculator { get; set; }

        public abstract void CreatePlantDevices();

        /// <summary>
        /// Calls AddArticle once per unit of count, so a count of zero or less adds nothing.
        /// </summary>
        protected void AddArticles(int count, string mlfb, IDeviceFactory deviceFactory, Device device)
        {
            for (var i = 0; i < count; i++)
            {
                deviceFactory.AddArticle(mlfb);
            }
        }

        /// <summary>
        /// True only when both options have values and the int value is positive. For example, a
        /// set string with an int of 0 gives false.
        /// </summary>
        protected static bool AreOptionSet(UserSelectionConfiguratorOptionalValueBase stringOption, UserSelectionConfiguratorOptionalInt intOption)
        {
            if (!(stringOption.HasValue && intOption.HasValue))
            {
                return false;
            }
            return intOption.Value > 0;
        }

        /// <summary>
        /// A true result means "treat as unspecified": the option either has no value or has one
        /// but is hidden. For example, a value of 5 with Visible false returns true, so callers do
        /// not copy it.
        /// </summary>
        private static bool CheckOption(UserSelectionConfiguratorOptionalValueBase option)
        {
            if (!option.HasValue)
            {
                return true;
            }
            return !option.Visible;
        }

        /// <summary>
        /// For each option name, looks up the child with that name in both compositions and copies
        /// it according to the source's type. Unset or hidden scalars clear the target, while set
        /// and visible ones copy both value and visibility. Lists copy visibility and then rows,
        /// and nested compositions recurse using additionalOptionsNames as their option names.
        /// </summary>
        protected void CopyComposition(IGraph sourceModel, IGraph targetModel, UserSelectionConfiguratorComposition sourceComposition, UserSelectionConfiguratorComposition targetComposition,
                                       IEnumerable<string> optionNames, IEnumerable<string> additionalOptionsNames = null)
        {
            foreach (var optionName in optionNames)
            {
                var sourceOption = UserSelectionConfiguratorHelper.GetChild(sourceModel, sourceComposition, optionName);
                // The target is cast with the same type as the source, so both graphs need an
                // option of matching type under each name.
                var targetOption = UserSelectionConfiguratorHelper.GetChild(targetModel, targetComposition, optionName);

                if (sourceOption is UserSelectionConfiguratorOptionalString)
                {
                    var source = sourceOption as UserSelectionConfiguratorOptionalString;
                    var target = targetOption as UserSelectionConfiguratorOptionalString;

                    // Unlike CopyUserSelectionValues, which leaves the target untouched here, this
                    // clears the target so that an old value cannot survive a hidden or empty
                    // source.
                    if (CheckOption(source))
                    {
                        // unspecified value
                        target.ClearValue();
                    }
                    else
                    {
                        target.Value = source.Value;
                        target.Visible = source.Visible;
                    }
                }
                else if (sourceOption is UserSelectionConfiguratorOptionalDouble)
                {
                    var source = sourceOption as UserSelectionConfiguratorOptionalDouble;
                    var target = targetOption as UserSelectionConfiguratorOptionalDouble;

                    if (CheckOption(source))
                    {
                        // unspecified value
                        target.ClearValue();
                    }
                    else
                    {
                        target.Value = source.Value;
                        target.Visible = source.Visible;
                    }
                }
                else if (sourceOption is UserSelectionConfiguratorOptionalInt)
                {
                    var source = sourceOption as UserSelectionConfiguratorOptionalInt;
                    var target = targetOption as UserSelectionConfiguratorOptionalInt;

                    if (CheckOption(source))
                    {
                        // unspecified value
                        target.ClearValue();
                    }
                    else
                    {
                        target.Value = source.Value;
                        target.Visible = source.Visible;
                    }
                }
                else if (sourceOption is UserSelectionConfiguratorOptionalBool)
                {
                    var source = sourceOption as UserSelectionConfiguratorOptionalBool;
                    var target = targetOption as UserSelectionConfiguratorOptionalBool;

                    if (CheckOption(source))
                    {
                        // unspecified value
                        target.ClearValue();
                    }
                    else
                    {
                        target.Value = source.Value;
                        target.Visible = source.Visible;
                    }
                }
                else if (sourceOption is UserSelectionConfiguratorList)
                {
                    var source = sourceOption as UserSelectionConfiguratorList;
                    var target = targetOption as UserSelectionConfiguratorList;

                    // Visibility is copied even when the source list is empty, because CopyRows
                    // then returns without changing the target's rows.
                    target.Visible = source.Visible;
                    
                    CopyRows(source, sourceModel, target, targetModel);
                }
                else if (sourceOption is UserSelectionConfiguratorComposition)
                {
                    var source = sourceOption as UserSelectionConfiguratorComposition;
                    // The nested target composition is looked up again by the source's name under
                    // targetComposition, rather than reusing targetOption.
                    var target = UserSelectionConfiguratorHelper.GetChild(targetModel, targetComposition, source.Name) as UserSelectionConfiguratorComposition;

                    target.Visible = source.Visible;

                    // The nested level receives additionalOptionsNames as its names and no further
                    // additional names of its own.
                    CopyComposition(sourceModel, targetModel, source, target, additionalOptionsNames);
                }
            }
        }
        
        /// <summary>
        /// Gets the page called pageName from both graphs, copies the listed options into the
        /// target page, and then applies the source page's visibility. The target page is returned
        /// so callers can work on it further.
        /// </summary>
        public UserSelectionConfiguratorComposition CopyPage(string pageName, IEnumerable<string> options, IGraph sourceModel, IGraph targetModel, IEnumerable<string> additionalOptions = null)
        {
            var sourcePage = RfidStructureHelper.GetPage(sourceModel, pageName);
            var targetPage = RfidStructureHelper.GetPage(targetModel, pageName);
            
            CopyComposition(sourceModel, targetModel, sourcePage, targetPage, options, additionalOptions);
            targetPage.Visible = sourcePage.Visible;

            return targetPage;
        }

        /// <summary>
        /// Rows are matched by position, using the ordered children of both lists. An empty source
        /// returns early and leaves the target's existing rows as they are. Otherwise the target is
        /// first resized to the source row count, so that every source index has a target row.
        /// </summary>
        protected void CopyRows(UserSelectionConfiguratorList sourceList, IGraph sourceModel, UserSelectionConfiguratorList targetList, IGraph targetModel)
        {
            var sourceElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(sourceModel, sourceList).ToList();

            if (sourceElements.Count <= 0)
            {
                return;
            }

            // Uses ModelInitializer, which CreateCore sets, to build any rows that the new count
            // requires.
            UserSelectionConfiguratorListHelper.UpdateCount(targetModel, targetList, sourceElements.Count, ModelInitializer);

            var targetElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(targetModel, targetList).ToList();

            for (var index = 0; index < sourceList.Count; index++)
            {
                var sourceRow = sourceElements[index];
                var targetRow = targetElements[index];
                var sourceOptions = UserSelectionConfiguratorHelper.GetChildren(sourceModel, sourceRow).ToList();
                var targetOptions = UserSelectionConfiguratorHelper.GetChildren(targetModel, targetRow).ToList();

                // Options inside a row are also paired by index, so both rows need their children
                // in the same order.
                for (var i = 0; i < sourceOptions.Count; i++)
                {
                    CopyUserSelectionValues(sourceOptions[i], targetOptions[i], sourceModel, targetModel);
                }
            }
        }

        /// <summary>
        /// Copies one row option. Unset or hidden scalars return early and leave the target as it
        /// was, and nested lists go back through CopyRows. No branch handles compositions, so those
        /// are skipped.
        /// </summary>
        private void CopyUserSelectionValues(IGraphElement source, IGraphElement target, IGraph sourceModel, IGraph targetModel)
        {
            if (source is UserSelectionConfiguratorOptionalString)
            {
                var sourceOption = source as UserSelectionConfiguratorOptionalString;

                if (CheckOption(sourceOption))
                {
                    return;
                }

                (target as UserSelectionConfiguratorOptionalString).Value = sourceOption.Value;
                (target as UserSelectionConfiguratorOptionalString).Visible = sourceOption.Visible;
            }
            else if (source is UserSelectionConfiguratorOptionalInt)
            {
                var sourceOption = source as UserSelectionConfiguratorOptionalInt;

                if (CheckOption(sourceOption))
                {
                    return;
                }

                (target as UserSelectionConfiguratorOptionalInt).Value = sourceOption.Value;
                (target as UserSelectionConfiguratorOptionalInt).Visible = sourceOption.Visible;
            }
            else if (source is UserSelectionConfiguratorOptionalDouble)
            {
                var sourceOption = source as UserSelectionConfiguratorOptionalDouble;

                if (CheckOption(sourceOption))
                {
                    return;
                }

                (target as UserSelectionConfiguratorOptionalDouble).Value = sourceOption.Value;
                (target as UserSelectionConfiguratorOptionalDouble).Visible = sourceOption.Visible;
            }
            else if (source is UserSelectionConfiguratorOptionalBool)
            {
                var sourceOption = source as UserSelectionConfiguratorOptionalBool;

                if (CheckOption(sourceOption))
                {
                    return;
                }

                (target as UserSelectionConfiguratorOptionalBool).Value = sourceOption.Value;
                (target as UserSelectionConfiguratorOptionalBool).Visible = sourceOption.Visible;
            }
            else if (source is UserSelectionConfiguratorList)
            {
                var sourceOption = source as UserSelectionConfiguratorList;
                
                // Empty or hidden lists return without any change, so the target list keeps
                // whatever rows it had.
                if (sourceOption.Count <= 0 || !sourceOption.Visible)
                {
                    return;
                }

                var targetOption = target as UserSelectionConfiguratorList;

                // fill empty datatable
                targetOption.Visible = sourceOption.Visible;
                
                CopyRows(sourceOption, sourceModel, targetOption, targetModel);
            }
        }

        /// <summary>
        /// "Rfid" and "OpticalIdentification" are the only accepted values. Any other string, null
        /// included, falls to the default branch and throws.
        /// </summary>
        public static IdentDeviceCreator Create(string value, ResultCalculator resultCalculator)
        {
            switch (value)
            {
                case "Rfid":
                    return new RfidCreator(resultCalculator);
                case "OpticalIdentification":
                    return new OpticalIdentificationCreator(resultCalculator);
                default:
                    throw new IdentConfiguratorException("Creator for Identification-Type not found.");
            }
        }

        /// <summary>
        /// Works out how many communication modules the model asks for and which device type
        /// carries them. With the type "IdentCommunication", each module becomes its own device
        /// with a copied model, and that device's communication article is collected. With any
        /// other type, modules are added as articles and packed into as few devices as needed. The
        /// returned articles are the targets for the reader connections.
        /// </summary>
        protected IEnumerable<Article> CreateCommunicationDevices(IGraph model, string reader)
        {
            var communicationMlfbOption = CommonStructureHelper.GetCommunicationModuleMlfbOption(model);
            var communicationCountOption = GetIdentCommunicationCount(model);
            // A hidden article-number option forces the "IdentCommunication" type. A visible but
            // unset option sends an empty string to the type helper.
            var communicationModuleDeviceType = communicationMlfbOption.Visible
                                                    ? CommunicationModuleDeviceTypeHelper.GetPreferableDeviceType(communicationMlfbOption.HasValue ? communicationMlfbOption.Value : string.Empty, ResultCalculator.ServiceWrapper.ProductService)
                                                    : "IdentCommunication";

            // Counts below one, such as the 0 that GetIdentCommunicationCount returns for an unset
            // or "Other" connection type, yield no devices at all.
            if (communicationCountOption < DefaultCommunicationCount)
            {
                return Enumerable.Empty<Article>();
            }

            var identifiables = new List<Article>();

            //Kommunikationsmodul ist selber ein Device, keine Artikel!
            if (communicationModuleDeviceType == "IdentCommunication")
            {
                for (var i = 0; i < communicationCountOption; i++)
                {
                    // A factory is fetched for each module, so each pass creates a separate
                    // device.
                    var communicationDeviceFactory = ResultCalculator.DeviceFactoryService.GetFactory(communicationModuleDeviceType, ResultCalculator.ResultSolutionGraph);
                    var communcationModuleDevice = CreateDevice(communicationDeviceFactory, communicationModuleDeviceType);

                    // Copies the communication page into the new device's own model, with the
                    // module count fixed to 1.
                    CreateIdentCommunicationModel(model, communcationModuleDevice);

                    // Only the first article in the device that belongs to the
                    // "CommunicationModule" group becomes a connection target. A device without
                    // one adds nothing to the result.
                    var article = DeviceHelper.GetArticlesDirectlyInDevice<Article>(ResultCalculator.ResultSolutionGraph, communcationModuleDevice, true).FirstOrDefault(
                                        communicationArticle => ResultCalculator.ServiceWrapper.ProductService.IsMemberOfArticleGroup(communicationArticle.Mlfb,
                                                                                                                                       "CommunicationModule"));
                    if (article != null)
                    {
                        identifiables.Add(article);
                    }
                }
            }
            else // device has 1 or more communication module(s)
            {
                var communicationModuleCountInDevice = GetCommunicationModuleInDeviceCount(communicationMlfbOption);
                // Ceiling division. For example, 10 modules with 8 per device need 2 devices,
                // which receive 8 articles and 2 articles.
                var neededDevicesCount = GetNeededDevicesCount(communicationCountOption, communicationModuleCountInDevice);
                var addedCommunicationModules = 0;

                for (var i = 1; i <= neededDevicesCount; i++)
                {
                    // Stops as soon as the requested number of modules has been placed, before
                    // another device is created.
                    if (addedCommunicationModules >= communicationCountOption)
                    {
                        return identifiables;
                    }
                    //Kommunikationsmodul ist in Device, keine Connection nötig
                    var communicationDeviceFactory = ResultCalculator.DeviceFactoryService.GetFactory(communicationModuleDeviceType, ResultCalculator.ResultSolutionGraph);
                    CreateDevice(communicationDeviceFactory, communicationModuleDeviceType);

                    for (var j = 0; j < communicationModuleCountInDevice; j++)
                    {
                        // The same limit is checked for each article, which is how the last device
                        // ends up only partly filled.
                        if (addedCommunicationModules >= communicationCountOption)
                        {
                            return identifiables;
                        }

                        // Every module article uses the article number taken from the option, and
                        // default accessories are added to each one.
                        var article = communicationDeviceFactory.AddArticle(communicationMlfbOption.Value);
                        identifiables.Add(article);
                        communicationDeviceFactory.AddDefaultAccessories(article);
                        addedCommunicationModules++;
                    }
                }
            }

            return identifiables;
        }

        /// <summary>
        /// The connection runs from sourceDevice to target, and its type string is what
        /// GetAvailableTarget filters on when it counts a module's readers.
        /// </summary>
        protected void CreateConnection(string connectionType, Identifiable target, Device sourceDevice)
        {
            var connection = SolutionFactory.CreateConnection();

            connection.ConnectionType = connectionType;
            ConnectionHelper.Add(ResultCalculator.ResultSolutionGraph, connection, sourceDevice, target);
        }

        /// <summary>
        /// Returns null when the service wrapper is not the concrete ServiceWrapper. Otherwise it
        /// replaces ModelInitializer and builds a core around the device. The core's persistence
        /// manager and user-selection service are both bound to this device and the result graph,
        /// so edits made through core.Model belong to this device.
        /// </summary>
        protected UserSelectionConfiguratorCore CreateCore(Device device)
        {
            var serviceWrapper = ResultCalculator.ServiceWrapper as ServiceWrapper;

            if (serviceWrapper == null)
            {
                return null;
            }

            ModelInitializer = new CommonModelInitializer(serviceWrapper.ProductService);
            var factory = CreateFactory(device, serviceWrapper);
            var userSelectionService = new LocalGraphUserSelectionService(ResultCalculator.ResultSolutionGraph, serviceWrapper.ProductService, device);

            return new UserSelectionConfiguratorCore(
                UserSelectionPersistenceManager.CreateManagerWithPersistence(serviceWrapper.Logger, device, userSelectionService),
                serviceWrapper.ChangeTrackingService,
                factory,
                ModelInitializer,
                ResultCalculator.ServiceWrapper.TextAppComponent,
                serviceWrapper.CommercialService,
                serviceWrapper.WaitingPopUpService,
                ResultCalculator.ServiceWrapper.LocaleAppComponent,
                serviceWrapper.DialogService,
                userSelectionService);
        }

        /// <summary>
        /// The display text of the device type is the base name. It is made unique against the
        /// names of all devices of the same type in both the global and the result graph, using the
        /// "{0}_{1}" pattern.
        /// </summary>
        protected Device CreateDevice(IDeviceFactory deviceFactory, string deviceType)
        {
            var name = ResultCalculator.ServiceWrapper.GetDeviceTypeText(deviceType);
            var device = deviceFactory.CreateDevice(ResultCalculator.MainProject, deviceType);
            IEnumerable<string> deviceNames = GetAllDeviceNamesInSolution(deviceType);
            var deviceName = NameHelper.CreateUniqueName(name, "{0}_{1}", deviceNames, true);

            device.Name = deviceName;

            return device;
        }

        /// <summary>
        /// Picks the configurator factory from the device type id. "IdentCommunication" gets its
        /// own factory, three types share the RFID factory, and any other id uses the code reader
        /// factory.
        /// </summary>
        private IUserSelectionConfiguratorFactory CreateFactory(Device device, ServiceWrapper serviceWrapper)
        {
            switch (device.DeviceTypeId)
            {
                case "IdentCommunication":
                    return new IdentCommunicationFactory(serviceWrapper, ResultCalculator.ResultSolutionGraph, device);
                case "RfidSystems":
                case "IdentTransponder":
                case "HandheldSystems":
                    return new RfidConfiguratorFactory(serviceWrapper, ResultCalculator.ResultSolutionGraph, device);
                default:
                    return new CodeReaderConfiguratorFactory(serviceWrapper, ResultCalculator.ResultSolutionGraph, device);
            }
        }

        /// <summary>
        /// With more readers than communication articles, the extra readers have to share modules
        /// that have spare capacity. Otherwise readers and articles are paired by index, and any
        /// spare articles are left unconnected.
        /// </summary>
        protected void CreateIdentCommunicationConnections(List<Device> readers, List<Article> communicationArticles)
        {
            //Anzahl readers mehr als Anzahl an communicationArticles
            if (readers.Count > communicationArticles.Count)
            {
                CreateMultipleConnections(readers, communicationArticles);
            }
            else
            {
                CreateSimpleConnections(readers, communicationArticles);
            }
        }

        /// <summary>
        /// Gives a newly created communication device its own model: the communication page options
        /// are copied from the source model, and its nested compositions use the cable group names.
        /// The module count is then set to 1 and hidden, because each device made in that branch
        /// stands for one module. Reset is called on the core after the edits, as in
        /// ModifyForConnectionWithCommunication.
        /// </summary>
        private void CreateIdentCommunicationModel(IGraph model, Device device)
        {
            var core = CreateCore(device);
            var targetModel = core.Model;

            CopyPage(
                   "CommunicationPage",
                   CommonStructureNames.CommunicationPage.All,
                   model,
                   targetModel,
                   CommonStructureNames.CableGroup.All
                   );

            var communicationCountOption = CommonStructureHelper.GetCommunicationModuleCountOption(targetModel);

            communicationCountOption.Value = 1;
            communicationCountOption.Visible = false;

            core.Reset();
        }

        /// <summary>
        /// The first readers, as many as there are articles, are paired with articles by index.
        /// Each later reader goes to the first article that still has capacity, and the connections
        /// already made count against that capacity. For example, with 3 readers and 2 articles,
        /// readers 0 and 1 get articles 0 and 1, and reader 2 searches. If no article fits, the
        /// method returns, so any readers after that one stay unconnected.
        /// </summary>
        private void CreateMultipleConnections(IReadOnlyList<Device> allSourceDevices, IReadOnlyList<Article> communicationArticles)
        {
            for (var i = 0; i < allSourceDevices.Count; i++)
            {
                var sourceDevice = allSourceDevices[i];
                if (i >= communicationArticles.Count)
                {
                    var target = GetAvailableTarget(communicationArticles, sourceDevice);
                    if (target == null)
                    {
                        return;
                    }
                    CreateConnection("IdentCommunication", target, sourceDevice);
                    ModifyForConnectionWithCommunication(sourceDevice, target);
                }
                else
                {
                    var target = communicationArticles[i];
                    CreateConnection("IdentCommunication", target, sourceDevice);
                    ModifyForConnectionWithCommunication(sourceDevice, target);
                }
            }
        }

        /// <summary>
        /// Indexes articles by reader position; the caller uses this only when there are at least
        /// as many articles as readers.
        /// </summary>
        private void CreateSimpleConnections(IReadOnlyList<Device> allSourceDevices, IReadOnlyList<Article> communicationArticles)
        {
            for (var i = 0; i < allSourceDevices.Count; i++)
            {
                var target = communicationArticles[i];
                var sourceDevice = allSourceDevices[i];

                CreateConnection("IdentCommunication", target, sourceDevice);
                ModifyForConnectionWithCommunication(sourceDevice, target);
            }
        }

        /// <summary>
        /// Union removes repeated Device objects found in both graphs before the names are
        /// projected, so the resulting names can still contain the same text twice.
        /// </summary>
        protected IEnumerable<string> GetAllDeviceNamesInSolution(string deviceType)
        {
            IEnumerable<Device> globalSolutionDeviceNames = ResultCalculator.ServiceWrapper.GlobalSolutionGraph.GetIdentifiables<Device>().Where(device => device.DeviceTypeId == deviceType);
            IEnumerable<Device> resultSolutionDeviceNames = ResultCalculator.ResultSolutionGraph.GetIdentifiables<Device>().Where(device => device.DeviceTypeId == deviceType);
            return globalSolutionDeviceNames.Union(resultSolutionDeviceNames).Select(item => item.Name);
        }

        /// <summary>
        /// Returns the first module, in list order, that has both a free reader slot and enough
        /// address space for the reader; otherwise null. The reader's group membership decides
        /// which maximum applies, and its first article sets the address space it needs.
        /// </summary>
        private Identifiable GetAvailableTarget(IEnumerable<Article> communicationIdentifiables, Device source)
        {
            var isReaderRf600 = DeviceHelper.GetArticlesDirectlyInDevice<Article>(ResultCalculator.ResultSolutionGraph, source, true).Any(article => ResultCalculator.ServiceWrapper.ProductService.IsMemberOfArticleGroup(article.Mlfb, "ReaderRf600"));
            var sourceArticle = DeviceHelper.GetArticlesDirectlyInDevice<Article>(ResultCalculator.ResultSolutionGraph, source, true).FirstOrDefault();

            foreach (var communicationModule in communicationIdentifiables)
            {
                var incomingConnections = ConnectionHelper.GetDirectIncomingConnections(ResultCalculator.ResultSolutionGraph, communicationModule, connection => connection.ConnectionType == "IdentCommunication").ToList();
                var maxReaderCount = GetMaxReaderCount(isReaderRf600, communicationModule);

                // Modules whose existing "IdentCommunication" connections have already reached the
                // maximum are skipped.
                if (maxReaderCount <= incomingConnections.Count)
                {
                    continue;
                }

                // Address space already used is taken from the slot modules of the devices
                // connected to this module, ignoring empty slots.
                var ioLinkDevices = incomingConnections.Select(connection => connection.Source).OfType<Device>();
                var sourceModules = ioLinkDevices.SelectMany(ioLinkDevice => IoLinkBusinessHelper.GetModulesInSlots(ioLinkDevice, ResultCalculator.ResultSolutionGraph));
                var availableAddressSpace = IoLinkBusinessHelper.GetAvailableAddressSpace(ResultCalculator.ServiceWrapper.ProductService, communicationModule, sourceModules.Where(article => article != null).Select(article => article.Mlfb));
                var neededAddressSpace = IoLinkBusinessHelper.GetAddressSpace(ResultCalculator.ServiceWrapper.ProductService, sourceArticle?.Mlfb);

                if (availableAddressSpace >= neededAddressSpace)
                {
                    return communicationModule;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the property for the reader's group. A module without that property counts as
        /// allowing one reader.
        /// </summary>
        private int GetMaxReaderCount(bool isReaderRf600, IArticle communicationModule)
        {
            if (isReaderRf600)
            {
                return ResultCalculator.ServiceWrapper.ProductService.GetArticlePropertyValue(communicationModule.Mlfb, "MaxReaderCountRf600").ReplaceNullValue(DefaultCommunicationCount).AsInt();
            }
            return ResultCalculator.ServiceWrapper.ProductService.GetArticlePropertyValue(communicationModule.Mlfb, "MaxReaderCount").ReplaceNullValue(DefaultCommunicationCount).AsInt();
        }

        /// <summary>
        /// Three specific article numbers map to 8, 3 and 7 modules per device, and any other
        /// value, or no value, maps to 1. The result is therefore at least 1, which keeps the
        /// division in GetNeededDevicesCount valid.
        /// </summary>
        private static int GetCommunicationModuleInDeviceCount(UserSelectionConfiguratorOptionalString communicationMlfbOption)
        {
            if (communicationMlfbOption.ValueIsEqualTo("6GT2002-0HD01"))
            {
                return 8;
            }
            if (communicationMlfbOption.ValueIsEqualTo("6GT2002-0LA00"))
            {
                return 3;
            }
            if (communicationMlfbOption.ValueIsEqualTo("6GT2002-0GA10"))
            {
                return 7;
            }
            return 1;
        }

        /// <summary>
        /// An unset connection type gives 0, and the "Other" connection type also gives 0. Any
        /// other type gives the module count option's value if it is set, or 1 if it is not.
        /// </summary>
        private static int GetIdentCommunicationCount(IGraph model)
        {
            var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            if (!connectionTypeOption.HasValue)
            {
                return 0;
            }
            if (!connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.Other"))
            {
                var communicationModuleCount = CommonStructureHelper.GetCommunicationModuleCountOption(model);
                if (communicationModuleCount.HasValue)
                {
                    return communicationModuleCount.Value;
                }
            }
            else
            {
                return 0;
            }

            return DefaultCommunicationCount;
        }

        /// <summary>
        /// Integer division rounded up. For example, 10/8 gives 1, and since 1×8 &lt; 10 the result
        /// is 2; 16/8 gives 2 with nothing added.
        /// </summary>
        private static int GetNeededDevicesCount(int mainCount, int modulesInDeviceCount)
        {
            var fullDevicesCount = mainCount / modulesInDeviceCount;
            if (fullDevicesCount * modulesInDeviceCount < mainCount)
            {
                return fullDevicesCount + 1;
            }
            return fullDevicesCount;
        }

        /// <summary>
        /// Stores the communication identifiable's id in the reader's ident-communication device
        /// option, which records in the reader's own model which module it is connected to.
        /// </summary>
        private void ModifyForConnectionWithCommunication(Device reader, Identifiable communication)
        {
            var core = CreateCore(reader);
            var identCommunicationDeviceOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(core.Model);

            identCommunicationDeviceOption.Value = communication.Id;

            core.Reset();
        }
    }
}
