/*
 * Builds the page graph of the plant configurator and supplies the actions that react to option
 * changes in it. The constructor receives five chooser view models and the wizard service, and
 * creates one model initializer. CreateRootGraph builds a fresh graph whose root holds a global
 * settings composition, five device compositions and a result composition, and every option in it
 * gets that same initializer. TriggeredActions passes the same choosers and service to the actions
 * it yields, and ArticleActions yields nothing.
 */
using System.Collections.Generic;

using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global;
using Cyravex.Base.Services;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core
{
    internal class SiriusPlantConfiguratorFactory : IUserSelectionConfiguratorFactory
    {
        #region Fields

        /// <summary>
        /// The five chooser view models are injected once and handed on to the triggered actions.
        /// Each action class takes the subset it needs; for example, the connector action gets only
        /// the two overload relay choosers.
        /// </summary>
        private readonly ChooseMainModuleViewModel _combinationChooser;
        /// <summary>
        /// The wizard service goes to every yielded action except InitializeGlobalSettingsValue and
        /// GlobalSettingsWorkflow, which are built without it.
        /// </summary>
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly ChooseMainModuleViewModel _contactorChooser;
        private readonly ChooseMainModuleViewModel _electronicOverloadRelayChooser;
        private readonly ChooseMainModuleViewModel _motorStarterProtectorChooser;
        private readonly ChooseMainModuleViewModel _thermalOverloadRelayChooser;

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor only stores its arguments and creates the initializer. No graph is built
        /// here, so CreateRootGraph has to be called to get a model.
        /// </summary>
        public SiriusPlantConfiguratorFactory(ChooseMainModuleViewModel contactorChooser,
            ChooseMainModuleViewModel motorStarterProtectorChooser,
            ChooseMainModuleViewModel electronicOverloadRelayChooser,
            ChooseMainModuleViewModel thermalOverloadRelayChooser,
            ChooseMainModuleViewModel combinationChooser,
            IConfigurationWizardService configurationWizardService)
        {
            _contactorChooser = contactorChooser;
            _motorStarterProtectorChooser = motorStarterProtectorChooser;
            _electronicOverloadRelayChooser = electronicOverloadRelayChooser;
            _thermalOverloadRelayChooser = thermalOverloadRelayChooser;
            _configurationWizardService = configurationWizardService;
            _combinationChooser = combinationChooser;
            // There is one initializer instance per factory, and CreateRootGraph passes it to
            // every option it adds, so all options of a graph share it.
            ModelInitializer = new SiriusPlantModelInitializer();
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// This is an iterator whose only statement is yield break, so callers always get an empty
        /// sequence.
        /// </summary>
        public IEnumerable<IArticleAction> ArticleActions
        {
            get
            {
                yield break;
            }
        }

        public IModelInitializer ModelInitializer { get; }

        /// <summary>
        /// Because this is an iterator, each enumeration creates new action objects, thirteen in
        /// all, in the order below. The actions built in one pass all share the choosers and the
        /// service held by this factory.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions
        {
            get
            {
                // The six option-changed actions from here through the connection type one all
                // take the same five choosers plus the wizard service, in the same argument order.
                yield return new GlobalCategoryAndVoltageOptionChanged(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser,
                    _configurationWizardService);
                yield return new GlobalCurrentOptionChanged(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser,
                    _configurationWizardService);
                yield return new GlobalPowerOptionChanged(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser,
                    _configurationWizardService);
                yield return new GlobalControlSupplyVoltageTypeOptionChanged(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser,
                    _configurationWizardService);
                yield return new GlobalControlSupplyVoltageOptionChanged(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser,
                    _configurationWizardService);
                yield return new GlobalConnectionTypeOptionChanged(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser,
                    _configurationWizardService);
                // GlobalConnectorOptionChanged gets only the electronic and thermal overload relay
                // choosers. The two actions after it take the service first and then a single
                // chooser.
                yield return new GlobalConnectorOptionChanged(_electronicOverloadRelayChooser, _thermalOverloadRelayChooser, _configurationWizardService);
                yield return new GlobalOverloadRelayTypeOptionChanged(_configurationWizardService, _motorStarterProtectorChooser);
                yield return new GlobalFeederTypeOrPreassembledOptionChanged(_configurationWizardService, _contactorChooser);
                // The argument order here differs from the other actions: the service comes first,
                // and the thermal chooser comes before the electronic one. Swapping those two
                // arguments would still compile but hand over the wrong view model.
                yield return new InitializeDefaultValues(_configurationWizardService,
                    _contactorChooser,
                    _motorStarterProtectorChooser,
                    _thermalOverloadRelayChooser,
                    _electronicOverloadRelayChooser,
                    _combinationChooser);
                yield return new InitializeGlobalSettingsValue(_contactorChooser,
                    _motorStarterProtectorChooser,
                    _electronicOverloadRelayChooser,
                    _thermalOverloadRelayChooser,
                    _combinationChooser);
                yield return new GlobalSettingsWorkflow();
                yield return new PagesVisibilityWorkflow(_configurationWizardService, _combinationChooser);
            }
        }

        /// <summary>
        /// Returns a new graph on each call. Pages are added under one root composition named
        /// SiriusPlantConfigurator, in this order: global settings, contactor, combination, motor
        /// circuit breaker, electronic overload relay, thermal overload relay, result.
        /// </summary>
        public IGraph CreateRootGraph()
        {
            IGraph model = new GraphFactory().CreateGraph();
            // The flag is set before any composition is added, so it is already on while every
            // page below is created.
            model.RaiseAggregatesObjectChanged = true;

            UserSelectionConfiguratorComposition root = UserSelectionConfiguratorCompositionHelper.AddRoot(model, "SiriusPlantConfigurator");

            CreateGlobalSettingsPage(model, root);
            CreateContactorPage(model, root);
            CreateCombinationPage(model, root);
            CreateMotorCircuitBreakerPage(model, root);
            CreateElectricOverloadRelayPage(model, root);
            CreateThermalOverloadRelayPage(model, root);
            CreateResultPage(model, root);

            return model;
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Each device page is a composition holding a single string option named GraphPathValues.
        /// The control supply voltage actions fetch this option through the page's structure helper
        /// and write Cat values into it for the contactor and combination pages.
        /// </summary>
        private void CreateCombinationPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition combination = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Combination", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GraphPathValues", combination, ModelInitializer);
        }

        /// <summary>
        /// The contactor page's GraphPathValues option is the one both control supply voltage
        /// actions clear when their global option has no value.
        /// </summary>
        private void CreateContactorPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition contactor = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Contactor", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GraphPathValues", contactor, ModelInitializer);
        }

        /// <summary>
        /// Adds the composition under the name ElectronicOverloadRelay, with the same single
        /// GraphPathValues option as the other device pages.
        /// </summary>
        private void CreateElectricOverloadRelayPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition electronicOverloadRelay = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ElectronicOverloadRelay", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GraphPathValues", electronicOverloadRelay, ModelInitializer);
        }

        /// <summary>
        /// Holds ten global options. The first six are added through the product's StructureHelper
        /// with a trailing true. LoadFeederType is added through the engine helper with true,
        /// OverloadRelayType without that flag, and Preassembled and Connector as bool options.
        /// </summary>
        private void CreateGlobalSettingsPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition parametrization = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "GlobalSettings", root);
            StructureHelper.AddOptionString(model, "CategoryAndVoltage", parametrization, ModelInitializer, true);
            StructureHelper.AddOptionString(model, "Current", parametrization, ModelInitializer, true);
            StructureHelper.AddOptionString(model, "Power", parametrization, ModelInitializer, true);
            // The Triggers lists of the control supply voltage actions repeat the names
            // ControlSupplyVoltageType and ControlSupplyVoltage, and those actions read these
            // options back through GlobalSettingsStructureHelper as Cat optional strings. The
            // names here and in those actions have to change together.
            StructureHelper.AddOptionString(model, "ControlSupplyVoltageType", parametrization, ModelInitializer, true);
            StructureHelper.AddOptionString(model, "ControlSupplyVoltage", parametrization, ModelInitializer, true);
            StructureHelper.AddOptionString(model, "ConnectionType", parametrization, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "LoadFeederType", parametrization, ModelInitializer, true);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Preassembled", parametrization, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "OverloadRelayType", parametrization, ModelInitializer);
            UserSelectionConfiguratorCompositionHelper.AddOptionBool(model, "Connector", parametrization, ModelInitializer);
        }

        private void CreateMotorCircuitBreakerPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition motorCircuitBreaker = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "MotorCircuitBreaker", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GraphPathValues", motorCircuitBreaker, ModelInitializer);
        }
        /// <summary>
        /// The result page is an empty composition with no options of its own.
        /// </summary>
        private void CreateResultPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ResultPage", root);
        }

        private void CreateThermalOverloadRelayPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorComposition thermalOverloadRelay = UserSelectionConfiguratorCompositionHelper.AddComposition(model, "ThermalOverloadRelay", root);
            UserSelectionConfiguratorCompositionHelper.AddOptionString(model, "GraphPathValues", thermalOverloadRelay, ModelInitializer);
        }

        #endregion
    }
}
