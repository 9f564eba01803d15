/*
 * Backs a popup that hosts the mall products web configurator in a browser. On construction it
 * builds the hook and error hook addresses from the root URL, stores them in the meta infos and
 * creates the initial configurator HTML. Each browser navigation reaches NavigateCommand as a pair
 * of result payload and request URL. Only hook URLs are accepted, and each one closes the popup as
 * Cancel, Dispose or Ok, with Ok carrying the filtered configuration result. The command exists
 * only between RegistCommands and UnregistCommands.
 */
using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Settings;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core.ValueObjects;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.ViewModels
{
    public class MallProductsContentViewModel : BasePopupViewModel
    {
        /// <summary>
        /// These path fragments are matched against navigation URLs; the error fragment does not
        /// contain the normal one, so the two cases never overlap.
        /// </summary>
        private const string ErrorHookPartUrl = "/tiaselectiontool/errorhook/";
        private const string HookPartUrl = "/tiaselectiontool/hook/";
        private string _baseUrl;
        private string _connectionHtml;
        private bool _firstPageNavigated;
        private ILocaleAppComponent _localeAppComponent;
        private ILogger _logger;
        private MallProductsBrowserMetaInfos _metaInfos;
        private string _scriptCall;
        private bool _shouldCloseDialog;
        private ITextProvider<string> _textProvider;

        public MallProductsContentViewModel(MallProductsBrowserMetaInfos metaInfos)
        {
            // A missing meta info object is rejected at once, since later steps read and write it.
            if (metaInfos == null)
            {
                throw new ArgumentNullException("metaInfos");
            }
            _metaInfos = metaInfos;
            _baseUrl = WebConnectionConstants.GetRootUrlPath(true);
            // Runs after _baseUrl is set, because it stops silently on a null or empty base URL
            // and then leaves ConnectionHtml unset.
            GetMallProductsBrowserInfos();
        }

        public string ConnectionHtml
        {
            get
            {
                return _connectionHtml;
            }
            set
            {
                _connectionHtml = value;
                RaisePropertyChanged(() => ConnectionHtml);
            }
        }

        public bool FirstPageNavigated
        {
            get
            {
                return _firstPageNavigated;
            }
            set
            {
                _firstPageNavigated = value;
                RaisePropertyChanged(() => FirstPageNavigated);
            }
        }

        public string HeaderText
        {
            get
            {
                return MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeHeaderTextId, this.TextProvider, _metaInfos.CurrentDevice);
            }
        }

        protected ILocaleAppComponent LocaleAppComponent
        {
            get
            {
                // Resolved from the service locator on first use and cached in the field; Logger
                // and TextProvider work the same way.
                return _localeAppComponent ?? (_localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>());
            }
        }

        protected ILogger Logger
        {
            get
            {
                return _logger ?? (_logger = ServiceLocator.Current.GetInstance<ILogger>());
            }
        }

        public DelegateCommand<Tuple<string, string>> NavigateCommand
        {
            get; set;
        }

        public string ScriptCall
        {
            get
            {
                return _scriptCall;
            }
            set
            {
                _scriptCall = value;
                RaisePropertyChanged(() => ScriptCall);
            }
        }
        public bool ShouldCloseDialog
        {
            get
            {
                return _shouldCloseDialog;
            }
            set
            {
                _shouldCloseDialog = value;
                RaisePropertyChanged(() => ShouldCloseDialog);
            }
        }

        protected ITextProvider<string> TextProvider
        {
            get
            {
                return _textProvider ?? (_textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>());
            }
        }
        public void ConnectMallProdcutsWebConfigurator()
        {
            // Only the first call sets the script name; later calls find ScriptCall non-empty and
            // raise no further change.
            if (String.IsNullOrEmpty(ScriptCall))
            {
                ScriptCall = "submitform";
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _metaInfos = null;
            _connectionHtml = null;
            _scriptCall = null;
            _baseUrl = null;
        }

        private void GetMallProductsBrowserInfos()
        {
            if (_metaInfos == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(_baseUrl))
            {
                return;
            }
            _metaInfos.BaseUrl = _baseUrl;
            // Each hook URL is the base URL followed by a fixed path, so a base B gives
            // B/tiaselectiontool/hook/ and B/tiaselectiontool/errorhook/.
            _metaInfos.HookUrl = _baseUrl + HookPartUrl;
            _metaInfos.ErrorHookUrl = _baseUrl + ErrorHookPartUrl;
            ConnectionHtml = MallProductsHelper.GetConfiguratorContent(_metaInfos, LocaleAppComponent.CurrentCulture);
        }

        private void HandleError()
        {
            // An error hook closes the popup with the Dispose state and a text reason instead of a
            // result.
            ClosePopup(PopupCloseStates.Dispose, "configurator calls the error hook url");
        }

        private bool OnNavigateCommandCanExecute(Tuple<string, string> arg)
        {
            // Item2 is the request URL; any navigation that hits neither hook path is not handled
            // by this command.
            return arg.Item2.Contains(HookPartUrl) || arg.Item2.Contains(ErrorHookPartUrl);
        }

        private void OnNavigateCommandExecute(Tuple<string, string> requestAddressTuple)
        {
            string requestUrl = requestAddressTuple.Item2;
            // The checks run in a fixed order: the logout abort marker cancels, the error hook
            // disposes, and only after both is the Item1 payload parsed as a result.
            if (requestUrl.Contains("logout.logout?returnurl&appAbort"))
            {
                ClosePopup(PopupCloseStates.Cancel, null);
                return;
            }
            if (requestUrl.Contains(ErrorHookPartUrl))
            {
                HandleError();
                return;
            }
            // Device KMATs listed in KmatWithListResponse use the list filter, which also receives
            // the KMAT; all others use the plain filter.
            DtConfigurationResultArgument editedResultArgument = Constants.KmatWithListResponse.Contains(_metaInfos.DeviceKmat) ? MallProductsHelper.FilterListConfiguratorResult(requestAddressTuple.Item1, _metaInfos.DeviceKmat) : MallProductsHelper.FilterConfiguratorResult(requestAddressTuple.Item1);
            if (editedResultArgument == null)
            {
                ClosePopup(PopupCloseStates.Cancel, null);
                return;
            }
            ConnectionHtml = "https://mall.example/mall/servertest/";
            Logger.Info($"Mall-Configuration-Result-Argument:{Environment.NewLine}{editedResultArgument}", this);
            // Logs the filtered argument, then closes with Ok and passes it as the close result.
            ClosePopup(PopupCloseStates.Ok, editedResultArgument);
        }

        protected override void RegistCommands()
        {
            base.RegistCommands();
            // Pairs the navigation handler with the hook filter; the command is rebuilt on each
            // registration and set to null on unregistration.
            NavigateCommand = new DelegateCommand<Tuple<string, string>>(OnNavigateCommandExecute, OnNavigateCommandCanExecute);
        }

        protected override void UnregistCommands()
        {
            base.UnregistCommands();
            NavigateCommand = null;
        }
    }
}
