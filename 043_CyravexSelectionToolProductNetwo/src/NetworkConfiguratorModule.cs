/*
 * Builds three configurator view models (logical, physical and 24 V DC), registers each with the
 * navigation manager under a string key, and keeps them in step with application events.
 * Initialize must run before GetPrintData or any handler, because the three view model fields stay
 * null until then. The same three string keys link registration, the subscription filters, the
 * handler switches and the last-used setting, so renaming one key means changing it everywhere.
 * Selecting a module refreshes its view model and records a statistics event, unselecting resets
 * it, and closing a solution resets the logical and physical ones.
 */
using System.Windows.Media.Imaging;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.SelectionTool.States;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Windows;
using Cyravex.Windows.Prism;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.State;
using Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Base.Services;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator
{
    public class NetworkConfiguratorModule : IActivatableModule
    {
        private readonly IAppSettings _appSettings;
        private readonly IMessenger _messenger;
        private readonly INavigationManager _navigationManager;
        private readonly IStateMachineClientApplication _stateMachineClientApplication;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly IStatisticsService _statisticsService;

        /// <summary>
        /// Assigned only in Initialize; each handler and GetPrintData dereferences these without a
        /// null check.
        /// </summary>
        private MasterViewModel _dc24VoltConfigurator;
        private MasterViewModel _logicalNetworkConfigurator;
        private MasterViewModel _topologicallyNetworkConfigurator;

        public NetworkConfiguratorModule(INavigationManager navigationManager, IMessenger messenger,
            IPrintingService printingService, IAppSettings appSettings, IStatisticsService statisticsService)
        {
            _navigationManager = navigationManager;
            _messenger = messenger;
            _appSettings = appSettings;
            _statisticsService = statisticsService;

            // Resolved through the service locator instead of the constructor, so
            // ServiceLocator.Current must already be configured when this module is created.
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            _stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
        }

        public bool Active { get; private set; }

        /// <summary>
        /// Refreshes the view model that matches the print type, then exports it as PNG with the
        /// fixed 150 argument; the as-cast gives null if the export is not a BitmapSource. Any
        /// other print type returns null.
        /// </summary>
        public object GetPrintData(PrintTypes type, params object[] business)
        {
            BitmapSource image;
            switch (type)
            {
                case PrintTypes.LogicalNetworkConfigurator:
                    _logicalNetworkConfigurator.Refresh();
                    image = _logicalNetworkConfigurator.ExportImage(ImageEncoders.BitmapEncoder, ImageExportFormats.Png, 150d) as
                                BitmapSource;
                    break;
                case PrintTypes.PhysicalNetworkConfigurator:
                    _topologicallyNetworkConfigurator.Refresh();
                    image = _topologicallyNetworkConfigurator.ExportImage(ImageEncoders.BitmapEncoder, ImageExportFormats.Png, 150d) as
                                BitmapSource;
                    break;
                case PrintTypes.Dc24VoltConfigurator:
                    _dc24VoltConfigurator.Refresh();
                    image = _dc24VoltConfigurator.ExportImage(ImageEncoders.BitmapEncoder, ImageExportFormats.Png, 150d) as
                                BitmapSource;
                    break;
                default:
                    return null;
            }
            return image ?? null;
        }

        public void Initialize()
        {
            _logicalNetworkConfigurator = new MasterViewModel(ConfiguratorTypes.Logical,
                "LogicalNetworkConfigurator");
            _topologicallyNetworkConfigurator = new MasterViewModel(ConfiguratorTypes.Physical,
                "PhysicalNetworkConfigurator");

            _navigationManager.RegisterModule("LogicalNetworkConfigurator",
                _logicalNetworkConfigurator);
            _navigationManager.RegisterModule("PhysicalNetworkConfigurator",
                _topologicallyNetworkConfigurator);

            _dc24VoltConfigurator = new MasterViewModel(ConfiguratorTypes.Dc24Volt,
                "Dc24VoltConfigurator");
            _navigationManager.RegisterModule("Dc24VoltConfigurator",
                _dc24VoltConfigurator);

            // The filter passes only SolutionClosedState instances, and OnSolutionClosed checks
            // the type again before acting.
            _stateMachineClientBusiness.Subscribe<IState>(OnSolutionClosed, state => state is SolutionClosedState);
            // Both filters go through IsConfiguratorModule, so the handlers' switches only ever
            // receive one of the three registered keys.
            _stateMachineClientApplication.Subscribe<ModuleInProjectSelectedState>(OnModuleInProjectSelectedState,
                state => IsConfiguratorModule(state.AppModule));
            _messenger.Subscribe<AppModuleUnselectedTechMessage>(OnAppModuleUnselectedTechMessage,
                message => IsConfiguratorModule(message.AppModule));
        }

        /// <summary>
        /// Uses plain string equality, which is exact and case-sensitive; a null name matches none
        /// of the keys and returns false.
        /// </summary>
        private static bool IsConfiguratorModule(string moduleName)
        {
            return moduleName == "LogicalNetworkConfigurator" ||
                moduleName == "PhysicalNetworkConfigurator" ||
                moduleName == "Dc24VoltConfigurator";
        }

        /// <summary>
        /// Resets only the view model named in the message; a name outside the three keys falls
        /// through without effect.
        /// </summary>
        private void OnAppModuleUnselectedTechMessage(AppModuleUnselectedTechMessage message)
        {
            switch (message.AppModule)
            {
                case "LogicalNetworkConfigurator":
                    _logicalNetworkConfigurator.Reset();
                    break;
                case "PhysicalNetworkConfigurator":
                    _topologicallyNetworkConfigurator.Reset();
                    break;
                case "Dc24VoltConfigurator":
                    _dc24VoltConfigurator.Reset();
                    break;
            }
        }

        /// <summary>
        /// Only the logical and physical cases update LastUsedNetworkConfigurator, so this class
        /// never stores the 24 V DC key there. RecordAsync's result is not awaited, so the handler
        /// returns without waiting for recording.
        /// </summary>
        private void OnModuleInProjectSelectedState(ApplicationModuleSelectedState state)
        {
            switch (state.AppModule)
            {
                case "LogicalNetworkConfigurator":
                    _logicalNetworkConfigurator.Refresh();
                    SetLastUsedNetworkConfigurator("LogicalNetworkConfigurator");
                    _statisticsService.RecordAsync(StatisticsEventIds.ProjectModuleSelectionLogicalNetworkConfigurator);
                    break;
                case "PhysicalNetworkConfigurator":
                    _topologicallyNetworkConfigurator.Refresh();
                    SetLastUsedNetworkConfigurator("PhysicalNetworkConfigurator");
                    _statisticsService.RecordAsync(StatisticsEventIds.ProjectModuleSelectionPhysicalNetworkConfigurator);
                    break;
                case "Dc24VoltConfigurator":
                    _dc24VoltConfigurator.Refresh();
                    _statisticsService.RecordAsync(StatisticsEventIds.ProjectModuleSelectionDc24VoltConfigurator);
                    break;
            }
        }

        private void OnSolutionClosed(IState state)
        {
            // The as-cast yields null for any other state type, which ends the handler early.
            var solutionClosed = state as SolutionClosedState;
            if (null == solutionClosed)
            {
                return;
            }

            // Only the logical and physical view models are reset here; the 24 V DC view model
            // keeps its state when a solution closes.
            _logicalNetworkConfigurator.Reset();
            _topologicallyNetworkConfigurator.Reset();
        }

        private void SetLastUsedNetworkConfigurator(string networkConfigurator)
        {
            // Skips the write when the stored value already equals the new one. For example, with
            // "LogicalNetworkConfigurator" stored, selecting the logical module again writes
            // nothing, while selecting the physical one replaces it. A null stored value never
            // equals the non-null key, so it is always overwritten.
            if (_appSettings.LastUsedNetworkConfigurator != null &&
                _appSettings.LastUsedNetworkConfigurator == networkConfigurator)
            {
                return;
            }

            _appSettings.LastUsedNetworkConfigurator = networkConfigurator;
        }
    }
}
