/*
 * Builds a PlantConfigurationBuilder by fetching every dependency it needs from the global
 * ServiceLocator and passing them to its constructor. GetPlantConfigurationBuilder resolves
 * eighteen services in one pass, then hands them over in the order the constructor declares, which
 * is not the order they were fetched in. The factory keeps no state of its own, so each call
 * returns a new builder. Whether the services inside are shared between builders depends on how
 * they are registered with the locator.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Builder
{
    public class PlantConfigurationBuilderFactory : IPlantConfigurationBuilderFactory
    {
        public IPlantConfigurationBuilder GetPlantConfigurationBuilder()
        {
            // Each lookup goes through ServiceLocator.Current at the moment of the call, so every
            // service must already be registered before a builder is requested.
            var accessoryService = ServiceLocator.Current.GetInstance<IAccessoryTypeService>();
            var changeTrackingService = ServiceLocator.Current.GetInstance<IChangeTrackingService>();
            var commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
            var configurationWizardService = ServiceLocator.Current.GetInstance<IConfigurationWizardService>();
            var dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            var ipcService = ServiceLocator.Current.GetInstance<IIpcService>();
            var localeProvider = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            var logger = ServiceLocator.Current.GetInstance<ILogger>();
            var mlfbSearch = ServiceLocator.Current.GetInstance<IMlfbSearchService>();
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var statisticsService = ServiceLocator.Current.GetInstance<IStatisticsService>();
            var textProvider = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            var userSelectionService = ServiceLocator.Current.GetInstance<IUserSelectionService>();
            var infoWaitingPopUpService = ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
            var groupService = ServiceLocator.Current.GetInstance<IGroupService>();
            var productApplicationService = ServiceLocator.Current.GetInstance<IProductApplicationService>();
            var stateMachineClientService = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
            var deviceFactoryService = ServiceLocator.Current.GetInstance<IDeviceFactoryService>();
            // Arguments bind by position, not by the order of the lookups above. A new dependency
            // has to be resolved above and then placed exactly where the PlantConfigurationBuilder
            // constructor expects it.
            var instance = new PlantConfigurationBuilder(
                productService,
                logger,
                userSelectionService,
                changeTrackingService,
                textProvider,
                localeProvider,
                accessoryService,
                configurationWizardService,
                mlfbSearch,
                ipcService,
                statisticsService,
                commercialService,
                infoWaitingPopUpService,
                dialogService,
                groupService,
                productApplicationService,
                stateMachineClientService,
                deviceFactoryService);

            return instance;
        }
    }
}
