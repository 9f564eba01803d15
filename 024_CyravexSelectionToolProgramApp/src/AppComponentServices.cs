/*
 * Holds the services the app component uses, and they come in two kinds. The settable properties
 * are plain slots with no fallback, so each stays null until something assigns it. Each read-only
 * property keeps the instance it gets on its first read, so later reads return that same object
 * without asking the locator again.
 */
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.Windows;

namespace Cyravex.SelectionTool.Program.App
{
    /// <summary>
    ///     The services the <see cref="AppComponent" /> works with. The component sets most of them
    ///     in its constructor; the others are resolved from the service locator on first use.
    /// </summary>
    internal class AppComponentServices
    {
        /// <summary>
        /// These are the backing fields for the read-only properties below; each stays null until
        /// its property is first read.
        /// </summary>
        private IAppSettings _appSettings;
        private IDialogService _dialogService;
        private IGroupService _groupService;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        private ISolutionGraphRepairService _solutionGraphRepairService;
        private ITextAppComponent _textAppComponent;

        /// <summary>
        /// Nothing in this class fills these properties, so reading one before the component sets
        /// it gives null.
        /// </summary>
        public IChangeTrackingService ChangeTrackingService { get; set; }

        public ICommandService CommandService { get; set; }

        public ICommercialService CommercialService { get; set; }

        public IEditionsService EditionsService { get; set; }

        public ISiemensIndustryConfigurationAppComponent IndustryConfiguration { get; set; }

        public IInfoWaitingPopUpService InfoWaitingPopUpService { get; set; }

        public IIpcService IpcService { get; set; }

        public IMessenger Messenger { get; set; }

        public INonPersistentProductService NonPersistentProductService { get; set; }

        public IOrderExportService OrderExportService { get; set; }

        public IProductService ProductService { get; set; }

        public IServerFileService ServerFileService { get; set; }

        public IStateMachineClientApplication StateMachineClientApplication { get; set; }

        public IStateMachineClientBusiness StateMachineClientBusiness { get; set; }

        public IStatisticsService StatisticsService { get; set; }

        public IViolationReceiver ViolationReceiver { get; set; }

        public IAppSettings AppSettings
        {
            // The ?? with assignment caches the first non-null result. On the first read the field
            // is null, so the locator is asked and its answer is stored; a second read finds the
            // field set and returns it. A null answer isn't kept, so the next read asks the
            // locator again.
            get { return this._appSettings ?? ( this._appSettings = ServiceLocator.Current.GetInstance<IAppSettings>() ); }
        }

        public IDialogService DialogService
        {
            // ServiceLocator.Current must be usable by the time of the first read, not when this
            // object is created.
            get { return this._dialogService ?? ( this._dialogService = ServiceLocator.Current.GetInstance<IDialogService>() ); }
        }

        public IGroupService GroupService
        {
            get { return this._groupService ?? ( this._groupService = ServiceLocator.Current.GetInstance<IGroupService>() ); }
        }

        public ILocaleAppComponent LocaleAppComponent
        {
            get { return this._localeAppComponent ?? ( this._localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>() ); }
        }

        public ILogger Logger
        {
            // Because the instance is kept, a service registered in the locator after the first
            // read doesn't replace the cached one.
            get { return this._logger ?? ( this._logger = ServiceLocator.Current.GetInstance<ILogger>() ); }
        }

        public ISolutionGraphRepairService SolutionGraphRepairService
        {
            get { return this._solutionGraphRepairService ?? ( this._solutionGraphRepairService = ServiceLocator.Current.GetInstance<ISolutionGraphRepairService>() ); }
        }

        public ITextAppComponent TextAppComponent
        {
            get { return this._textAppComponent ?? ( this._textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>() ); }
        }
    }
}
