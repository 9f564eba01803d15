/*
 * Builds the configurator pieces for a user selection assistant and turns a finished selection
 * into devices in the current solution. Only the device type "AsInterface" is handled; each method
 * given another id throws UserSelectionAssistantException. The constructor creates one
 * AsiConfiguratorHost and one persistence manager without persistence. The same host goes both to
 * the configurator factory in CreateCore and to the result calculator in CreateDevices, so a core
 * and the devices created from it share it. CreateDevices first builds the result in a throwaway
 * graph and then copies it into the real graph with one AddConnectedSubGraphsCommand.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.Modules.UserSelectionAssistant.Core
{
    internal class UserSelectionAssistantFactory
    {
        private readonly AsiConfiguratorHost _asiHost;

        private readonly IChangeTrackingService _changeTrackingService;

        private readonly ICommercialService _commercialService;

        private readonly IDialogService _dialogService;

        private readonly ILocaleAppComponent _localeAppComponent;

        private readonly IUserSelectionPersistenceManager _persistenceManager;

        private readonly IProductService _productService;

        private readonly ISolutionGraph _solutionGraph;

        private readonly ITextAppComponent _textAppComponent;

        private readonly IInfoWaitingPopUpService _waitingPopUpService;

        private readonly IUserSelectionService _userSelectionService;

        private readonly IDeviceFactoryService _deviceFactoryService;

        public UserSelectionAssistantFactory(IChangeTrackingService changeTrackingService, ITextAppComponent textAppComponent, ISolutionGraph solutionGraph, ICommercialService commercialService, IInfoWaitingPopUpService waitingPopUpService, IProductService productService, ILocaleAppComponent localeAppComponent, IDialogService dialogService, ILogger logger, IUserSelectionService userSelectionService, IDeviceFactoryService deviceFactoryService)
        {
            _changeTrackingService = changeTrackingService;
            _textAppComponent = textAppComponent;
            _solutionGraph = solutionGraph;
            _commercialService = commercialService;
            _waitingPopUpService = waitingPopUpService;
            _productService = productService;
            _localeAppComponent = localeAppComponent;
            _dialogService = dialogService;
            _userSelectionService = userSelectionService;
            _deviceFactoryService = deviceFactoryService;
            _asiHost = new AsiConfiguratorHost();

            // Created once per factory and shared by every core this factory creates.
            _persistenceManager = UserSelectionPersistenceManager.CreateManagerWithoutPersistence(logger, userSelectionService);
        }

        public static AsiSystemViewModel CreateAssistantViewModel(UserSelectionConfiguratorCore core, string deviceTypeId)
        {
            if (deviceTypeId == "AsInterface")
            {
                // First throws if the model has no root nodes; if the first root is not a
                // UserSelectionConfiguratorComposition, the cast yields null and that null is
                // passed to the view model.
                var composition = core.Model.RootNodes.First() as UserSelectionConfiguratorComposition;
                var assistantViewModel = new AsiSystemViewModel(core, composition);
                assistantViewModel.Refresh();
                return assistantViewModel;
            }

            throw new UserSelectionAssistantException("Unknown DeviceType.");
        }

        /// <summary>
        /// Creates a new core for the given deviceTypeId and core devices.
        /// </summary>
        /// <param name="deviceTypeId">The device type identifier.</param>
        public UserSelectionConfiguratorCore CreateCore(string deviceTypeId)
        {
            if (deviceTypeId == "AsInterface")
            {
                var asiConfiguratorFactory = new AsiSystemConfiguratorFactory(_productService, _asiHost);
                // The same configurator factory instance fills two constructor parameters.
                return new UserSelectionConfiguratorCore(_persistenceManager, _changeTrackingService, asiConfiguratorFactory, asiConfiguratorFactory, _textAppComponent, _commercialService, _waitingPopUpService, _localeAppComponent, _dialogService, _userSelectionService);
            }

            throw new UserSelectionAssistantException("Unknown DeviceType.");
        }

        public void CreateDevices(IUserSelectionConfiguratorCore core, Project targetProject, string deviceTypeId)
        {
            // A temporary graph with one solution and one project receives the calculated devices,
            // so nothing touches the real solution graph until the command below runs.
            var localGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", "tempProject");
            var localSolution = localGraph.GetSolution();
            var localProject = localGraph.GetProjects(localSolution).First();
            CreateDevices(core, localGraph, deviceTypeId);

            var localDevices = ProjectHelper.GetDevices(localGraph, localProject, false);
            var networks = localGraph.GetNetworks(localSolution);
            var connections = localGraph.GetIdentifiableAssociations<LogicalConnection>();

            var realSolution = _solutionGraph.GetSolution();

            var addSubGraphsCommand = new AddConnectedSubGraphsCommand();
            // Device subgraphs target the caller's project. The networks were read from the
            // temporary solution rather than its project, so their subgraphs target the real
            // solution on the next line.
            addSubGraphsCommand.SubGraphMetaInfos.AddRange(CreateMetaInfos(localDevices, localGraph, targetProject));
            addSubGraphsCommand.SubGraphMetaInfos.AddRange(CreateMetaInfos(networks, localGraph, realSolution));
            // Every LogicalConnection association in the temporary graph is handed to the command
            // together with the subgraphs.
            addSubGraphsCommand.Connections.AddRange(connections);

            // When the calculation produced no devices and no networks the command is not
            // executed, so connections alone are never added.
            if (addSubGraphsCommand.SubGraphMetaInfos.Any())
            {
                addSubGraphsCommand.Execute(null);
            }
        }

        private void CreateDevices(IUserSelectionConfiguratorCore core, ISolutionGraph localGraph, string deviceTypeId)
        {
            if (deviceTypeId == "AsInterface")
            {
                // A new calculator is made per call, but it uses the factory's shared host, the
                // same one the core's configurator factory was built with.
                var asiResultCalculator = new AsiResultCalculator(_productService, _localeAppComponent, _deviceFactoryService);

                asiResultCalculator.CreateDevicesAndNetworks(core.Model, _asiHost, localGraph);
            }
            else
            {
                throw new UserSelectionAssistantException("Unknown DeviceType.");
            }
        }

        private static IEnumerable<SubGraphMetaInfo> CreateMetaInfos(IEnumerable<Identifiable> roots, ISolutionGraph localGraph, Identifiable targetProject)
        {
            // Each subgraph found under the given roots becomes one meta info whose target is the
            // passed identifiable; the result is a lazy sequence, evaluated when AddRange
            // enumerates it.
            return ResultCalculationHelper.GetSubGraphs(roots, localGraph, targetProject).Select(
                s =>
                    {
                        return new SubGraphMetaInfo { SubGraph = s, Target = targetProject };
                    });
        }
    }
}
