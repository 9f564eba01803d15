/*
 * Gives the sizer view model one place to reach its platform services. Each property resolves its
 * service from ServiceLocator.Current the first time it is read, caches it in the matching field,
 * and returns that same instance on later reads. Nothing is resolved at construction, so the model
 * can be created early, as long as no property is read before the locator is ready. The model
 * keeps no other state; the view model reaches settings, dialogs, the solution graph, zip,
 * statistics and logging through it.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.IO.Zip;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;

namespace Cyravex.Talnedor.Product.SizerConfigurator.Models
{
    public class SizerConfiguratorModel
    {
        /// <summary>
        /// Each cache field stays null until its property is first read. If the locator ever
        /// returned null, the lookup would simply run again on the next read.
        /// </summary>
        private IAppSettings _appSetting;
        private IDialogService _dialogService;
        private IIndustryConfigurationService _industryConfigurationService;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        private ISolutionGraph _solutionGraph;
        private IStateMachineClientBusiness _stateMachineClientBusiness;
        private IZipService _zipService;
        private IStatisticsService _statisticService;

        public IAppSettings AppSetting
        {
            // The ?? assignment resolves and stores in one expression, so the locator is consulted
            // only while the field is still null.
            get { return _appSetting ?? (_appSetting = ServiceLocator.Current.GetInstance<IAppSettings>()); }
        }

        public ILogger Logger
        {
            get { return _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>()); }
        }

        public IDialogService DialogService
        {
            get
            {
                return _dialogService ?? (_dialogService = ServiceLocator.Current.GetInstance<IDialogService>());
            }
        }

        public IIndustryConfigurationService IndustryConfigurationService
        {
            get { return _industryConfigurationService ?? (_industryConfigurationService = ServiceLocator.Current.GetInstance<IIndustryConfigurationService>()); }
        }

        public ILocaleAppComponent LocaleAppComponent
        {
            get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); }
        }

        public ISolutionGraph SolutionGraph
        {
            get { return _solutionGraph ?? (_solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>()); }
        }

        public IStateMachineClientBusiness StateMachineClientBusiness
        {
            get { return _stateMachineClientBusiness ?? (_stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>()); }
        }
        
        public IZipService ZipService
        {
            get { return _zipService ?? (_zipService = ServiceLocator.Current.GetInstance<IZipService>()); }
        }

        public IStatisticsService StatisticService
        {
            get { return _statisticService ?? (_statisticService = ServiceLocator.Current.GetInstance<IStatisticsService>()); }
        }
    }
}
