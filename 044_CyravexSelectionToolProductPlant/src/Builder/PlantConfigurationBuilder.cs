/*
 * Collects units through AddUnit and builds their stations only when CreateDevice runs. For each
 * unit whose module set maps to a known device type, every copy goes through CreateStations: it
 * picks the head module and failsafe flag, opens a station via CreateStation, and plugs the
 * remaining modules one by one. CreateStation names the station, chooses the network type and the
 * builder class, then plugs the head; a refused head, or a module that no fresh station accepts,
 * ends the build with a PlantConfiguratorException.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Builder
{
    /// <summary>
    /// Builds the stations of a plant from units whose modules are given by order number, without
    /// the pages of the plant configurator: each copy of a unit becomes an ET 200SP, ET 200MP or
    /// S7-1500 station (see <see cref="PlantConfigurationUnit.GetDeviceType"/>), with its modules
    /// and their accessories plugged by the plant configurator's device builders. A module that no
    /// longer fits starts a further station of the unit.
    /// </summary>
    internal class PlantConfigurationBuilder : IPlantConfigurationBuilder
    {
        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IChangeTrackingService _changeTrackingService;
        private readonly ICommercialService _commercialService;
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly IDeviceFactoryService _deviceFactoryService;
        private readonly IDialogService _dialogService;
        private readonly IGroupService _groupService;
        private readonly IInfoWaitingPopUpService _infoWaitingPopUpService;
        private readonly IIpcService _ipcService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly ILogger _logger;
        private readonly IMlfbSearchService _mlfbSearchService;
        private readonly IProductApplicationService _productApplicationService;
        private readonly IProductService _productService;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly IStatisticsService _statisticsService;
        private readonly ITextAppComponent _textAppComponent;
        /// <summary>
        /// Units in the order added; never cleared, so each CreateDevice call builds every unit
        /// added so far.
        /// </summary>
        private readonly List<PlantConfigurationUnit> _units = new List<PlantConfigurationUnit>();
        private readonly IUserSelectionService _userSelectionService;

        /// <summary>
        /// Read when each station's DeviceInfo is built, so SetMaxDeviceWidth affects only stations
        /// created after the call.
        /// </summary>
        private int _maxDeviceWidth = DefaultValues.MaxWidth;

        public PlantConfigurationBuilder(IProductService productService, ILogger logger, IUserSelectionService userSelectionService,
            IChangeTrackingService changeTrackingService, ITextAppComponent textAppComponent, ILocaleAppComponent localeAppComponent,
            IAccessoryTypeService accessoryTypeService, IConfigurationWizardService configurationWizardService, IMlfbSearchService mlfbSearchService,
            IIpcService ipcService, IStatisticsService statisticsService, ICommercialService commercialService,
            IInfoWaitingPopUpService infoWaitingPopUpService, IDialogService dialogService, IGroupService groupService,
            IProductApplicationService productApplicationService, IStateMachineClientBusiness stateMachineClientBusiness,
            IDeviceFactoryService deviceFactoryService)
        {
            _productService = productService;
            _logger = logger;
            _userSelectionService = userSelectionService;
            _changeTrackingService = changeTrackingService;
            _textAppComponent = textAppComponent;
            _localeAppComponent = localeAppComponent;
            _accessoryTypeService = accessoryTypeService;
            _configurationWizardService = configurationWizardService;
            _mlfbSearchService = mlfbSearchService;
            _ipcService = ipcService;
            _statisticsService = statisticsService;
            _commercialService = commercialService;
            _infoWaitingPopUpService = infoWaitingPopUpService;
            _dialogService = dialogService;
            _groupService = groupService;
            _productApplicationService = productApplicationService;
            _stateMachineClientBusiness = stateMachineClientBusiness;
            _deviceFactoryService = deviceFactoryService;
        }

        /// <summary>
        /// The stored instance itself is returned, so whatever the caller sets on it before
        /// CreateDevice is used. A count of zero or less yields no station, since the copy loop
        /// never runs.
        /// </summary>
        public IPlantConfigurationUnit AddUnit(string name, int count)
        {
            var unit = new PlantConfigurationUnit(name, count);
            _units.Add(unit);
            return unit;
        }

        /// <summary>
        /// Creates the stations of all units in <paramref name="parentProject"/>; they are named
        /// after <paramref name="name"/>, each name made unique in the project.
        /// </summary>
        public void CreateDevice(ISolutionGraph solutionGraph, Project parentProject, string name)
        {
            // One wrapper per call binds the services to the given solution graph and is shared by
            // every station builder of that call.
            var serviceWrapper = new ServiceWrapper(_productService, _textAppComponent, _localeAppComponent, solutionGraph,
                _accessoryTypeService, _logger, _configurationWizardService, _mlfbSearchService, _ipcService, _statisticsService,
                _groupService, _productApplicationService, _stateMachineClientBusiness, _userSelectionService, _changeTrackingService,
                _commercialService, _infoWaitingPopUpService, _dialogService, _deviceFactoryService);

            foreach (var unit in _units)
            {
                string deviceType;
                // A unit without modules has no station type and builds nothing.
                if (!DatabaseMappings.SystemToDeviceType.TryGetValue(unit.GetDeviceType(_productService), out deviceType))
                {
                    continue;
                }

                // Each copy is built independently: a count of 3 runs CreateStations three times,
                // each with its own station names.
                for (var copy = 0; copy < unit.Count; copy++)
                {
                    CreateStations(serviceWrapper, solutionGraph, parentProject, name, unit, deviceType);
                }
            }
        }

        /// <summary>
        /// No check on the value; it replaces the width for all later stations.
        /// </summary>
        public void SetMaxDeviceWidth(int width)
        {
            _maxDeviceWidth = width;
        }

        /// <summary>
        /// Accessories are tried only after the module itself was plugged, and their results are
        /// not checked. False means the builder refused the module.
        /// </summary>
        private static bool AddModule(BuilderBase builder, MainModule module)
        {
            if (!builder.AddModule(module.Mlfb))
            {
                return false;
            }

            foreach (var accessory in module.Accessories)
            {
                builder.AddAccessory(accessory);
            }

            return true;
        }

        private BuilderBase CreateStation(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, Project parentProject, string name,
            string deviceType, MainModule headModule, bool failsafe)
        {
            // Computed per station, so a unit split over several stations gets a distinct name for
            // each.
            var deviceName = BusinessCommandHelper.CreateDeviceName(solutionGraph, parentProject, name);
            // "Profinet" wins when the head module supports both; with neither, the network type
            // is null.
            var networkType = new[] { "Profinet", "Profibus" }.FirstOrDefault(type => serviceWrapper.SupportsNetworkType(headModule.Mlfb, type));
            BuilderBase builder;
            // Any type string other than ET200_SP and ET200_MP builds through S71500Builder. Only
            // Et200SpBuilder also receives the head module's Mlfb at construction.
            switch (deviceType)
            {
                case "ET200_SP":
                    builder = new Et200SpBuilder(serviceWrapper, solutionGraph,
                        new DeviceInfo(deviceName, _maxDeviceWidth, failsafe, networkType, Constants.DeviceTypeInstances.Et200Sp), headModule.Mlfb, parentProject);
                    break;
                case "ET200_MP":
                    builder = new Et200MpBuilder(serviceWrapper, solutionGraph,
                        new DeviceInfo(deviceName, _maxDeviceWidth, failsafe, networkType, Constants.DeviceTypeInstances.Et200Mp), parentProject);
                    break;
                default:
                    builder = new S71500Builder(serviceWrapper, solutionGraph,
                        new DeviceInfo(deviceName, _maxDeviceWidth, failsafe, networkType, Constants.DeviceTypeInstances.S71500), parentProject);
                    break;
            }

            // Every station must carry the head module, so a refusal here cannot be solved by
            // another station and throws.
            if (!AddModule(builder, headModule))
            {
                throw new PlantConfiguratorException("Could not plug the head module into " + deviceType + ": " + headModule.Mlfb);
            }

            return builder;
        }

        /// <summary>
        /// The interface module or CPU heads every station of the unit; the other modules follow
        /// in the order they were added.
        /// </summary>
        private void CreateStations(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, Project parentProject, string name,
            PlantConfigurationUnit unit, string deviceType)
        {
            // When no module is an interface module or CPU, the first module serves as head.
            var headModule = unit.Modules.FirstOrDefault(module => serviceWrapper.IsMemberOfAnyArticleGroup(module.Mlfb,
                                 new[] { ArticleProperties.Values.ArticleGroup.Interfacemodule, ArticleProperties.Values.ArticleGroup.CPU }))
                             ?? unit.Modules.First();
            // One failsafe module makes every station of the unit failsafe, including the extra
            // stations opened later.
            var failsafe = unit.Modules.Any(module => serviceWrapper.IsFailsafe(module.Mlfb));
            var builder = CreateStation(serviceWrapper, solutionGraph, parentProject, name, deviceType, headModule, failsafe);
            foreach (var module in unit.Modules.Where(module => module != headModule))
            {
                // A refused module opens a new station with the same head; the earlier one stays
                // as it is. Example: head H then A, B, C where C doesn't fit gives stations H, A,
                // B and H, C, and later modules go on the second.
                if (AddModule(builder, module))
                {
                    continue;
                }

                builder = CreateStation(serviceWrapper, solutionGraph, parentProject, name, deviceType, headModule, failsafe);
                if (!AddModule(builder, module))
                {
                    // A module that even a new station with only its head refuses throws; stations
                    // already created in this call are not removed here.
                    throw new PlantConfiguratorException("Could not add module to newly created " + deviceType + " device: " + module.Mlfb);
                }
            }
        }
    }
}
