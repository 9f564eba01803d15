using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation
{
    internal class PlantConfigurationFactory : IUserSelectionConfiguratorFactory, IModelInitializer
    {
        private readonly AsiSystemConfiguratorFactory _asiFactory;

        public PlantConfigurationFactory(ServiceWrapper service, AsiConfiguratorHost host)
        {
            // GetTriggeredActions is an iterator, so this line runs none of its body and
            // _asiFactory is not read yet. The body, which reads _asiFactory at its end, runs only
            // when TriggeredActions is enumerated, after the constructor has finished.
            // Materialising the sequence here (for example with ToList) would read _asiFactory
            // while it is still null.
            TriggeredActions = GetTriggeredActions(service);
            ArticleActions = Enumerable.Empty<IArticleAction>();
            _asiFactory = new AsiSystemConfiguratorFactory(service.ProductService, host);
        }

        public IEnumerable<IArticleAction> ArticleActions { get; }

        public IModelInitializer ModelInitializer => this;

        /// <summary>
        /// Each enumeration runs GetTriggeredActions again and creates a new set of action
        /// instances. Consumers that enumerate more than once get distinct objects.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>
        /// Add all panel options to a node in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="parent">The element to add the options to.</param>
        private void AddPanelOptions(IGraph model, UserSelectionConfiguratorComposition parent)
        {
            // Shared by the CentralModules page and every unit, so each unit gets its own copy of
            // the panel options.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PanelPlacement", parent,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PanelType", parent,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PanelInputType", parent,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "PanelCable", parent,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PanelMlfb", parent,
                ModelInitializer, false);
        }

        /// <summary>
        /// Add options for runtime or energy suite to a CPU- or IM node in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="parent">The element to add the options to.</param>
        public void AddRuntimeOptionOptionsToParent(IGraph model, UserSelectionConfiguratorComposition parent)
        {
            // Dummy Node - Show runtime options or energy suite options
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "OpcUaOption", parent,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ProDiagOption", parent,
                ModelInitializer, false);

            // Dummy Node - Show "Tags" input with "specific OPC UA tag count..." label or 
            // show "Specific OPC UA tag count is greater than 999..." label
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "NumberTags", parent,
                ModelInitializer, 0, 9999, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ShowTagsNotification", parent,
                ModelInitializer, false);
            
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "EnergySuiteOption", parent,
                ModelInitializer, false);
            // Energy object count ranges from 0 to 9999 and resets to 0.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "NumberEnergyObjects", parent,
                ModelInitializer, 0, 9999, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SelectedDeliveryForm", parent,
                ModelInitializer, false);
        }

        /// <summary>
        /// Clears a list to match the default element count.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="list">The list that has to be cleared.</param>
        private void ClearList(IGraph model, UserSelectionConfiguratorList list)
        {
            // The default count is 0, so clearing a list removes all of its elements.
            int count = GetDefaultElementCount();
            UserSelectionConfiguratorListHelper.UpdateCount(model, list, count, ModelInitializer);
        }

        /// <summary>
        /// Reset a boolean option.
        /// </summary>
        /// <param name="element">The option that is to reset.</param>
        private static void ClearOptionalBool(UserSelectionConfiguratorOptionalBool element)
        {
            // These four flags default to true. Every other boolean is reset to false, so adding a
            // new option that should start checked needs a case here.
            switch (element.Name)
            {
                case "EqualIms":
                case "EqualOutsideIms":
                case "CreateLogicalNetwork":
                case "AutoCreate":
                    element.Value = true;
                    break;

                default:
                    element.Value = false;
                    break;
            }
        }

        /// <summary>
        /// Reset an integer option.
        /// </summary>
        /// <param name="element">The option that is to reset.</param>
        private static void ClearOptionalInt(UserSelectionConfiguratorOptionalInt element)
        {
            // MaxWidth and UnitMaxWidth reset to a fixed 1500, which lies inside their 200..2000
            // range. Every other integer falls back to its own minimum. For example, MinLoadGroups
            // goes to 1, BaseProfibusAddress to 1, licence counts to 1, and NumberTags to 0.
            switch (element.Name)
            {
                // A reset unit width goes to 1500, not to the system MaxWidth that
                // InitializeUnitOptions copied when the unit was created.
                case "UnitMaxWidth":
                case "MaxWidth":
                    element.Value = DefaultValues.MaxWidth;
                    break;

                default:
                    element.Value = element.MinValue;
                    break;
            }
        }

        /// <summary>
        /// Reset a string option.
        /// </summary>
        /// <param name="element">The option that is to reset.</param>
        private static void ClearOptionalString(UserSelectionConfiguratorOptionalString element)
        {
            switch (element.Name)
            {
                // UnitName keeps its value on reset, per the comment below, so a reset does not
                // leave a unit without a name.
                case "UnitName":
                    // No reset for UnitName, holds the default value. Is required for the engine.
                    break;

                // A reset network page keeps a usable base IP address instead of an empty one.
                case "BaseIpAddress":
                    element.Value = "192.168.0.1";
                    break;

                default:
                    element.ClearValue();
                    break;
            }
        }

        /// <summary>
        /// Reset an option of the system configurator.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="element">The element belonging to the option that is to reset.</param>
        public void ClearSelection(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            // The AS-Interface check must come before the type checks. Otherwise options under
            // "AsiUnits" would be reset with this factory's name-based defaults instead of the
            // AS-Interface factory's.
            if (IsAsiOption(model, element))
            {
                _asiFactory.ClearSelection(model, element);
            }
            else if (element is UserSelectionConfiguratorList)
            {
                // Elements that match none of these types, such as compositions, are left
                // unchanged.
                ClearList(model, element as UserSelectionConfiguratorList);
            }
            else if (element is UserSelectionConfiguratorOptionalString)
            {
                ClearOptionalString(element as UserSelectionConfiguratorOptionalString);
            }
            else if (element is UserSelectionConfiguratorOptionalInt)
            {
                ClearOptionalInt(element as UserSelectionConfiguratorOptionalInt);
            }
            else if (element is UserSelectionConfiguratorOptionalBool)
            {
                ClearOptionalBool(element as UserSelectionConfiguratorOptionalBool);
            }
        }

        /// <summary>
        /// Not needed for the PlantConfigurator.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ConvertOldProjectDevice(Cyravex.Business.Model.IBusinessObject identifiable)
        {
            // Returns an empty sequence, so nothing is converted for this configurator.
            return Enumerable.Empty<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Add all options of the AS-Interface tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreateAsInterfacePage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            // The AS-Interface page holds only its unit list. Its elements are built partly here
            // and partly by the AS-Interface factory.
            var pageR = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "AsInterface", root);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "AsiUnits", pageR, ModelInitializer);
        }

        /// <summary>
        /// Add all options of the central modules tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreateCentralModulesPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var pageM = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "CentralModules", root);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "Modules", pageM, ModelInitializer);
            // "FrontPlug" also exists on both decentral pages. Lookups must be scoped to the
            // parent page, not the name alone.
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "FrontPlug", pageM,
                ModelInitializer, false);
            AddPanelOptions(model, pageM);
        }

        /// <summary>
        /// Add all options of the CPU or IM tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreateCpuImPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var pageC = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "CpuIm", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Cpu", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "SoftwareController", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "MemoryCard", pageC,
                ModelInitializer, false);
            AddRuntimeOptionOptionsToParent(model, pageC);

            // IM Options
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "EqualIms", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "EqualOutsideIms", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "Ims", pageC, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "OutsideIms", pageC, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "IpcDesignType", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Ipc", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Placement", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "CpuImPanelType", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Connection", pageC,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Panel", pageC,
                ModelInitializer, false);
        }

        /// <summary>
        /// Add all options of a decentral modules tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        /// <param name="pageName">Name of the new page.</param>
        private void CreateDecentralModulesPage(IGraph model, UserSelectionConfiguratorComposition root,
            string pageName)
        {
            var pageD = UserSelectionConfiguratorCompositionHelper.AddComposition(model, pageName, root);
            UserSelectionConfiguratorCompositionHelper.AddList(model, "Units", pageD, ModelInitializer);
            // Between 1 and 5 load groups; a reset sets it to 1.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "MinLoadGroups", pageD,
                ModelInitializer, DefaultValues.MinValueForMinLoadGroups, DefaultValues.MaxValueForMinLoadGroups, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "FrontPlug", pageD,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "NoProfinetIrtSupport", pageD,
                ModelInitializer, false);
        }

        /// <summary>
        /// Add all options of the network tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreateNetworkPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var pageN = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Network", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "CreateLogicalNetwork", pageN,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "BaseIpAddress", pageN,
                ModelInitializer, false);
            // PROFIBUS addresses range from 1 to 125; a reset sets the address to 1.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "BaseProfibusAddress", pageN,
                ModelInitializer, DefaultValues.MinProfibusAddress, DefaultValues.MaxProfibusAddress, false);
        }

        /// <summary>
        /// Create a view model for a new list element.
        /// </summary>
        /// <param name="core">The configurator core.</param>
        /// <param name="listElementModel">Model of the list element the view model is being create for.</param>
        /// <returns>Returns the created view model.</returns>
        public ListElementViewModel CreateNewListElementViewModel(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorListElement listElementModel)
        {
            var list = core.GetParentList(listElementModel);

            // The AS-Interface check runs before the switch. The "AsiUnits" case below is reached
            // only when this check did not match.
            if (IsAsiOption(core.Model, list))
            {
                return _asiFactory.CreateNewListElementViewModel(core, listElementModel);
            }

            // The list names here must match those passed to AddList in this class. Any other name
            // throws.
            switch (list.Name)
            {
                case "Units":
                    return new UnitViewModel(core, listElementModel);

                case "Ims":
                case "OutsideIms":
                    return new ImViewModel(core, listElementModel);

                // Central Modules, Decentral Modules Inside, Decentral Modules Outside
                case "UnitModules":
                case "Modules":
                    return new ModuleRowViewModel(core, listElementModel);

                case "AsiUnits":
                    return new AsiUnitViewModel(core, listElementModel);

                default:
                    // Thrown for a list name that has no view model here, instead of returning
                    // null.
                    throw new PlantConfiguratorException("Tried to create ViewModel for unknown list type.");
            }
        }

        /// <summary>
        /// Add all options of the power supply tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreatePowerSupplyPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var pageP = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "PowerSupply", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AutoCreate", pageP,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Redundancy", pageP,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "InputVoltage", pageP,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ConcurrencyFactor", pageP,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ProductLine", pageP,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Information", pageP,
                ModelInitializer, false);
        }

        /// <summary>
        /// Add the result page in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private static void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Result", root);
        }

        /// <summary>
        /// Creates the root node for the result structure.
        /// </summary>
        public IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            // Set on the fresh graph before any node is added, so the whole tree is built with
            // this flag on.
            model.RaiseAggregatesObjectChanged = true;
            // Every page is added as a child of this root node. The calls below only add nodes,
            // and each one builds on the model created here.
            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, "PlantConfiguration");

            // System comes first because later unit initialization reads its MaxWidth and Reserve
            // options.
            CreateSystemPage(model, root);
            CreateCentralModulesPage(model, root);
            // The same builder is called twice with different page names. Inside and outside
            // decentral modules therefore have identical option sets.
            CreateDecentralModulesPage(model, root, "DecentralModules");
            CreateDecentralModulesPage(model, root, "DecentralModulesOutside");
            CreateCpuImPage(model, root);
            CreateNetworkPage(model, root);
            CreatePowerSupplyPage(model, root);
            CreateSoftwarePage(model, root);
            CreateAsInterfacePage(model, root);
            CreateResultPage(model, root);
            
            return model;
        }

        /// <summary>
        /// Add all options of the software tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreateSoftwarePage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var pageS = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Software", root);

            // Step 7 Dongle
            var step7 = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Step7", pageS);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Step7AlreadyInUse", step7,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Step7CurrentSoftware", step7,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Step7CurrentEdition", step7,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Step7CurrentVersion", step7,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Step7DeliveryType", step7,
                ModelInitializer, false);
            // Licence counts start at 1; a reset never yields 0 licences.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Step7LicenseCount", step7,
                ModelInitializer, DefaultValues.MinValueForLicenseCount, DefaultValues.MaxValueForLicenseCount, false);

            // Step 7 Safety Dongle
            var step7Safety = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Step7Safety", pageS);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Step7SafetyAlreadyInUse", step7Safety,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Step7SafetyCurrentVersion", step7Safety,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Step7SafetyDeliveryType", step7Safety,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Step7SafetyLicenseCount", step7Safety,
                ModelInitializer, DefaultValues.MinValueForLicenseCount, DefaultValues.MaxValueForLicenseCount, false);

            // WinCC Dongle
            var wincc = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "WinCc", pageS);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "WinCcSelectEngineeringSystem", wincc,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "WinCcAlreadyInUse", wincc,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WinCcCurrentSoftware", wincc,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WinCcCurrentVersion", wincc,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WinCcCurrentEdition", wincc,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "WinCcDeliveryType", wincc,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "WinCcLicenseCount", wincc,
                ModelInitializer, DefaultValues.MinValueForLicenseCount, DefaultValues.MaxValueForLicenseCount, false);
        }

        /// <summary>
        /// Add all options of the system tab in the result structure.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="root">Parent element that the new nodes are going to be children of.</param>
        private void CreateSystemPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var pageS = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "System", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Control", pageS,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Periphery", pageS,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PeripheryOutside", pageS,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "Communication", pageS,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "AsInterface", pageS,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Failsafe", pageS,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ChooseSoftware", pageS,
                ModelInitializer, false);
            // The system MaxWidth uses the same 200..2000 range as UnitMaxWidth, so the value
            // copied into a new unit stays in range.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "MaxWidth", pageS,
                ModelInitializer, DefaultValues.MinValueForMaxWidth, DefaultValues.MaxValueForMaxWidth, false);
            // Reserve ranges from 0 to 100 and matches the UnitReserve range it is copied into.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Reserve", pageS,
                ModelInitializer, DefaultValues.MinValueForReserve, DefaultValues.MaxValueForReserve, false);
        }

        /// <summary>
        /// Retrieve the default element count for the result page lists as an integer.
        /// </summary>
        public int GetDefaultElementCount()
        {
            // Used by ClearList. Changing this value changes how many elements a cleared list
            // keeps.
            return 0;
        }

        /// <summary>
        /// Create new triggered Actions.
        /// </summary>
        /// <param name="service">The configurator service.</param>
        /// <returns>Triggered Actions defined in this file.</returns>
        private IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper service)
        {
            // populate root element with data if a system gets opened
            yield return new PopulateRootModel(service);

            // Number of connections change:
            // Set default system reserve for every power supply
            yield return new SystemCommunication(service);
            yield return new CreateDefaultUnit(service, ModelInitializer);

            // Panel Change triggers:
            // Change panel type
            // Change panel cable
            // Change panel position
            yield return new InitializePanelOptions(service);

            // Change decentral modules unit Max Width
            yield return new DecentralModulesOverrideUnitMaxWidth(service);
     
            // Change decentral modules unit module distance and unit reserve
            yield return new DecentralModulesOverrideUnitReserve(service);

            // Override the default panel type
            yield return new OverrideDefaultPanelType(service);

            // Set central modules front plug visibility
            yield return new CentralModulesFrontPlugVisibility(service);

            // ModuleType change triggers:
            // Change module scope list based on moduleType
            // Change module Mlfb list based on moduleType and moduleScope
            // Change 'Count' label, visibility of 'Count' and 'Count 2' option
            yield return new SetAvailableModuleScopes(service);
            yield return new CentralModulesModuleTypes(service);
            yield return new CentralModulesMlfbs(service);
            yield return new DecentralModulesInsideModuleTypes(service);
            yield return new DecentralModulesOutsideModuleTypes(service);

            // ModuleScope change triggers:
            // Change module Mlfb list based on moduleType and moduleScope
            yield return new DecentralModulesInsideMlfbs(service);
            yield return new DecentralModulesInsideNoProfinetIrtSupport(service);
            yield return new DecentralModulesOutsideMlfbs(service);

            // IoType change trigger:
            // Change 'Count' and 'Count 2' option 
            yield return new DecentralModulesModuleDistances(service);
            yield return new DecentralModulesConnectionTypes(service);
            yield return new DecentralModulesTemperatureOptionVisibility(service);
            yield return new DecentralModulesMinLoadGroupsVisibility(service);
            yield return new DecentralModulesFrontPlugVisibility(service);
            yield return new Count2OptionVisibility(service);

            // additional selection visibility
            yield return new CentralModuleSelectionVisibility(service);
            yield return new DecentralModuleInsideSelectionVisibility(service);
            yield return new DecentralModuleOutsideSelectionVisibility(service);

            // Unit change triggers:
            // Change 'Connect to unit' option visibility based on unit position
            // Change 'Unit to connect to' option visibility based on unit position
            // Change 'Unit to connect to' option visibility based on 'Connect to unit' value
            yield return new CreateDefaultUnitName(service);
            yield return new SetUnitToConnectTo(service);
            yield return new ConnectToUnitVisibilityAndValues(service);

            // Change unit factor option for cpu/im
            yield return new HideUnitFactor(service);

            // Change option trigger:
            // Change content of asinterface section visibility based on AsiSystem value 
            yield return new EnableAsInterfaceOption(service);
            yield return new SetAsiCompositionToConnectTo(service);
            yield return new AsiCompositionToConnectToVisibilityAndValues(service);

            // Change panel trigger:
            // Change panel visibility from 'Placement'-Option value 
            // Change panel Mlfb visibility based on panel placement and panel type
            // Change panel Mlfb visibility based on panel type
            yield return new PanelOptionVisibility(service);
            yield return new PanelMlfbs(service);

            // Change cpu trigger:
            // Change cpu Mlfb lists
            yield return new CpuImCpuMlfbs(service);

            // Change software controller trigger:
            // Change software controller Mlfb lists
            yield return new CpuImSoftwareControllerMlfbs(service);
            yield return new CpuImSoftwareControllerIpcDesignType(service);

            // Change memory card trigger:
            // Change memory card Mlfb lists
            yield return new CpuImMemoryCardMlfbs(service);

            // Change ipc trigger:
            // Change Ipc Mlfb lists
            yield return new CpuImIpcMlfbs(service);

            // Change panel trigger:
            // Change panel mlfbs list based on panel type
            yield return new CpuImPanelPanelType(service);
            yield return new CpuImPanelConnection(service);
            yield return new CpuImPanel(service);

            // Change im count trigger:
            // Change im count list based on im count number
            // Change outside im count list based on outside im count number
            yield return new CpuImImCount(service, this);
            yield return new CpuImOutsideImCount(service, this);

            // Change im mlfb trigger:
            // Update Im Mlfb lists (inside and outside cabinet) based on im count number
            yield return new CpuImImMlfbs(service);
            yield return new CpuImImMlfbsOutside(service);

            // Change im mlfb trigger:
            // Update periphery memory card count based on im count + outside im count numbers
            yield return new CpuImPeripheryMemoryCardMlfbs(service);
            yield return new CpuImOutsidePeripheryMemoryCardMlfbs(service);

            // Common visibility triggers per page:
            // Change network page visibility based on used profibus or profinet net connections for system configurations
            // Change network page visibility based on used profibus or profinet net connections for unit configurations
            // Change power supply page visibility based on used power supplies for system configurations
            // Change power supply page visibility based on used power supplies for unit configurations
            yield return new NetworkPageVisibility(service);
            yield return new PowerSupplyPageVisibility(service);

            // Change software page visilility base on common tasks or used step7 dongles, step7 safety or wincc dongles for system configurations
            yield return new SoftwareStep7(service);
            yield return new  SoftwareStep7Safety(service);
            yield return new SoftwareWinCc(service);

            // Change cpu im page visilility base on used cpu and im units
            yield return new CpuImPageVisibility(service);

            // Change cpu im page unit names based on defined unit names of the decentral module units
            yield return new CpuImUnitNames(service);
            yield return new CpuImOutsideUnitNames(service);

            // Change as interface page visibility based on systems that supports as interfaces and the project is not a safety projects
            yield return new AsiPageVisibility(service);
            // Change software page visibility based on global option values or cpu im settings
            yield return new SoftwarePageVisibility(service);
            // Change result page visibility based on unit counts 
            yield return new ResultPageVisibility(service);

            // Change max width option visibility based on optional values 
            yield return new MaxWidthOptionVisibility(service);
            // Change default max width for ET 200Pro with warning based on optional values 
            yield return new MaxWidthEt200ProOption(service);
            // Change power supply page product line option based on used pc and used ET 200PRO
            yield return new PowerSupplyProductLineValues(service);

            // Runtime
            yield return new CpuImRtSetDeliveryForm(service);
            yield return new CpuImRtShowRuntimeOptions(service);
            yield return new CpuImRtShowDeliverForm(service);
            yield return new CpuImRtShowTagsNotification(service);

            // asi
            foreach (var triggeredAction in _asiFactory.GetTriggeredActions())
            {
                // The AS-Interface actions are passed through unchanged, after all actions of this
                // factory.
                yield return triggeredAction;
            }
        }

        /// <summary>
        /// Create a new list element for a list of the result structure with all default options.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="unit">The model to construct the view model from.</param>
        private void InitializeAsiUnit(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AsiUnitName", unit,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "AsiUnitToConnectTo", unit,
                ModelInitializer, false);
            // The two name options are added first. Anything further is left to the AS-Interface
            // factory.
            _asiFactory.InitializeUnit(model, unit);
        }

        /// <summary>
        /// Create a new list element for a list of the result structure with all default options.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="im"> The model to construct the view model from.</param>
        private void InitializeIm(IGraph model, UserSelectionConfiguratorComposition im)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ImMlfb", im,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "PeripheryMemoryCard", im,
                ModelInitializer, false);
            // Each IM gets its own runtime and energy suite options, separate from those on the
            // CpuIm page.
            AddRuntimeOptionOptionsToParent(model, im);
        }

        /// <summary>
        /// Create a new list element for a list of the result structure with all default options.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="listModel">The model of the list the new list element is to add to.</param>
        /// <param name="listElementModel"> The model to construct the view model from.</param>
        public void InitializeListElement(IGraph model, UserSelectionConfiguratorList listModel,
            UserSelectionConfiguratorListElement listElementModel)
        {
            // Same routing as in CreateNewListElementViewModel. This method and that one must
            // agree on which lists they handle, or an element would get options from one factory
            // and a view model from the other.
            if (IsAsiOption(model, listModel))
            {
                _asiFactory.InitializeListElement(model, listModel, listElementModel);
                return;
            }

            // Both decentral pages create a list named "Units" and reuse the same option names.
            // One case therefore serves units inside and outside the cabinet, and the page is told
            // apart later in InitializeUnitOptions.
            switch (listModel.Name)
            {
                case "Units":
                    InitializeUnit(model, listElementModel);
                    break;

                case "Ims":
                case "OutsideIms":
                    InitializeIm(model, listElementModel);
                    break;

                // Central Modules, Decentral Modules Inside, Decentral Modules Outside
                case "UnitModules":
                case "Modules":
                    InitializeModuleRow(model, listElementModel);
                    break;
                
                case "AsiUnits":
                    InitializeAsiUnit(model, listElementModel);
                    break;

                default:
                    // Thrown for a list name that has no initializer here. The element is left
                    // without options.
                    throw new PlantConfiguratorException("Tried to create list element for unknown list type.");
            }
        }

        /// <summary>
        /// Create a new list element for a list of the result structure with all default options.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="moduleRow">The model to construct the view model from.</param>
        private void InitializeModuleRow(IGraph model, UserSelectionConfiguratorComposition moduleRow)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ModuleScope", moduleRow,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "IoType", moduleRow,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ModuleMlfb", moduleRow,
                ModelInitializer, false);
            // Both counts range from 0 to 9999 and reset to 0.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "SignalCount", moduleRow,
                ModelInitializer, DefaultValues.MinValueForSignalCount, DefaultValues.MaxValueForSignalCount, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "Count2", moduleRow,
                ModelInitializer, DefaultValues.MinValueForSignalCount, DefaultValues.MaxValueForSignalCount, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "ConnectionType", moduleRow,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Temperature", moduleRow,
                ModelInitializer, false);
        }

        /// <summary>
        /// Create a new list element for a list of the result structure with all default options.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="unit">The model to construct the view model from.</param>
        private void InitializeUnit(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "UnitName", unit,
                ModelInitializer, false);
            // Between 1 and 100; a reset sets it to 1.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "UnitFactor", unit,
                ModelInitializer, DefaultValues.MinValueForFactor, DefaultValues.MaxValueForFactor, false);
            // The nested module list of a unit is named "UnitModules". It is handled together with
            // "Modules" when its elements are created.
            UserSelectionConfiguratorCompositionHelper.AddList(model, "UnitModules", unit, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "UnitMaxWidth", unit,
                ModelInitializer, DefaultValues.MinValueForMaxWidth, DefaultValues.MaxValueForMaxWidth, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "UnitModuleDistance", unit,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(model, "UnitReserve", unit,
                ModelInitializer, DefaultValues.MinValueForReserve, DefaultValues.MaxValueForReserve, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "ConnectToUnit", unit,
                ModelInitializer, false);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "UnitToConnectTo", unit,
                ModelInitializer, false);
            AddPanelOptions(model, unit);
            // Must stay last, because it looks up options added above.
            InitializeUnitOptions(model, unit);
        }

        /// <summary>
        /// Initializes the effected options of a new unit.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="unit">The model to construct the view model from.</param>
        private static void InitializeUnitOptions(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            // True only for units on the "DecentralModules" page. Units on
            // "DecentralModulesOutside" get false and keep the connect-to-unit options visible.
            var page = StructureHelper.GetPageOfUnit(model, unit).Name == "DecentralModules";

            // The lookups below find options by name under the unit, so this method must run after
            // InitializeUnit has added them.
            var maxWidthOption = StructureHelper.GetUnitMaxWidthOption(model, unit);
            StructureHelper.GetConnectToUnitOption(model, unit).Visible = !page;
            StructureHelper.GetUnitToConnectToOption(model, unit).Visible = !page;
            // A new unit copies the current system MaxWidth and Reserve values rather than the
            // option defaults. The System page must therefore already exist in the graph, which
            // CreateRootGraph ensures by building it first.
            maxWidthOption.Value = StructureHelper.GetSystemMaxWidth(model);
            StructureHelper.GetUnitReserveOption(model, unit).Value = StructureHelper.GetSystemReserve(model);
        }

        /// <summary>
        /// Checks if the element is part of the AS-Interface tab.
        /// </summary>
        /// <param name="model">The root node of the composition graph.</param>
        /// <param name="element">The element to check.</param>
        /// <returns></returns>
        private static bool IsAsiOption(IGraph model, UserSelectionConfiguratorBusinessObject element)
        {
            // Walks the incoming edges breadth-first from the element and reports true if any node
            // reached is named "AsiUnits". Any option at any depth below the AS-Interface unit
            // list therefore counts as an AS-Interface option.
            return Search<IGraph, INode, IEdge>.BreathFirst.IncomingNodes(model, element, null)
                .OfType<UserSelectionConfiguratorBusinessObject>()
                .Any(n => n.Name == "AsiUnits");
        }
    }
}
