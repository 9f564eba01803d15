using System;
using System.Globalization;
using System.Linq.Expressions;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details.BreadCrumbs;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.ViewModels.Details
{
    /// <summary>
    /// Abstract view model for each app item in portal pane.
    /// </summary>
    public class AppItemViewModel : ViewModelBase
    {
        #region Fields

        private ModuleViewModelBase _appModule;
        private string _appName;
        private BreadCrumbBaseViewModel _breadCrumb;
        private bool _isEnabled;
        /// <summary>
        /// These fields stay null when no service locator exists, and then every member that uses
        /// them throws.
        /// </summary>
        internal IStateMachineClientApplication ApplicationStateClient;
        internal bool IsSelectedInternal;
        internal ISolutionGraph SolutionGraph;
        internal ITextProvider<string> TextProvider;

        #endregion

        #region Construction and Finalization

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="appNameId">The text id of the app name.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if 'appNameId' is null.</exception>
        protected AppItemViewModel(string appNameId)
        {
            // An empty id is accepted here. Only a null id is rejected.
            if (appNameId == null)
            {
                throw new ArgumentNullException(nameof(appNameId));
            }

            AppNameId = appNameId;

            // This virtual call runs before the derived constructor body, so overrides see their
            // own fields still unset. Init must follow it, because it reads TextProvider.
            DefineServices();
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the app name.
        /// </summary>
        public string AppName
        {
            get { return _appName; }
            set
            {
                _appName = value;
                RaisePropertyChanged(() => AppName);
            }
        }

        /// <summary>
        /// Gets the name of the app.
        /// </summary>
        public string AppNameId { get; }

        /// <summary>
        /// View model of bread crumb
        /// </summary>
        public BreadCrumbBaseViewModel BreadCrumb
        {
            get { return _breadCrumb; }
            set
            {
                _breadCrumb = value;
                RaisePropertyChanged(() => BreadCrumb);
            }
        }

        /// <summary>
        /// Indicates whether element shall has margin to bottom and is on the bottom of pane.
        /// </summary>
        public bool IsBottomAppItem { get; internal set; }

        /// <summary>
        /// Gets or sets the flag, whether the app is visible or not.
        /// </summary>
        public bool IsVisible { get; internal set; } = true;

        /// <summary>
        /// Gets or sets the flag, whether the specific relevant repository file is editable or not.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Gets or sets the IsSelected flag for the navigation element.
        /// </summary>
        public virtual bool IsSelected
        {
            get { return IsSelectedInternal; }
            set
            {
                IsSelectedInternal = value;

                // The state message is only sent when the state does not already name this app,
                // which prevents repeated refreshes on re-selection. Deselecting never sends a
                // message.
                if (IsSelectedInternal && !IsStateCurrent(ApplicationStateClient, AppNameId))
                {
                    ApplicationStateClient.Process(new PortalModuleSelectedTechMessage(this, AppNameId));
                    Refresh();
                }

                // Activating the breadcrumb refreshes it. Deactivating it only clears the flag.
                if (BreadCrumb != null)
                {
                    BreadCrumb.IsActive = IsSelectedInternal;
                }

                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// Shows the new menu button.
        /// </summary>
        public bool ShowNew { get; internal set; }

        /// <summary>
        /// Shows the open menu button.
        /// </summary>
        public bool ShowOpen { get; internal set; }

        /// <summary>
        /// Shows the save menu button.
        /// </summary>
        public bool ShowSave { get; internal set; }

        #endregion

        #region Methods

        /// <summary>
        /// Register for dependency injection.
        /// </summary>
        protected virtual void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;

            if (serviceLocator == null)
            {
                return;
            }

            TextProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            // This subscription is removed in Dispose. Without that, the provider would keep the
            // item alive.
            TextProvider.TextChanged += OnCurrentCulturChanged;

            ApplicationStateClient = serviceLocator.GetInstance<IStateMachineClientApplication>();

            SolutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
        }

        /// <summary>
        /// Implement dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (TextProvider != null)
            {
                TextProvider.TextChanged -= OnCurrentCulturChanged;
            }

            TextProvider = null;

            // _appModule is never assigned in this class, so here it is always null.
            _appModule?.Dispose();
            _appModule = null;
        }

        /// <summary>
        /// Gets the instance of this view model if given value identify this class.
        /// </summary>
        /// <param name="appModule">Name of the app module.</param>
        /// <returns>Instance of this view model if given module is this item view model.</returns>
        public virtual AppItemViewModel GetAppItemInstance(string appModule)
        {
            if (string.IsNullOrEmpty(appModule))
            {
                // An empty string is also rejected, with ArgumentNullException rather than
                // ArgumentException.
                throw new ArgumentNullException(nameof(appModule));
            }

            return AppNameId == appModule ? this : null;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            IsEnabled = true;
            // Sets the localized name once at startup. BreadCrumb is still null at this point, so
            // only AppName is set.
            OnCurrentCulturChanged(null);
        }

        /// <summary>
        /// Determines whether given app module is active.
        /// </summary>
        /// <param name="applicationStateClient">The application state client which defines the current module.</param>
        /// <param name="appNameId">The app name id.</param>
        /// <returns>'True' - if current active app module is 'appNameId'.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if 'appNameId' is null or empty string.</exception>
        private bool IsStateCurrent(IStateMachineClient applicationStateClient, string appNameId)
        {
            if (string.IsNullOrEmpty(appNameId))
            {
                throw new ArgumentNullException(nameof(appNameId));
            }

            var applicationState = applicationStateClient.GetCurrentState();

            // Any other state type counts as not current, so selecting the item sends the message.
            if (!(applicationState is ModuleInPortalSelectedState))
            {
                return false;
            }

            return ((ModuleInPortalSelectedState) applicationState).AppModule == appNameId;
        }

        private void OnCurrentCulturChanged(CultureInfo newCultureInfo)
        {
            AppName = TextProvider.GetText(AppNameId);

            BreadCrumb?.OnCultureChanged();
        }

        #endregion
    }
}
