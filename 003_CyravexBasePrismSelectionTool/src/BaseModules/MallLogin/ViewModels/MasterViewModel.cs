/*
 * Drives the login and logout control: it shows whether a connection exists, the matching label
 * and user name, and MallLoginCommand toggles between logging in and logging out. Setup runs only
 * when the catalog mode is not "MEMBER". It checks internet access in the background to enable
 * login and subscribes to text changes, connection changes and application termination, so an
 * active session is logged out before exit. Logging in opens LoginMaskViewModel modally; a
 * successful login with cookies connects the commercial service, whose MallConnectionChanged then
 * refreshes the display. Dispose removes the subscriptions.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.Views;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;
using CallMode = Cyravex.Windows.Threading.AsynchronousPublisher.CallMode;
using StatisticsEventIds = Cyravex.Business.GlobalConstants.StatisticsEventIds;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.ViewModels
{
    public class MasterViewModel : ViewModelBase, IMallLoginPresenter, IDisposable
    {
        private const string LoginTextId = "MallLogin.MallLogin";
        private const string LogoutTextId = "MallLogin.Logout";

        private ICacheAppComponent _cacheAppComponent;
        private ICommercialService _commercialService;
        private bool _isLoginAllowed;
        private ILocaleAppComponent _localeAppComponent;
        private IPopupService _popupService;
        private IStatisticsService _statisticsService;
        private IApplicationTerminationObserver _terminationObserver;
        private IApplicationTerminationService _terminationService;
        private ITextProvider<string> _textProvider;

        public MasterViewModel()
        {
            DefineServices();
            MallLoginCommand = new DelegateCommand(OnMallLoginCommandExecute);
            InitLoginMask();
        }

        /// <summary>
        /// Not stored; each read asks the commercial service, so bindings update only when
        /// CheckLoginState raises notifications.
        /// </summary>
        public bool IsLogged
        {
            get { return _commercialService.IsConnected(); }
        }

        public bool IsLoginAllowed
        {
            get { return _isLoginAllowed; }

            set
            {
                _isLoginAllowed = value;
                RaisePropertyChanged(() => IsLoginAllowed);
            }
        }

        public string LoginStatusText
        {
            get
            {
                if (!IsLogged)
                {
                    return _textProvider.GetText(LoginTextId);
                }

                return _textProvider.GetText(LogoutTextId);
            }
        }

        public DelegateCommand MallLoginCommand { get; private set; }

        public string Username
        {
            get
            {
                string username = _commercialService.GetUsername();

                if (!string.IsNullOrEmpty(username))
                {
                    // A trailing space is appended, so "jdoe" becomes "jdoe ". A null or empty
                    // name gives null.
                    return string.Format("{0} ", username);
                }

                return null;
            }
        }

        /// <summary>
        ///     Prueft, ob ein Login erlaubt ist
        /// </summary>
        private bool CheckLoginAllowed()
        {
            // Login is refused only when the catalog mode is exactly "MEMBER".
            return _commercialService.GetCatalogMode() != "MEMBER";
        }

        /// <summary>
        ///     Aktualisiert die Anzeige des Login Status
        /// </summary>
        public void CheckLoginState()
        {
            // All three properties read live from the commercial service, so all three are
            // refreshed together.
            RaisePropertyChanged(() => IsLogged);
            RaisePropertyChanged(() => LoginStatusText);
            RaisePropertyChanged(() => Username);
        }

        /// <summary>
        ///     Definiert die hier zu uebernehmende Dienste
        /// </summary>
        private void DefineServices()
        {
            IServiceLocator locator = ServiceLocator.Current;

            if (null == locator)
            {
                return;
            }

            _textProvider = locator.GetInstance<ITextProvider<string>>();
            _commercialService = locator.GetInstance<ICommercialService>();
            _terminationService = locator.GetInstance<IApplicationTerminationService>();
            _statisticsService = locator.GetInstance<IStatisticsService>();
            _cacheAppComponent = locator.GetInstance<ICacheAppComponent>();
            _localeAppComponent = locator.GetInstance<ILocaleAppComponent>();
            _popupService = locator.GetInstance<IPopupService>();
        }

        /// <summary>
        ///     Gibt alle Ressourcen frei.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_commercialService != null)
            {
                _commercialService.MallConnectionChanged -= OnMallConnectionChanged;
            }

            if (_textProvider != null)
            {
                _textProvider.TextChanged -= OnTextChanged;
            }

            if (_terminationService != null && _terminationObserver != null)
            {
                _terminationService.Unsubscribe(_terminationObserver);
                _terminationObserver = null;
            }

            MallLoginCommand = null;
        }

        private void InitLoginMask()
        {
            if (!CheckLoginAllowed())
            {
                // Returning here leaves login disabled and subscribes to no events.
                IsLoginAllowed = false;
                return;
            }

            // Not awaited; IsLoginAllowed is set later, when the background check finishes.
            CheckInternetConnectionAsync();

            _textProvider.TextChanged += OnTextChanged;

            _terminationObserver = _terminationService.CreateObserver();
            _terminationObserver.PublisherNotification += OnApplicationTermination;
            // The observer is registered with the value 99 and synchronous call mode, so
            // OnApplicationTermination runs during the termination call itself.
            _terminationService.Subscribe(_terminationObserver, 99, CallMode.Synchronous);

            _commercialService.MallConnectionChanged += OnMallConnectionChanged;

            CheckLoginState();
        }

        private async void CheckInternetConnectionAsync()
        {
            var online = false;

            // The blocking connectivity check runs on the default scheduler so the calling thread
            // is not held. The assignment after the await runs once it completes.
            await Task.Factory.StartNew(() => online = _commercialService.CheckInternetConnection(),
                CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);

            IsLoginAllowed = online;
        }

        private void OnApplicationTermination()
        {
            if (IsLogged)
            {
                // An active session is logged out through the same path the command uses, so the
                // cache is cleared and the logout is recorded.
                OnMallLoginCommandExecute();
            }

            // Reports completion to the termination service whether or not a logout was needed.
            _terminationObserver?.Terminate(true);
        }

        private void OnLoginChanged(LoginStatus status, string loginName, object cookies)
        {
            // Only a successful login that delivered cookies connects; every other status is
            // ignored here.
            if (status == LoginStatus.Success && cookies != null)
            {
                _commercialService.ConnectWithMall(cookies, _localeAppComponent.CurrentCulture, loginName);
            }
        }

        private void OnMallConnectionChanged()
        {
            CheckLoginState();
        }

        private void OnMallLoginCommandExecute()
        {
            if (IsLogged)
            {
                // The commercial data cache is cleared before disconnecting so no data from the
                // ended session remains cached.
                RemoveCommercianDataFromCache();
                _commercialService.DisconnectWithMall(LoginMaskViewModel.LogoutUrlConst);
                _statisticsService.RecordAsync(StatisticsEventIds.MallLogout, null, null, null);
                return;
            }

            var loginMaskViewModel = new LoginMaskViewModel();
            loginMaskViewModel.LoginLogoutChanged += OnLoginChanged;

            // The handlers are removed and the popup view model is disposed only after ShowModal
            // returns.
            _popupService.ShowModal<LoginBrowserDialog>(loginMaskViewModel, null);

            loginMaskViewModel.LoginLogoutChanged -= OnLoginChanged;
            // The login statistic is recorded after the dialog closes, whatever status it ended
            // with.
            _statisticsService.RecordAsync(StatisticsEventIds.MallLogin, null, null, null);
            loginMaskViewModel.Dispose();
        }

        private void OnTextChanged(CultureInfo newCultureInfo)
        {
            CheckLoginState();
        }

        /// <summary>
        ///     Aktualisiert die Daten.
        /// </summary>
        public override void Refresh()
        {
            // Refresh repeats the mode and connectivity checks but adds no subscriptions, so it
            // does not duplicate the handlers from InitLoginMask.
            if (!CheckLoginAllowed())
            {
                IsLoginAllowed = false;
                return;
            }

            CheckInternetConnectionAsync();
            CheckLoginState();
        }

        private void RemoveCommercianDataFromCache()
        {
            _cacheAppComponent.CommercialDataCache.Clear();
        }
    }
}
