using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Every property resolves a fresh lookup through ServiceLocator.Current on each access.
    /// Nothing is cached, so the locator must be set up before any helper runs.
    /// </summary>
    public static class ServiceHelper
    {
        #region Properties

        /// <summary>
        /// Gets a reference to the accessory type service.
        /// </summary>
        public static IAccessoryTypeService AccessoryTypeService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IAccessoryTypeService>();
            }
        }

        /// <summary>
        /// Gets a reference to the base state machine.
        /// </summary>
        public static IStateMachineClientApplication ApplicationStateMachine
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
            }
        }

        /// <summary>
        /// Gets a reference to the app settings.
        /// </summary>
        public static IAppSettings AppSettings
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IAppSettings>();
            }
        }

        /// <summary>
        /// Get a reference to the business state machine.
        /// </summary>
        public static IStateMachineClientBusiness BusinessStateMachine
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
            }
        }

        /// <summary>
        /// Gets a reference to the calculation service handler.
        /// </summary>
        public static ICalculationServiceLocator CalculationServiceLocator
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ICalculationServiceLocator>();
            }
        }

        /// <summary>
        /// Gets a reference to the change tracking service.
        /// </summary>
        public static IChangeTrackingService ChangeTracking
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IChangeTrackingService>();
            }
        }

        /// <summary>
        /// Gets a reference to the clipboard.
        /// </summary>
        public static IClipboard Clipboard
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IClipboard>();
            }
        }

        /// <summary>
        /// Gets a reference to the commercial service.
        /// </summary>
        public static ICommercialService CommercialService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ICommercialService>();
            }
        }

        /// <summary>
        /// Get a reference to the configuration wizard service.
        /// </summary>
        public static IConfigurationWizardService ConfigurationWizardService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IConfigurationWizardService>();
            }
        }

        /// <summary>
        /// Gets a reference to the language setting service.
        /// </summary>
        public static ILocaleAppComponent CultureService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            }
        }

        /// <summary>
        /// Get a reference to the dialog service.
        /// </summary>
        public static IDialogService DialogService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IDialogService>();
            }
        }

        /// <summary>
        /// Gets a reference to the group service.
        /// </summary>
        public static IGroupService GroupService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IGroupService>();
            }
        }

        /// <summary>
        /// Gets a reference to the info waiting service.
        /// </summary>
        public static IInfoWaitingPopUpService InfoWaitingPopUpService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IInfoWaitingPopUpService>();
            }
        }

        /// <summary>
        /// Gets a reference to the locale text service.
        /// </summary>
        public static ITextAppComponent LocaleText
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ITextAppComponent>();
            }
        }

        /// <summary>
        /// Gets a reference to the logger service.
        /// </summary>
        public static ILogger Logger
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ILogger>();
            }
        }

        /// <summary>
        /// Gets a reference to the application messenger facility.
        /// </summary>
        public static IMessenger Messenger
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IMessenger>();
            }
        }

        /// <summary>
        /// Gets a reference to the MLFB search service.
        /// </summary>
        public static IMlfbSearchService MlfbSearchService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IMlfbSearchService>();
            }
        }

        /// <summary>
        /// Gets a reference to the product application service.
        /// </summary>
        public static IProductApplicationService ProductApplicationService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IProductApplicationService>();
            }
        }

        /// <summary>
        /// Gets a reference to the product service.
        /// </summary>
        public static IProductService ProductService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IProductService>();
            }
        }

        /// <summary>
        /// Gets a reference to the rules popup presenter.
        /// </summary>
        public static IRulesPopupPresenter RulesPopupPresenter
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IRulesPopupPresenter>();
            }
        }

        /// <summary>
        /// Gets a reference to the RuleViolationsInformation service.
        /// </summary>
        public static IRuleViolationsInformationService RuleViolationsInformationService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IRuleViolationsInformationService>();
            }
        }

        /// <summary>
        /// Gets a reference to the solution graph.
        /// </summary>
        public static ISolutionGraph SolutionGraph
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ISolutionGraph>();
            }
        }

        /// <summary>
        /// Gets a reference to the statistics service.
        /// </summary>
        public static IStatisticsService StatisticsService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IStatisticsService>();
            }
        }

        /// <summary>
        /// Gets a reference to the user selection service.
        /// </summary>
        public static IUserSelectionService UserSelectionService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IUserSelectionService>();
            }
        }

        /// <summary>
        /// Gets a reference to the violation receiver service.
        /// </summary>
        public static IViolationReceiver ViolationReceiver
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IViolationReceiver>();
            }
        }

        /// <summary>
        /// Gets a reference to the XML resource service.
        /// </summary>
        public static IXmlResourceService XMLResourceService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IXmlResourceService>();
            }
        }

        /// <summary>
        /// Gets a reference to the popup service.
        /// </summary>
        public static IPopupService PopupService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IPopupService>();
            }
        }

        /// <summary>
        /// Gets a reference to the printing service
        /// </summary>
        public static IPrintingService PrintingService
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IPrintingService>();
            }
        }
        #endregion
    }
}
