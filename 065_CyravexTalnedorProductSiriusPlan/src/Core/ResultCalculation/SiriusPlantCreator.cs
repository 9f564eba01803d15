/*
 * Turns the configurator's current choices into devices in the result solution graph and records a
 * warning for each device that cannot be placed. CreatePlantDevices runs five creators in a fixed
 * order: contactor, load feeder, motor starter protector, electronic overload relay, thermal
 * overload relay. Each creator acts only when its page in the configurator model is visible.
 * CreateDevice takes the first article offered by the device's chooser view model, checks it
 * against the global voltage settings for some device types, then adds the device, an optional
 * connector and an optional auxiliary switch through a device factory. The connector lookup reads
 * the motor starter protector and the contactor or load feeder articles back out of the result
 * graph, so those devices must already be created when it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Newtonsoft.Json;
using static Cyravex.Talnedor.Product.SiriusPlantConfigurator.Properties.Resources;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.ResultCalculation
{
    /// <summary>
    /// Generates result from configurator model and adds Sirius elements to result solution graph
    /// </summary>
    public class SiriusPlantCreator
    {
        #region Constants

        /// <summary>
        /// Program-text keys resolved through GetProgramText; the first is used as a format string
        /// with four arguments (contactor size, protector size, contactor connection, protector
        /// connection), the MaxCurrent one with two (actual current and permitted maximum).
        /// </summary>
        private const string ConnectorCalculationError = "SiriusPlantConfigurator.ConnectorCalculationError";
        private const string ConnectorCalculationErrorMaxCurrent = "SiriusPlantConfigurator.ConnectorCalculationError.MaxCurrent";

        /// <summary>
        /// Keys for the warning written when a device type yields no usable article;
        /// NoLoadFeederFound is the fallback for load feeders whose combination type is not
        /// recognised.
        /// </summary>
        private const string NoDirectStarterFound = "SiriusPlantConfigurator.NoDirectStarterFound";
        private const string NoReversingStarterFound = "SiriusPlantConfigurator.NoReversingStarterFound";
        private const string NoReversingCombinationFound = "SiriusPlantConfigurator.NoReversingCombinationFound";
        private const string NoStarTriangleFound = "SiriusPlantConfigurator.NoStarTriangleFound";
        private const string NoLoadFeederFound = "SiriusPlantConfigurator.NoLoadFeederFound";
        private const string NoContactorFound = "SiriusPlantConfigurator.NoContactorFound";
        private const string NoMotorStarterProtectorFound = "SiriusPlantConfigurator.NoMotorStarterProtectorFound";
        private const string NoRelayFound = "SiriusPlantConfigurator.NoRelayFound";

        #endregion

        #region Fields

        /// <summary>
        /// Configurator model graph that the structure helpers query for page visibility and global
        /// settings such as control voltage, load feeder type and connector option.
        /// </summary>
        private readonly IGraph _actualModel;

        private readonly ISet<string> _errorMessages;

        private readonly Project _mainProject;

        /// <summary>
        /// Graph the devices are written into; it is also read back to find devices created earlier
        /// in the same run.
        /// </summary>
        private readonly ISolutionGraph _resultSolutionGraph;

        private readonly ServiceWrapperBase _serviceWrapper;

        private readonly SiriusPlantValueObject _siriusPlantValueObject;

        /// <summary>
        /// Shared with the caller, so warnings added here reach the caller; being a set, an
        /// identical warning text is kept only once.
        /// </summary>
        private readonly ISet<string> _warningMessages;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Only stores references; the message sets are filled in place rather than replaced.
        /// </summary>
        public SiriusPlantCreator(ServiceWrapperBase serviceWrapper, SiriusPlantValueObject siriusPlantValueObject, ISolutionGraph resultSolutionGraph, Project mainProject, IGraph actualModel, ISet<string> errorMessages, ISet<string> warningMessages)
        {
            _errorMessages = errorMessages;
            _warningMessages = warningMessages;
            _serviceWrapper = serviceWrapper;
            _siriusPlantValueObject = siriusPlantValueObject;
            _resultSolutionGraph = resultSolutionGraph;
            _mainProject = mainProject;
            _actualModel = actualModel;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Adds an auxiliary switch only when the chooser asks for at least one NO contact, NC
        /// contact or switcher for this article; with all three counts zero, nothing is added.
        /// </summary>
        private void AddAuxiliarySwitch(ChooseMainModuleViewModel chooserViewModel, OptionValueViewModelBase article, IDeviceFactory factory)
        {
            if (article == null || chooserViewModel == null)
                return;
            
            var mainModuleNoContactsSelectionData = chooserViewModel.GetRequiredCount(article.Name, 
                chooserViewModel.NumberNoContactsOption, 
                chooserViewModel.Model.MainModuleNoContactsPropertyKey);

            var mainModuleNcContactsSelectionData = chooserViewModel.GetRequiredCount(article.Name, 
                chooserViewModel.NumberNcContactsOption, 
                chooserViewModel.Model.MainModuleNcContactsPropertyKey);

            var mainModuleSwitchersSelectionData = chooserViewModel.GetRequiredCount(article.Name,
                chooserViewModel.NumberSwitchersOption,
                chooserViewModel.Model.MainModuleSwitchersPropertyKey);

            if (mainModuleNoContactsSelectionData == 0 &&  mainModuleNcContactsSelectionData == 0 && mainModuleSwitchersSelectionData == 0)
                return;

            // A separate chooser for the auxiliary switch is built from the requested counts and
            // refreshed before GetOptimalAuxiliarySwitch reads its Articles.
            var auxiliarySwitchViewModel = new ChooseAuxiliarySwitchViewModel(
                chooserViewModel.Core, 
                _serviceWrapper.ConfigurationWizardService,
                _serviceWrapper.ProductService,
                _serviceWrapper.PopupService,
                article.Name,
                mainModuleNoContactsSelectionData,
                mainModuleNcContactsSelectionData, 
                mainModuleSwitchersSelectionData);
            auxiliarySwitchViewModel.Refresh();
            
            var auxiliarySwitch = GetOptimalAuxiliarySwitch(auxiliarySwitchViewModel, chooserViewModel);
            if (auxiliarySwitch == null)
                return;

            auxiliarySwitch.Selected = true;

            // Slot choice falls back in three steps: first an accessory slot that has no MLFB yet
            // and is among the main article's allowed slots, then the first slot named like the
            // first allowed slot even if occupied, then the chooser's TargetSlot.
            var slots = chooserViewModel.Core.Model.GetAccessorySlots().ToList();
            var slot = slots.FirstOrDefault(candidate => AuxiliarySwitchIsInSlotAllowed(auxiliarySwitchViewModel.Core, auxiliarySwitchViewModel.MainArticleData, candidate));
            if (null == slot)
                slot = slots.FirstOrDefault(s => auxiliarySwitchViewModel.Core.Model.GetSlotName(s) == auxiliarySwitchViewModel.MainArticleData.Slots.First());
            if (null == slot)
                slot = auxiliarySwitchViewModel.TargetSlot;
            
            // A switch without a name cannot be ordered, so nothing is added to the factory.
            if(string.IsNullOrEmpty(auxiliarySwitch.Name))
                return;

            factory.AddAuxiliarySwitch(auxiliarySwitch.Name, slot.Name);
        }

        /// <summary>
        /// Always records the general connector warning; a second warning naming the current limit
        /// follows only when IsConnectorPermitted has set MaxCurrent below the configured current.
        /// </summary>
        private void AddConnectorWarning(ConnectorSearchObject searchObject)
        {
            var error = _serviceWrapper.GetProgramText(ConnectorCalculationError);
            _warningMessages.Add(string.Format(
                error,
                searchObject.ContactorSize,
                searchObject.ProtectorSize,
                searchObject.ContactorConnection,
                searchObject.ProtectorConnection));

            // The current option is converted to a unit value so it can be compared with
            // MaxCurrent, for example 40 A against a 32 A limit, giving both warnings.
            var currentInAmpere = searchObject.CurrentOption.Value.As(null);

            if (searchObject.MaxCurrent != null && 
                !searchObject.MaxCurrent.IsNull && 
                searchObject.MaxCurrent < currentInAmpere)
            {
                error = _serviceWrapper.GetProgramText(ConnectorCalculationErrorMaxCurrent);
                _warningMessages.Add(string.Format(
                    error,
                    currentInAmpere.AsDisplayValue(null, true),
                    searchObject.MaxCurrent.AsDisplayValue(null, true)));
            }
        }

        /// <summary>
        /// A slot qualifies only if it is still empty (its MLFB option has no value) and its name
        /// is one of the slots the accessory allows.
        /// </summary>
        private static bool AuxiliarySwitchIsInSlotAllowed(IUserSelectionConfiguratorCore core ,ArticleSelectionData accessory, UserSelectionConfiguratorComposition slot)
        {
            var accessoryMlfb = core.Model.GetMlfbOption(slot);
            var slotName = core.Model.GetSlotName(slot);
            return !accessoryMlfb.HasValue && accessory.Slots.Contains(slotName);
        }

        /// <summary>
        /// A null search object (a required article missing from the graph) ends the method without
        /// a warning; an over-current or an unmatched connector table lookup records a connector
        /// warning instead of adding an accessory.
        /// </summary>
        private void CreateConnector(IDeviceFactory factory, Article connector)
        {
            var searchObject = GetSearchObject();
            if (!IsConnectorPermitted(searchObject))
            {
                if (searchObject != null)
                    AddConnectorWarning(searchObject);
                return;
            }

            var mlfb = GetConnectorMlfb(searchObject);
            // GetConnectorMlfb returns an empty string when no connector matches, which falls
            // through to the warning.
            if (mlfb != string.Empty)
            {
                factory.AddAccessories(connector, mlfb.Yield());
                return;
            }
            AddConnectorWarning(searchObject);
        }

        private void CreateContactorDevice()
        {
            if (ContactorStructureHelper.GetPage(_actualModel).Visible)
                CreateDevice(_siriusPlantValueObject.Contactor, "Contactor");
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the warning is written when there is no
        /// article, or when the article needs validation and fails it.
        /// </summary>
        private void CreateDevice(ChooseMainModuleViewModel chooseViewModel, string deviceType)
        {
            var optimalArticle = GetOptimalArticle(chooseViewModel, deviceType);
            
            if (optimalArticle == null ||
                ShouldValidateArticle(deviceType, optimalArticle.Name) &&
                !DoesArticleMatchWithGlobalSettings(deviceType, optimalArticle.Name))
            {
                WriteWarning(chooseViewModel, deviceType);
                return;
            }
            
            // The device type name is localised for the current culture before the device is
            // created; the device must exist before AddArticle attaches the article.
            var factory = _serviceWrapper.DeviceFactoryService.GetFactory(deviceType, _resultSolutionGraph);
            var deviceTypeName = _serviceWrapper.ProductService.GetText(deviceType, _serviceWrapper.LocaleAppComponent.CurrentCulture);

            factory.CreateDevice(_mainProject, deviceTypeName);
            var createdArticle = factory.AddArticle(optimalArticle.Name);

            // The connector is looked up after AddArticle, since GetSearchObject reads the
            // just-added motor starter protector article back from the graph.
            if (ShouldCreateConnector(deviceType))
                CreateConnector(factory, createdArticle);
            AddAuxiliarySwitch(chooseViewModel, optimalArticle, factory);
        }

        private void CreateElectronicOverloadRelayDevice()
        {
            if (ElectronicOverloadRelayStructureHelper.GetPage(_actualModel).Visible)
                CreateDevice(_siriusPlantValueObject.ElectronicOverloadRelay, "ElectronicOverloadRelay");
        }

        private void CreateLoadFeederDevice()
        {
            if (CombinationStructureHelper.GetPage(_actualModel).Visible)
                CreateDevice(_siriusPlantValueObject.LoadFeeder, "LoadFeeder");
        }

        private void CreateMotorStarterProtectorDevice()
        {
            if (MotorCircuitBreakerStructureHelper.GetPage(_actualModel).Visible)
                CreateDevice(_siriusPlantValueObject.MotorStarterProtector, "MotorStarterProtector");
        }

        /// <summary>
        /// Cancellation is checked only between steps, so a device creation already started always
        /// completes. The order matters: contactor and load feeder must precede the motor starter
        /// protector, whose connector lookup reads them.
        /// </summary>
        public void CreatePlantDevices(BackgroundWorker worker)
        {
            CreateContactorDevice();
            if (worker.CancellationPending)
                return;
            
            CreateLoadFeederDevice();
            if (worker.CancellationPending)
                return;
            
            CreateMotorStarterProtectorDevice();
            if (worker.CancellationPending)
                return;
            
            CreateElectronicOverloadRelayDevice();
            if (worker.CancellationPending)
                return;
            
            CreateThermalOverloadRelayDevice();
        }

        /// <summary>
        /// Same sequence as the cancellable overload, without checks between steps.
        /// </summary>
        public void CreatePlantDevices()
        {
            CreateContactorDevice();
            CreateLoadFeederDevice();
            CreateMotorStarterProtectorDevice();
            CreateElectronicOverloadRelayDevice();
            CreateThermalOverloadRelayDevice();
        }

        private void CreateThermalOverloadRelayDevice()
        {
            if (ThermalOverloadRelayStructureHelper.GetPage(_actualModel).Visible)
                CreateDevice(_siriusPlantValueObject.ThermalOverloadRelay, "ThermalOverloadRelay");
        }

        /// <summary>
        /// Compares the global control circuit voltage with product properties of the article:
        /// motor starter protectors pass when it lies in the inclusive min..max range, load feeders
        /// need an exact match, and every other type passes.
        /// </summary>
        private bool DoesArticleMatchWithGlobalSettings(string deviceType, string articleMlfb)
        {
            var controlCircuitVoltage = GlobalSettingsStructureHelper.GetCurrentOption(_actualModel).Value.As(null);
            var mainControlCircuitVoltage = _serviceWrapper.ProductService.GetPropertyValueById(articleMlfb, "PMD_AAG649_001_000");

            switch (deviceType)
            {
                case "MotorStarterProtector":
                    var min = _serviceWrapper.ProductService.GetPropertyValueById(articleMlfb, "PMD_AAE928_001_000");
                    var max = _serviceWrapper.ProductService.GetPropertyValueById(articleMlfb, "PMD_AAG160_001_000");

                    return min <= controlCircuitVoltage && controlCircuitVoltage <= max;
                case "LoadFeeder":
                    return mainControlCircuitVoltage == controlCircuitVoltage;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Picks the warning from the selected value of the combination-type option; if the option
        /// is absent the null-conditional yields null and the default text is used. SingleOrDefault
        /// throws if that option appears more than once.
        /// </summary>
        private string GetCombinationWarningText(ChooseMainModuleViewModel chooseViewModel)
        {
            switch(((ListOptionBaseViewModel)chooseViewModel.Options.SingleOrDefault(opt => opt.Option.Id == "H9JDAh7RcywkESLi"))?.SelectedOptionValue.OptionValue.Id)
            {
                case "hKTcQe3tFTXLknsU":
                    return _serviceWrapper.GetProgramText(NoDirectStarterFound);
                case "uKDHlBj2Co2RgepL":
                    return _serviceWrapper.GetProgramText(NoReversingStarterFound);
                case "tpndDa42hyt1DcfL":
                    return _serviceWrapper.GetProgramText(NoReversingCombinationFound);
                case "7TpHeCAhCNnWppco":
                    return _serviceWrapper.GetProgramText(NoStarTriangleFound);
                default:
                    return _serviceWrapper.GetProgramText(NoLoadFeederFound);
            }
        }

        /// <summary>
        /// Deserialises the connector table on every call and picks the matching connector; no
        /// match gives an empty string rather than null.
        /// </summary>
        private string GetConnectorMlfb(ConnectorSearchObject searchObject)
        {
            var connectors = LoadSiriusConnectors();
            var connector = connectors.GetRightConnector(searchObject);

            return connector?.Mlfb ?? string.Empty;
        }

        /// <summary>
        /// Returns the ordered Module article of the motor starter protector device;
        /// SingleOrDefault throws if more than one device or article matches.
        /// </summary>
        private Article GetMotorStarterProtectorArticle(List<Device> allDevices)
        {
            var motorStarterProtectorDevice = allDevices.SingleOrDefault(d => d.DeviceTypeId == "MotorStarterProtector");
            return _resultSolutionGraph.GetArticles<Article>(motorStarterProtectorDevice).SingleOrDefault(article => article.IsOrder && article.Type == "Module");
        }

        /// <summary>
        /// The first article the chooser lists is taken as the optimal one; null when the chooser
        /// is missing or lists nothing.
        /// </summary>
        private static OptionValueViewModelBase GetOptimalArticle(ChooseMainModuleViewModel chooseViewModel, string deviceType)
        {
            if (chooseViewModel == null)
                return null;

            return chooseViewModel.Articles.FirstOrDefault();
        }

        /// <summary>
        /// Same rule for auxiliary switches: the first listed article, or null.
        /// </summary>
        private static OptionValueViewModelBase GetOptimalAuxiliarySwitch(ChooseAuxiliarySwitchViewModel chooseAuxiliarySwitchViewModel, ChooseMainModuleViewModel chooserViewModel)
        {
            return chooseAuxiliarySwitchViewModel.Articles.FirstOrDefault();
        }

        /// <summary>
        /// Only direct children of the solution are searched for devices. Returns null unless both
        /// the motor starter protector article and the contactor or load feeder article exist.
        /// </summary>
        private ConnectorSearchObject GetSearchObject()
        {
            var allDevices = _resultSolutionGraph.GetChildren<Device>(_resultSolutionGraph.GetSolution()).ToList();
            var motorStarterProtectorArticle = GetMotorStarterProtectorArticle(allDevices);
            var siriusArticle = GetSiriusArticle(allDevices);
            if (motorStarterProtectorArticle == null || siriusArticle == null)
                return null;

            // The current settings come from the motor starter protector, phases and a further
            // value from the Sirius article; the two reads with the same property id are taken
            // from different articles. All four are passed as strings in this order with the two
            // global voltage options.
            var currentSetting = _serviceWrapper.ProductService.GetPropertyValueById(motorStarterProtectorArticle?.Mlfb, "PMD_AAA381_001_000");
            var currentSettingMax = _serviceWrapper.ProductService.GetPropertyValueById(motorStarterProtectorArticle?.Mlfb, "PMD_AAD322_001_000");
            var phases = _serviceWrapper.ProductService.GetPropertyValueById(siriusArticle?.Mlfb, "PMD_AAB109_001_000");
            var controlCircuitVoltageSiriusArticle = _serviceWrapper.ProductService.GetPropertyValueById(siriusArticle?.Mlfb, "PMD_AAD322_001_000");
            var controlSupplyVoltageType = GlobalSettingsStructureHelper.GetControlSupplyVoltageTypeOption(_actualModel);
            var controlSupplyVoltageGlobal = GlobalSettingsStructureHelper.GetCurrentOption(_actualModel);


            return new ConnectorSearchObject(
                controlCircuitVoltageSiriusArticle.AsString(null),
                currentSettingMax.AsString(null), 
                phases.AsString(null), 
                currentSetting.AsString(null),
                controlSupplyVoltageType,
                controlSupplyVoltageGlobal);
        }

        /// <summary>
        /// Which device supplies the article depends on the global load feeder type: turning switch
        /// reads the load feeder, direct reads the contactor. With no type set the result is null,
        /// so no connector is searched; an unknown value throws.
        /// </summary>
        private Article GetSiriusArticle(List<Device> allDevices)
        {
            Article siriusArticle = null;

            var loadFeederType = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(_actualModel);
            if (loadFeederType.HasValue)
            {
                switch (loadFeederType.Value)
                {
                    case "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_TurningSwitch":
                        var loadfeederDevice = allDevices.SingleOrDefault(d => d.DeviceTypeId == "LoadFeeder");
                        siriusArticle = _resultSolutionGraph.GetArticles<Article>(loadfeederDevice)
                                            .SingleOrDefault(article =>
                                                article.IsOrder && article.Type == "Module");
                        break;
                    case "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_Direct":
                        var contactorDevice = allDevices.SingleOrDefault(d => d.DeviceTypeId == "Contactor");
                        siriusArticle = _resultSolutionGraph.GetArticles<Article>(contactorDevice)
                                            .SingleOrDefault(article =>
                                                article.IsOrder && article.Type == "Module");
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(loadFeederType.Value));
                }
            }
            return siriusArticle;
        }

        /// <summary>
        /// Unknown device types return an empty string, which WriteWarning then skips.
        /// </summary>
        private string GetWarningText(string deviceType, ChooseMainModuleViewModel chooseViewModel)
        {
            switch (deviceType)
            {
                case "Contactor":
                    return _serviceWrapper.GetProgramText(NoContactorFound);
                case "MotorStarterProtector":
                    return _serviceWrapper.GetProgramText(NoMotorStarterProtectorFound);
                case "ThermalOverloadRelay":
                case "ElectronicOverloadRelay":
                    return _serviceWrapper.GetProgramText(NoRelayFound);
                case "LoadFeeder":
                    return GetCombinationWarningText(chooseViewModel);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Also sets MaxCurrent on the search object when refusing, for AddConnectorWarning to
        /// report. Sizes S0/S00 on either side mark it small; it is also checked as larger when not
        /// small or when either side is S2. Example: S0 with S2 at 40 A fails the 32 A limit; S3
        /// with S3 at 50 A passes the 65 A limit, at 70 A fails it.
        /// </summary>
        private bool IsConnectorPermitted(ConnectorSearchObject searchObject)
        {
            if(searchObject == null)
                return false;

            var isSmall = SmallArticleSizes.Contains(searchObject.ContactorSize) || SmallArticleSizes.Contains(searchObject.ProtectorSize);
            var isLarger = !isSmall || BiggerArticleSizes.Contains(searchObject.ContactorSize) || BiggerArticleSizes.Contains(searchObject.ProtectorSize);
            if (isSmall && searchObject.CurrentInAmpere > MaxSmallConnectorCurrent.AsDouble())
            {
                searchObject.MaxCurrent = MaxSmallConnectorCurrent;
                return false;
            }
            if (isLarger && searchObject.CurrentInAmpere > MaxBiggerConnectorCurrent.AsDouble())
            {
                searchObject.MaxCurrent = MaxBiggerConnectorCurrent;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The connector table is JSON stored in the resources; an empty entry and a parse failure
        /// both surface as SiriusPlantConfiguratorException, the latter keeping the parser error as
        /// inner exception.
        /// </summary>
        private SiriusConnectors LoadSiriusConnectors()
        {
            var connectors = Properties.Resources.SiriusConnectors;
            if (string.IsNullOrEmpty(connectors))
                throw new SiriusPlantConfiguratorException("Sirius connectors infos is not set in resources.");
            try
            {
                return JsonConvert.DeserializeObject<SiriusConnectors>(connectors);
            }
            catch (Exception exception)
            {
                throw new SiriusPlantConfiguratorException("Sirius connectors infos could not read. Look at inner exception.", exception);
            }
        }

        /// <summary>
        /// Only motor starter protectors get a connector, and only when the connector option is
        /// visible, set and true.
        /// </summary>
        private bool ShouldCreateConnector(string deviceType)
        {
            var connectorOption = GlobalSettingsStructureHelper.GetConnectorOption(_actualModel);
            return deviceType == "MotorStarterProtector" &&
                   connectorOption.Visible && connectorOption.HasValue && connectorOption.Value;
        }

        /// <summary>
        /// Motor starter protectors are always validated; load feeders only when the article is a
        /// direct or reversing starter; all other types and other load feeder kinds are not.
        /// </summary>
        private bool ShouldValidateArticle(string deviceType, string articleMlfb)
        {
            switch (deviceType)
            {
                case "MotorStarterProtector":
                    return true;
                case "LoadFeeder":
                    var loadFeederType = Constants.GetLoadFeederType(articleMlfb);
                    if (loadFeederType == Constants.LoadFeeder.DirectStarter || loadFeederType == Constants.LoadFeeder.ReversingStarter)
                        return true;
                    break;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Blank texts are not added, so device types without a warning key add nothing.
        /// </summary>
        private void WriteWarning(ChooseMainModuleViewModel chooseViewModel, string deviceType)
        {
            var warningText = GetWarningText(deviceType, chooseViewModel);
            if (!string.IsNullOrWhiteSpace(warningText))
                _warningMessages.Add(warningText);
        }

        /// <summary>
        /// Connector current limits used by IsConnectorPermitted: 32 A for small sizes, 65 A
        /// otherwise.
        /// </summary>
        private static readonly ValueWithUnit MaxSmallConnectorCurrent = ValueWithUnit.Create(32, Unit.Ampere);
        private static readonly ValueWithUnit MaxBiggerConnectorCurrent = ValueWithUnit.Create(65, Unit.Ampere);

        /// <summary>
        /// Size codes compared with the contactor and protector sizes of the search object.
        /// </summary>
        private static readonly string[] SmallArticleSizes = { "S0", "S00" };
        private static readonly string[] BiggerArticleSizes = { "S2" };

        #endregion
    }
}
