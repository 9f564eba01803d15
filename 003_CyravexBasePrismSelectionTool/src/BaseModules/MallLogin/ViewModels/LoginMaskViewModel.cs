/*
 * Backs the modal login popup. The constructor resolves its services, builds the login, logout and
 * return URLs from the root path and the current culture, and wraps them in a MallLoginLogoutData
 * whose LoginLogoutChanged event it handles. When that event is raised, the view model updates its
 * displayed status, forwards the event to its own subscribers and, on success, clears the stored
 * credentials unless saving is enabled, then closes the popup as accepted. Dispose detaches the
 * handler and drops the data object.
 */
using System;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.ValueObjects;
using Cyravex.Base.Settings;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.ViewModels
{
    public class LoginMaskViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Internal and static so the master view model can pass the same logout address when it
        /// disconnects.
        /// </summary>
        internal static readonly string LogoutUrlConst =
            string.Concat(WebConnectionConstants.GetRootUrlPath(true), "/goos/srm/LogoutWithCheck.aspx?");

        private const string StatusVerifying = "MallLogin.Status.Verifying";
        private const string StatusDefault = "MallLogin.Status.Default";

        /// <summary>
        /// The return target is escaped into the login URL's ret parameter and is also used as the
        /// FinalRedirect of the login data.
        /// </summary>
        private readonly string _loginRetUrlConst = string.Concat(WebConnectionConstants.GetRootUrlPath(true),
                                                            "/mall/servertest/");

        /// <summary>
        /// The placeholder {0} appears twice, so string.Format fills both regionkey and lang with
        /// the same language code. The trailing &amp; lets DefineFullLoginUrl append ret directly.
        /// </summary>
        private readonly string _loginUrlConst = string.Concat(WebConnectionConstants.GetRootUrlPath(true),
                                                    "/regpublic/Login.aspx?regionkey={0}&lang={0}&hr=True&");

        private IAppSettings _appSettings;
        private ICommercialService _commercialService;

        private LoginStatus _currentLoginStatus;

        private ILocaleAppComponent _localeAppComponent;
        private MallLoginLogoutData _loginLogoutData;

        private ITextProvider<string> _textProvider;

        public LoginMaskViewModel()
        {
            DefineServices();

            // DefineServices must run first because the user agent and the culture come from the
            // resolved services.
            var userAgent = _commercialService.GetUserAgent();
            var loginUri = DefineFullLoginUrl(_loginUrlConst);
            LoginLogoutData = new MallLoginLogoutData(loginUri, new Uri(LogoutUrlConst), new Uri(_loginRetUrlConst),
                userAgent);
            // The subscription is removed again in Dispose.
            LoginLogoutData.LoginLogoutChanged += OnLoginLogoutChanged;
        }

        public LoginStatus CurrentLoginStatus
        {
            get { return _currentLoginStatus; }

            set
            {
                _currentLoginStatus = value;
                RaisePropertyChanged(() => CurrentLoginStatus);
                // LoginStatusText is derived from CurrentLoginStatus, so its binding is notified
                // as well.
                RaisePropertyChanged(() => LoginStatusText);
            }
        }

        public string CurrentUrl
        {
            get
            {
                // Yields null once LoginLogoutData is null, for example after Dispose.
                return LoginLogoutData?.LoginUri.AbsoluteUri;
            }
        }

        public bool IsIntranet
        {
            get { return _commercialService.IsSiemensIntranet; }
        }

        public MallLoginLogoutData LoginLogoutData
        {
            get { return _loginLogoutData; }

            set
            {
                _loginLogoutData = value;
                RaisePropertyChanged(() => LoginLogoutData);
            }
        }

        public string LoginStatusText
        {
            get
            {
                // Only Default and Verifying have texts; any other status, such as Success, falls
                // through to null.
                switch (CurrentLoginStatus)
                {
                    case LoginStatus.Default:
                        return _textProvider.GetText(StatusDefault);
                    case LoginStatus.Verifying:
                        return _textProvider.GetText(StatusVerifying);
                }

                return null;
            }
        }

        public bool SaveLoginDatas
        {
            get { return _appSettings.SaveCredentials; }

            set
            {
                // Writes straight into the application settings, so the choice outlives the popup.
                _appSettings.SaveCredentials = value;
                RaisePropertyChanged(() => SaveLoginDatas);
            }
        }

        /// <summary>
        ///     Definiert die endgueltige Login Url aus der Url im Login Dialog
        /// </summary>
        /// <param name="baseUrl">Basis Url</param>
        /// <returns> Login Url</returns>
        private Uri DefineFullLoginUrl(string baseUrl)
        {
            string url = string.Format(baseUrl, _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName);
            // For culture "de" this gives ...Login.aspx?regionkey=de&lang=de&hr=True&ret= followed
            // by the escaped return URL. Escaping keeps the return URL's colon and slashes from
            // being read as part of the login URL.
            url = $"{url}ret={Uri.EscapeDataString(_loginRetUrlConst)}";

            return new Uri(url);
        }

        /// <summary>
        ///     Definiert die hier zu uebernehmende Dienste
        /// </summary>
        private void DefineServices()
        {
            IServiceLocator locator = ServiceLocator.Current;

            if (null == locator)
            {
                // Without a locator every service field stays unset.
                return;
            }

            _textProvider = locator.GetInstance<ITextProvider<string>>();
            _localeAppComponent = locator.GetInstance<ILocaleAppComponent>();
            _commercialService = locator.GetInstance<ICommercialService>();
            _appSettings = locator.GetInstance<IAppSettings>();
        }

        /// <summary>
        ///     Gibt alle Ressourcen frei.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (LoginLogoutData != null)
            {
                // Unsubscribe before dropping the reference so the data object no longer calls
                // into this instance.
                LoginLogoutData.LoginLogoutChanged -= OnLoginLogoutChanged;
            }

            LoginLogoutData = null;
        }

        /// <summary>
        /// Handles the login changed.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="loginName">Name of the login.</param>
        /// <param name="cookies">The cookies.</param>
        private void OnLoginLogoutChanged(LoginStatus status, string loginName, object cookies)
        {
            // The status is set before forwarding, so subscribers and the popup see the same
            // status.
            CurrentLoginStatus = status;
            LoginLogoutChanged?.Invoke(status, loginName, cookies);

            if (status == LoginStatus.Success)
            {
                if (!SaveLoginDatas)
                {
                    // When saving is off, the stored user and password settings are cleared after
                    // each successful login.
                    _appSettings.CredentialsUser = null;
                    _appSettings.CredentialsWord = null;
                }

                // The popup closes only on Success; other statuses just update the displayed text.
                ClosePopup(PopupCloseStates.ArgumentAccepted, true);
            }
        }

        public event Action<LoginStatus, string, object> LoginLogoutChanged;

    }
}
