/*
 * Builds and maintains the configurator's option model. CreateRootGraph creates a graph whose root
 * holds a MainPage with an IPC string, three lists and a connection string, and
 * InitializeListElement fills each new list row with its child options. The constructor builds the
 * triggered and article actions that react to the model. ClearSelection resets options, and
 * CreateNewListElementViewModel picks a view model for each row. The list names used here must
 * match the names the structure helper looks up.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.Model;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.ArticleAction;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core.TriggeredAction;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ViewModels;

    public class SimaticNetSoftwareConfiguratorFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        #region Members

        private readonly SimaticNetSoftwareConfiguratorMetaInfos _metaInfos;

        #endregion

        #region Construction

        public SimaticNetSoftwareConfiguratorFactory(SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            _metaInfos = metaInfos;
            // GetTriggeredActions and GetArticleActions are iterator methods, so these properties
            // hold deferred sequences: each enumeration constructs fresh action instances rather
            // than reusing one set.
            TriggeredActions = GetTriggeredActions(_metaInfos);
            ArticleActions = GetArticleActions();
        }

        #endregion

        #region Properties

        public IEnumerable<IArticleAction> ArticleActions { get; }

        public IModelInitializer ModelInitializer => this;

        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing once the connection option has a value. Otherwise the existing processors
        /// list is sized to the number of matching CP devices in the solution graph and both
        /// software lists to zero; any other list is left as it is.
        /// </summary>
        private void ClearList(IGraph model, UserSelectionConfiguratorList list)
        {
            var connectionOption = SimaticNetSoftwareConfiguratorStructureHelper.GetConnectionOption(model);
            if (connectionOption.HasValue)
            {
                return;
            }
            // Matches on TreeId, the dotted path from the root such as
            // "SimaticNetSoftwareConfigurator.MainPage.Software", whereas InitializeListElement
            // and CreateNewListElementViewModel match on the bare Name such as "Software".
            switch (list.TreeId)
            {
                case "SimaticNetSoftwareConfigurator.MainPage.ExistingProcessors":
                    var processorMlfbs = SimaticNetSoftwareConfiguratorHelper.GetExistingCps(_metaInfos).ToList();
                    UserSelectionConfiguratorListHelper.UpdateCount(model, list, processorMlfbs.Count, this);
                    break;
                case "SimaticNetSoftwareConfigurator.MainPage.Software":
                case "SimaticNetSoftwareConfigurator.MainPage.AllSoftware":
                    UserSelectionConfiguratorListHelper.UpdateCount(model, list, 0, this);
                    break;
            }
        }

        /// <summary>
        /// The switch has only a default branch, so every optional bool is set to false whatever
        /// its name.
        /// </summary>
        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool option)
        {
            switch (option.Name)
            {
                default:
                    option.Value = false;
                    break;
            }
        }

        /// <summary>
        /// Likewise every optional string is cleared through ClearValue regardless of its name.
        /// </summary>
        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString option)
        {
            switch (option.Name)
            {
                default:
                    option.ClearValue();
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the element's runtime type. A string option returns right after clearing,
        /// a bool option carries on to the remaining type checks, and a list goes to ClearList;
        /// other element types are left unchanged.
        /// </summary>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
            }
            if (element is UserSelectionConfiguratorOptionalString)
            {
                ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
                return;
            }
            if (element is UserSelectionConfiguratorList)
            {
                ClearList(model, element as UserSelectionConfiguratorList);
            }
        }

        /// <summary>
        /// Returns an empty sequence for every input, so no key/value pairs are produced from an
        /// older project device.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(IBusinessObject identifiable)
        {
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Adds, in this order, the ExistingIpc string, the ExistingProcessors, Software and
        /// AllSoftware lists and the Connection string under a new MainPage composition.
        /// </summary>
        private void CreateMainPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var mainPageComposition = UserSelectionConfiguratorCompositionHelper.AddComposition(
                model,
                "MainPage",
                root);

            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "ExistingIpc",
                mainPageComposition, this);

            UserSelectionConfiguratorCompositionHelper.AddList(
                model,
                "ExistingProcessors",
                mainPageComposition, this);

            UserSelectionConfiguratorCompositionHelper.AddList(
                model,
                "Software",
                mainPageComposition, this);

            UserSelectionConfiguratorCompositionHelper.AddList(
                model,
                "AllSoftware",
                mainPageComposition, this);

            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "Connection",
                mainPageComposition, this);
        }

        /// <summary>
        /// Maps the row's parent list name to a view model: processor rows get
        /// CommunicationProcessorViewModel, rows of the three software lists get
        /// SoftwareItemViewModel, and a row in any other list throws.
        /// </summary>
        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core,
                                                                  UserSelectionConfiguratorListElement listElementModel)
        {
            switch (core.GetParentList(listElementModel).Name)
            {
                case "ExistingProcessors":
                    return new CommunicationProcessorViewModel(core, listElementModel);
                case "Software":
                case "AllSoftware":
                case "ProcessorSoftware":
                    return new SoftwareItemViewModel(core, listElementModel);
                default:
                    throw new SimaticNetSoftwareConfiguratorException("Tried to create ViewModel for unknown list type.");
            }
        }

        public IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            // The flag is set before any nodes are added, so it is already on while the page
            // structure is built.
            model.RaiseAggregatesObjectChanged = true;

            // The root name is the same string InitializeMainPage lists as its trigger.
            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, "SimaticNetSoftwareConfigurator");
            CreateMainPage(model, root);

            return model;
        }

        private static IEnumerable<IArticleAction> GetArticleActions()
        {
            yield return new SimaticNetSoftwareArticles();
        }

        /// <summary>
        /// Resolves the device with the given id in the solution graph and counts its accessories
        /// whose MLFB is in article group "CommunicationProcessor".
        /// </summary>
        private int GetCommunicationProcessorsCount(string id)
        {
            var selectedIpc = _metaInfos.SolutionGraph.GetIdentifiable<Device>(id);
            return
                _metaInfos.SolutionGraph.GetAccessories(selectedIpc)
                    .Count(acc => _metaInfos.ProductService.IsMemberOfArticleGroup(acc.Mlfb, "CommunicationProcessor"));
        }

        public int GetDefaultElementCount()
        {
            return 0;
        }

        /// <summary>
        /// The actions are yielded in this order and share the same meta infos; the three that fill
        /// lists also receive this factory.
        /// </summary>
        private IEnumerable<ITriggeredAction> GetTriggeredActions(SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            yield return new InitializeMainPage(metaInfos);
            yield return new SetExistingCpIpcs(metaInfos);
            yield return new SetCommunicationProcessors(metaInfos, this);
            yield return new SetAvailableSoftware(metaInfos, this);
            yield return new SetAllSoftware(metaInfos, this);
            yield return new SetExistingCpIpcVisibility(metaInfos);
        }

        /// <summary>
        /// Each processor row gets a SoftwareStatus bool, an ExistingProcessorMlfb string and a
        /// nested ProcessorSoftware list. Rows later added to that nested list come back through
        /// InitializeListElement and take the software branch.
        /// </summary>
        private void InitializeExistingProcessor(IGraph model, UserSelectionConfiguratorComposition element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(
                model,
                "SoftwareStatus",
                element, this);

            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "ExistingProcessorMlfb",
                element, this);

            UserSelectionConfiguratorCompositionHelper.AddList(
                model,
                "ProcessorSoftware",
                element, this);
        }

        /// <summary>
        /// Uses the same list names as CreateNewListElementViewModel, and a list not named here
        /// throws, so a new list type needs a branch in both methods.
        /// </summary>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList list, UserSelectionConfiguratorListElement element)
        {
            switch (list.Name)
            {
                case "ExistingProcessors":
                    InitializeExistingProcessor(model, element);
                    break;
                case "Software":
                case "AllSoftware":
                case "ProcessorSoftware":
                    InitializeSoftware(model, element);
                    break;
                default:
                    throw new SimaticNetSoftwareConfiguratorException("Tried to create list element for unknown list type.");
            }
        }

        /// <summary>
        /// Rows of all three software lists get the same pair of options.
        /// </summary>
        private void InitializeSoftware(IGraph model, UserSelectionConfiguratorComposition element)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(
                model,
                "SoftwareChosen",
                element, this);

            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "SoftwareMlfb",
                element, this);
        }

        #endregion
    }
}
