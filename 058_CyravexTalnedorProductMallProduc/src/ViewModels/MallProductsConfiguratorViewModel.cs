/*
 * Backs a panel that shows the articles of the device picked in the current selection and starts
 * an external product configurator for it. Refresh resolves the device from the selection state,
 * then DefineProperties builds article view models, asks the commercial service for prices
 * asynchronously and derives the completion flag; the price callbacks later write into those same
 * view models. Devices of type "SiriusActConfigurator" get one flat list grouped per rack slot,
 * and other devices get one master plus sorted accessories. The start command checks the
 * connection, shows a modal popup and turns a successful result into article commands on the
 * device. Refresh must run before the commands exist, and Reset disposes the checker and the
 * article view models and detaches from change tracking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.Net;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Text;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Core.ValueObjects;
using Cyravex.Talnedor.Product.MallProductsConfigurator.Views;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using PopupCloseStates = Cyravex.Windows.Prism.Popup.PopupCloseStates;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.ViewModels
{
    /// <summary>
    /// The ViewModel of MallProductsConfiguratorModule
    /// </summary>
    public class MallProductsConfiguratorViewModel : ModuleViewModelBase, IObserver
    {
        #region Fields
        /// <summary>
        /// Passed to the base constructor as the module name.
        /// </summary>
        public const string ApplicationModuleName = "MallProductsConfigurator";
        public const double MinConfiguratorWidth = 1000;

        /// <summary>
        /// Backing list for Accessories. Reset disposes each element and then drops the list.
        /// </summary>
        private IEnumerable<MallProductArticleViewModel> _accessories;
        private IChangeTrackingService _changeTrackingService;
        /// <summary>
        /// Replaced on every Refresh and disposed in Reset. The start command calls Start on it, so
        /// it must exist whenever that command can run.
        /// </summary>
        private ConnectionChecker _checker;
        private ICommercialService _commercialService;
        private ILocaleAppComponent _cultureService;
        /// <summary>
        /// Device from the current selection, set in Refresh and cleared in Reset. While it is
        /// null, DefineProperties and the configuration result handler do nothing.
        /// </summary>
        private Device _device;
        private bool _hasGroups;
        /// <summary>
        /// Holds three states: true or false when the device carries an "IsDtCompleted" value,
        /// false when the first article has an Mlfb, and null when no article has one.
        /// </summary>
        private bool? _isCompleted;
        private ILogger _logger;
        private MallProductArticleViewModel _masterArticle;
        private IPopupService _popupService;
        private IProductService _productService;
        private ISolutionGraph _solutionGraph;
        private IStateMachineClientBusiness _stateMachineBusiness;
        private IStatisticsService _statisticService;
        #endregion
        /// <summary>
        /// Resolves all services at construction. If no service locator is current, every service
        /// field stays null.
        /// </summary>
        public MallProductsConfiguratorViewModel()
            : base(ApplicationModuleName)
        {
            this.DefineServices();
        }
        #region Properties
        /// <summary>
        /// Like the other text properties, this text is looked up per device type, so it changes
        /// after Refresh sets a device and RefreshTextProperties raises it.
        /// </summary>
        public string AboutMallProductConfigText
        {
            get
            {
                return MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeAboutConfigTextId, this.TextProvider, this._device);
            }
        }

        public IEnumerable<MallProductArticleViewModel> Accessories
        {
            get
            {
                return _accessories;
            }

            set
            {
                _accessories = value;
                this.RaisePropertyChanged(() => this.Accessories);
            }
        }

        public bool HasGroups
        {
            get
            {
                return _hasGroups;
            }

            set
            {
                _hasGroups = value;
                this.RaisePropertyChanged(() => this.HasGroups);
            }
        }

        public string HeaderText
        {
            get
            {
                return MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeHeaderTextId, this.TextProvider, this._device);
            }
        }

        public bool? IsCompleted
        {
            get
            {
                return _isCompleted;
            }

            set
            {
                // Skips notification when the value does not change. Because StatusText is derived
                // from this value, it is raised together with it.
                if (value.Equals(this._isCompleted))
                {
                    return;
                }

                this._isCompleted = value;
                this.RaisePropertyChanged(() => this.IsCompleted);
                this.RaisePropertyChanged(() => this.StatusText);
            }
        }

        /// <summary>
        /// Has no change notification of its own. DefineProperties raises it explicitly after
        /// assigning the grouped list.
        /// </summary>
        public IEnumerable<MallProductArticleViewModel> MallProductArticles { get; set; }

        public MallProductArticleViewModel MasterArticle
        {
            get
            {
                return _masterArticle;
            }

            set
            {
                _masterArticle = value;
                this.RaisePropertyChanged(() => this.MasterArticle);
            }
        }

        public string OnlyWithInternetText
        {
            get
            {
                return MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeOnlyWithInternetTextId, this.TextProvider, this._device);
            }
        }

        public string StartConfigText
        {
            get
            {
                return MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeStartConfigTextId, this.TextProvider, this._device);
            }
        }

        /// <summary>
        /// Stays null until Refresh runs RegistCommands, and becomes null again in Reset.
        /// </summary>
        public DelegateCommand StartMallProductsConfigCommand { get; set; }

        public DelegateCommand<string> StartUrlCommand { get; set; }

        public string StatusText
        {
            get
            {
                // A null or false completion state both select the incomplete text, so only an
                // explicit true shows the complete text.
                return this.TextProvider.GetText(this.IsCompleted == null || !this.IsCompleted.Value ? 
                                                 "DTC.ConfigIncomplete" 
                                               : "DTC.ConfigComplete");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Both branches pass the same result fields and Number 1. Only the command type differs,
        /// chosen by an exact, case-sensitive match of Kmat against "3SU1".
        /// </summary>
        private void AddArticlesToSolution(DtConfigurationResultArgument resultArgument)
        {
            if (resultArgument.Kmat == "3SU1")
            {
                new CreateOrUpdateSiriusActArticleCommand
                {
                    CurrentDevice = this._device,
                    ExtractedMlfbs = resultArgument.ExtractedMlfbs,
                    ExtractedSaveData = resultArgument.ExtractedSaveData,
                    IsCompleted = resultArgument.IsCompleted,
                    Kmat = resultArgument.Kmat,
                    Number = 1
                }.Execute(null);
            }
            else
            {
                new CreateOrUpdateMallProductsArticleCommand
                {
                    CurrentDevice = _device,
                    ExtractedMlfbs = resultArgument.ExtractedMlfbs,
                    ExtractedSaveData = resultArgument.ExtractedSaveData,
                    IsCompleted = resultArgument.IsCompleted,
                    Kmat = resultArgument.Kmat,
                    Number = 1,
                }.Execute(null);
            }
        }

        private IEnumerable<MallProductArticleViewModel> CreateGroupedArticles(List<Article> articles)
        {
            // Only racks of the current device are read. Their slots define the groups, and a slot
            // without articles adds nothing.
            var racks = _solutionGraph.GetRacks(_device, false);
            // Without racks the articles are shown ungrouped and projected once into a list, so
            // prices set by the commercial callback land on the instances that are displayed.
            if (!racks.Any())
            {
                return articles.Select(article =>
                {
                    return new MallProductArticleViewModel(article, this._device.DeviceTypeId, this.TextProvider, this._cultureService);
                }).ToList();
            }

            var mallProductArticles = new List<MallProductArticleViewModel>();

            foreach (var rack in racks)
            {
                var slots = _solutionGraph.GetSlots(rack).ToList();
                for (int i = 0; i < slots.Count; i++)
                {
                    var groupedArticles = _solutionGraph.GetArticles(slots[i], false, false);
                    // Slot index i becomes the letter with code i + 65, so slot 0 gives "A" and
                    // slot 2 gives "C". The index restarts for each rack, so two racks both
                    // produce a group "A".
                    var specificGroupName = TextProvider.GetText("MallProductsConfigurator.SiriusAct.GroupName") + " " + (char)(i + 65);
                    var mallArticles = groupedArticles.Select(item => new MallProductArticleViewModel(item, this._device.DeviceTypeId, this.TextProvider, this._cultureService) { GroupName = specificGroupName }).ToList();
                    mallProductArticles.AddRange(mallArticles);
                }
            }

            return mallProductArticles;
        }

        /// <summary>
        /// Collects the master and accessory articles into one request. The master is inserted at
        /// index 0, and OfType drops accessories whose Article is null.
        /// </summary>
        private void DefineArticlePrices(MallProductArticleViewModel masterArticle, IEnumerable<MallProductArticleViewModel> accessories)
        {
            // get all articles
            var articles = accessories?.Select(accessory => accessory.Article).OfType<IArticle>().ToList();
            if (articles == null)
            {
                articles = new List<IArticle>();
            }
            if (masterArticle != null)
            {
                articles.Insert(0, masterArticle.Article);
            }

            // With neither a master nor accessories, no request is made and the current prices
            // stay as they are.
            if (!articles.Any())
            {
                return;
            }

            // get the prices for the mall products
            _commercialService?.GetCommercialDatasAsync(articles, this.OnCommercialCallback);
        }

        /// <summary>
        /// Precedence: a device property that parses as a boolean wins, then a boolean property.
        /// Only after that is the first article inspected, so article data alone never yields true.
        /// </summary>
        private void DefineIsCompleted(List<Article> articles)
        {
            // if there exist is completed property in the mall products device, then use this;
            // otherwise define the IsCompleted by evaluating the article
            var isCompletedValue = this._device.GetProperty("IsDtCompleted");
            if (isCompletedValue is string)
            {
                bool isCompleted;
                // bool.TryParse ignores case and surrounding white space, so " TRUE " sets true. A
                // string such as "yes" fails and falls through to the article check.
                if (bool.TryParse(isCompletedValue as string, out isCompleted))
                {
                    this.IsCompleted = isCompleted;
                    return;
                }
            }
            else if (isCompletedValue is bool)
            {
                IsCompleted = (bool)isCompletedValue;
                return;
            }

            // An empty list has no first article, so the Mlfb is null and IsCompleted becomes
            // null. A first article with any Mlfb gives false.
            if (string.IsNullOrEmpty(articles.FirstOrDefault()?.Mlfb))
            {
                IsCompleted = null;
            }
            else
            {
                IsCompleted = false;
            }
        }

        /// <summary>
        /// Used on the grouped path. The answers go to OnArticlesCommercialCallback, which updates
        /// MallProductArticles.
        /// </summary>
        private void DefinePrices(List<Article> articles)
        {
            // if no articles exist, then abort
            if (!articles.Any())
            {
                return;
            }

            // get the prices for the mall products
            _commercialService?.GetCommercialDatasAsync(articles, this.OnArticlesCommercialCallback);
        }

        /// <summary>
        /// Rebuilds the article view models from the solution graph. It is called from Refresh and
        /// again on each change-tracking notification.
        /// </summary>
        private void DefineProperties()
        {
            if (this._device == null)
            {
                return;
            }

            // get all articles
            var articles = this._solutionGraph.GetArticles<Article>(this._device, false).ToList();

            if (_device.DeviceTypeId == "SiriusActConfigurator")
            {
                this.HasGroups = true;
                this.MallProductArticles = this.CreateGroupedArticles(articles);
                // The grouped list is assigned before prices are requested, so the callback finds
                // it even if the answer comes back at once.
                this.DefinePrices(articles);
                this.DefineIsCompleted(articles);

                // Raised by hand because MallProductArticles is an auto-property.
                this.RaisePropertyChanged(() => this.MallProductArticles);
            }
            else
            {
                // With no articles there is no master and no accessory, so nothing of the previous
                // articles is kept for prices or the configurator start.
                if (articles.Any())
                {
                    // split the master and accessories out of one list
                    this.HasGroups = false;
                    // Only the first article of type Module becomes the master. Articles that are
                    // neither Module nor Accessory are not shown on this path.
                    var master = articles.FirstOrDefault(article => article is Module);
                    if (null != master)
                    {
                        // grab the first master
                        this.MasterArticle = new MallProductArticleViewModel(master, _device.DeviceTypeId, this.TextProvider, this._cultureService);
                    }
                    else
                    {
                        this.MasterArticle = null;
                    }

                    // no matter whether a master exists or not: grab all accessories
                    this.Accessories = articles.OfType<Accessory>().OrderBy(article => article.Mlfb).Select(accessory => new MallProductArticleViewModel(accessory, _device.DeviceTypeId, this.TextProvider, this._cultureService)).ToList();
                }
                else
                {
                    // Clearing the master here also makes GetMasterArticle fall back to
                    // MallProductArticles.
                    this.MasterArticle = null;
                    this.Accessories = new List<MallProductArticleViewModel>();
                }

                // Accessories were ordered by Mlfb when built, so price answers and the view keep
                // that order. Completion is then judged on the unsorted graph list, where the
                // first article may differ from the master.
                this.DefineArticlePrices(this.MasterArticle, this.Accessories);
                this.DefineIsCompleted(articles);
            }
        }

        /// <summary>
        /// After the null check, each service is resolved through ServiceLocator.Current.
        /// </summary>
        private void DefineServices()
        {
            IServiceLocator current = ServiceLocator.Current;
            if (current == null)
            {
                return;
            }

            this._stateMachineBusiness = current.GetInstance<IStateMachineClientBusiness>();
            this._solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            this._logger = ServiceLocator.Current.GetInstance<ILogger>();
            this._productService = ServiceLocator.Current.GetInstance<IProductService>();
            this._changeTrackingService = ServiceLocator.Current.GetInstance<IChangeTrackingService>();
            this._commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
            this._cultureService = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            this._statisticService = ServiceLocator.Current.GetInstance<IStatisticsService>();
            this._popupService = ServiceLocator.Current.GetInstance<IPopupService>();
        }

        /// <returns>The master article or the first found article or null.</returns>
        private Article GetMasterArticle()
        {
            // Prefers MasterArticle and otherwise takes the first grouped article. The result goes
            // to MallProductsHelper.GetMetaInfos, and a null meta result stops the configurator
            // start.
            Article masterArticle;
            if (this.MasterArticle != null)
            {
                masterArticle = this.MasterArticle.Article;
            }
            else if (this.MallProductArticles == null)
            {
                masterArticle = null;
            }
            else
            {
                var firstArticle = this.MallProductArticles.FirstOrDefault();
                if (firstArticle == null)
                {
                    masterArticle = null;
                }
                else if (firstArticle.Article == null)
                {
                    masterArticle = null;
                }
                else
                {
                    masterArticle = firstArticle.Article;
                }
            }

            return masterArticle;
        }

        private Device GetSuitableDevice()
        {
            // Outside a SelectionState no device is chosen, and Refresh then returns early without
            // building anything.
            var currentState = this._stateMachineBusiness.GetCurrentState();
            var selectionState = currentState as SelectionState;
            if (selectionState == null)
            {
                return null;
            }

            // get the selected device, if not found get the parent of the first object
            var suitableDevice = selectionState.SelectedObjects.OfType<Device>().FirstOrDefault();

            // A selected Device is returned directly, and an empty selection returns null.
            // Otherwise the parent Device of the first selected object is used, so selecting an
            // article inside a device still shows that device.
            if (suitableDevice != null || !selectionState.SelectedObjects.Any())
            {
                return suitableDevice;
            }
            
            return _solutionGraph.GetParent<Device>(selectionState.SelectedObjects.First());
        }

        /// <summary>
        /// Called by the change-tracking manager after RegistEvents has attached this instance. Any
        /// tracked change rebuilds all article view models.
        /// </summary>
        public void ObserverSubjectUpdated(object sender, object arg)
        {
            this.DefineProperties();
        }

        /// <summary>
        /// Changes the auto generated prices by the live calculated prices from REST-service.
        /// </summary>
        /// <param name="commercialDatas">A sequence of returned commercial data objects.</param>
        private void OnArticlesCommercialCallback(IEnumerable<CommercialData> commercialDatas)
        {
            // A null sequence is treated like an empty one, and both leave the prices unchanged.
            var datas = commercialDatas?.ToList();
            if (datas == null)
            {
                datas = new List<CommercialData>();
            }

            if (!datas.Any())
            {
                return;
            }

            // MallProductArticles is only assigned for the grouped device type, and a null value
            // here throws. If it came from the ungrouped projection, this loop works on the same
            // view models the view holds.
            foreach (var mallArticle in MallProductArticles)
            {
                // Matches by Article with ==, so a view model only gets data for its own article
                // object. The displayed price comes from the currency and GetPrice(1).
                var data = datas.FirstOrDefault(commercialData => commercialData.Article == mallArticle.Article);

                if (data != null)
                {
                    mallArticle.Price = CurrencyHelper.GetDisplayedPrize(data.Currency, data.GetPrice(1));

                    // An empty description from the service keeps the description the view model
                    // already has.
                    if (!string.IsNullOrEmpty(data.Description))
                    {
                        mallArticle.Description = data.Description;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the auto generated prices and changes them by the live calculated prices from REST-service.
        /// </summary>
        /// <param name="commercialDatas">A sequence of returned commercial data objects.</param>
        private void OnCommercialCallback(IEnumerable<CommercialData> commercialDatas)
        {
            // Handles answers for the master and accessory path, which DefineArticlePrices
            // requested. Null or empty answers leave everything unchanged.
            var datas = commercialDatas?.ToList();
            if (datas == null)
            {
                datas = new List<CommercialData>();
            }

            if (!datas.Any())
            {
                return;
            }

            // refresh the master article
            CommercialData commercialData;
            if (this.MasterArticle != null)
            {
                // The master is matched the same way as accessories. An unmatched master keeps its
                // current price and description.
                commercialData = datas.FirstOrDefault(data => data.Article == this.MasterArticle.Article);
                if (commercialData != null)
                {
                    this.MasterArticle.Price = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1));
                    if (!string.IsNullOrEmpty(commercialData.Description))
                    {
                        this.MasterArticle.Description = commercialData.Description;
                    }
                }
            }

            // refresh the accessories
            foreach (var accessory in this.Accessories ?? Enumerable.Empty<MallProductArticleViewModel>())
            {
                // Each accessory looks up its own entry. Accessories without an entry keep their
                // values.
                commercialData = datas.FirstOrDefault(data => data.Article == accessory.Article);
                if (commercialData != null)
                {
                    accessory.Price = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1));

                    if (!string.IsNullOrEmpty(commercialData.Description))
                    {
                        accessory.Description = commercialData.Description;
                    }
                }
            }
        }

        private void OnMallProductsConfigurationCompleted(DtConfigurationResultArgument resultArgument)
        {
            // Results that arrive after Reset has cleared the device are dropped.
            if (this._device == null)
            {
                return;
            }

            if (this._device.DeviceTypeId == "SitopSystem")
            {
                // For "SitopSystem", the whole result is dropped if any extracted Mlfb is not a
                // member of that device type. For example, if one of three Mlfbs fails the check,
                // none is added.
                if (resultArgument.ExtractedMlfbs.Any(item => !this._productService.IsMemberOfDeviceType(item.Mlfb, "SitopSystem")))
                {
                    return;
                }

                AddArticlesToSolution(resultArgument);
            }
            else
            {
                // add the returned values from the mall config as articles to the device
                AddArticlesToSolution(resultArgument);
            }
        }

        /// <summary>
        /// Shows an error message whose texts depend on the current device type. It is used for an
        /// Error close state and for exceptions during the start.
        /// </summary>
        private void OnMallProductsConfiguratorError()
        {
            var boxText = MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeErrorBoxTextId, TextProvider, _device);
            var headerText = MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeErrorHeaderTextId, TextProvider, _device);

            this._popupService.ShowMessage(headerText, boxText, PopupButtons.Ok, PopupIcon.Error);
        }

        private void OnStartMallProductsConfigCommandExecute()
        {
            // Without a connection, a device-specific message is shown and no popup or statistics
            // entry is created.
            if (!_checker.Start())
            {
                // show error messagebox: no connection
                var boxText = MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeConnectionFailedErrorTextId, TextProvider, _device);
                var headerText = MallProductsHelper.GetDeviceTypeSpecificText(Constants.DeviceTypeConnectionFailedHeaderId, TextProvider, _device);

                _popupService.ShowMessage(headerText, boxText, PopupButtons.Ok, PopupIcon.Error);
                return;
            }

            var masterArticle = GetMasterArticle();
            var metaInfos = MallProductsHelper.GetMetaInfos(this._productService, this._device, masterArticle);
            if (metaInfos == null)
            {
                return;
            }

            try
            {
                // The start is recorded before the popup opens, so it is counted even when the
                // user cancels or an error occurs.
                this.SetStatistics(true, null);
                var popupViewModel = new MallProductsContentViewModel(metaInfos);

                popupViewModel.ConnectMallProdcutsWebConfigurator();

                // Blocks until the popup closes, and only then is the result evaluated.
                var popupResult = this._popupService.ShowModal<MallProductsPopup>(popupViewModel);

                // Sets the web user agent to the commercial service's value after the popup
                // returns, whatever the close state.
                WebUtility.ChangeUserAgent(_commercialService.GetUserAgent());

                // when the mall config was performed: get values to add them to the slot of the current device
                switch (popupResult.ResultState)
                {
                    // Close states other than Success and Error change nothing but still reach the
                    // dispose call below.
                    case PopupCloseStates.Success:
                        var resultArgument = popupResult.ResultInfos as DtConfigurationResultArgument;
                        this.OnMallProductsConfigurationCompleted(resultArgument);
                        this.SetStatistics(false, resultArgument);
                        break;

                    case PopupCloseStates.Error:
                        OnMallProductsConfiguratorError();
                        break;
                }

                popupViewModel.Dispose();
            }
            catch (Exception exception)
            {
                // Any exception during the start shows the error popup and is logged wrapped with
                // this class as the source.
                this.OnMallProductsConfiguratorError();
                this._logger.Error(new Exception("Could not open Mall-Products-configurator. See at inner exception", exception), this);
            }
        }

        /// <summary>
        /// Disables the support-link command for a null or empty Mlfb.
        /// </summary>
        private bool OnStartUrlCommandCanExecute(string mlfb)
        {
            return (!string.IsNullOrEmpty(mlfb));
        }

        private void OnStartUrlCommandExecute(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            // Opens the support page for the Mlfb in the current UI culture.
            this._commercialService.OpenSupportUrl(mlfb, this._cultureService.CurrentCulture);
        }

        /// <summary>
        /// StatusText is raised here because it is looked up through the text provider with the
        /// current culture.
        /// </summary>
        protected override void OnTextChanged(CultureInfo newCultureInfo)
        {
            base.OnTextChanged(newCultureInfo);
            this.RaisePropertyChanged(() => this.StatusText);
        }

        /// <summary>
        /// Order matters: the device must be known before DefineProperties, and the commands and
        /// checker are only created for a found device. The statistics lookup uses the indexer, so
        /// the device type must be a key of DeviceTypeConfiguratorNames.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // get suitable device
            this._device = GetSuitableDevice();
            if (null == this._device)
            {
                return;
            }
            this.DefineProperties();
            this.RegistEvents();
            this.RegistCommands();
            this.StartConnectionChecker();
            this.RefreshTextProperties();

            var data = new Dictionary<string, string>()
                       {
                           { "Source", Constants.DeviceTypeConfiguratorNames[this._device.DeviceTypeId] }
                       };

            // Records that the configurator panel was opened, with the configurator name as
            // source.
            this._statisticService.RecordAsync(GlobalConstants.StatisticsEventIds.OpenMallConfigurator, data);
        }

        /// <summary>
        /// These texts depend on _device, so they are raised after Refresh has set it.
        /// </summary>
        private void RefreshTextProperties()
        {
            this.RaisePropertyChanged(() => this.StartConfigText);
            this.RaisePropertyChanged(() => this.OnlyWithInternetText);
            this.RaisePropertyChanged(() => this.StatusText);
            this.RaisePropertyChanged(() => this.HeaderText);
            this.RaisePropertyChanged(() => this.AboutMallProductConfigText);
        }

        /// <summary>
        /// Creates new command instances on each Refresh. The URL command's can-execute check
        /// rejects empty Mlfbs.
        /// </summary>
        private void RegistCommands()
        {
            this.StartMallProductsConfigCommand = new DelegateCommand(this.OnStartMallProductsConfigCommandExecute);
            this.StartUrlCommand = new DelegateCommand<string>(this.OnStartUrlCommandExecute, this.OnStartUrlCommandCanExecute);
        }

        /// <summary>
        /// Subscribes to change-tracking notifications, which reach ObserverSubjectUpdated.
        /// </summary>
        private void RegistEvents()
        {
            this._changeTrackingService.Manager.Attach(this);
        }

        /// <summary>
        /// Disposes what this instance created and clears the device. MallProductArticles is not
        /// touched here.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (_checker != null)
            {
                _checker.Dispose();
                _checker = null;
            }

            if (_accessories != null)
            {
                this._accessories.ForEach(item =>
                {
                    item.Dispose();
                });
            }

            if (_masterArticle != null)
            {
                _masterArticle.Dispose();
                _masterArticle = null;
            }

            _accessories = null;
            _device = null;
            this.UnregistEvents();
            this.UnregistCommands();
        }

        /// <summary>
        /// With caller true, only the start event is recorded. Otherwise the result event adds one
        /// entry per full Mlfb with its count, so Mlfbs A, A, B give "A" = "2" and "B" = "1". An
        /// unknown device type records an empty source.
        /// </summary>
        private void SetStatistics(bool caller, DtConfigurationResultArgument configurationResult)
        {
            var data = new Dictionary<string, string>();
            var key = string.Empty;
            if (Constants.DeviceTypeConfiguratorNames.ContainsKey(this._device.DeviceTypeId))
            {
                key = Constants.DeviceTypeConfiguratorNames[this._device.DeviceTypeId];
            }

            data.Add("Source", key);

            GlobalConstants.StatisticsEventIds eventId;
            if (caller)
            {
                eventId = GlobalConstants.StatisticsEventIds.MallConfigurationStart;
            }
            else
            {
                eventId = GlobalConstants.StatisticsEventIds.MallConfigurationResult;
                data.AddRange(configurationResult.ExtractedMlfbs.GroupBy(mlfb => mlfb.GetFullMlfb()).
                    ToDictionary(grouping => grouping.Key,
                                 grouping => grouping.Count().ToString()), true);
            }

            this._statisticService.RecordAsync(eventId, data);
        }

        /// <summary>
        /// Disposes any previous checker before creating a new one, so repeated Refresh calls keep
        /// only one.
        /// </summary>
        private void StartConnectionChecker()
        {
            if (_checker != null)
            {
                _checker.Dispose();
                _checker = null;
            }
            _checker = new ConnectionChecker();
        }

        /// <summary>
        /// Clears both commands so bindings see null until the next Refresh.
        /// </summary>
        protected void UnregistCommands()
        {
            this.StartMallProductsConfigCommand = null;
            this.StartUrlCommand = null;
        }

        /// <summary>
        /// Stops change-tracking notifications so a reset instance no longer rebuilds its articles.
        /// </summary>
        private void UnregistEvents()
        {
            this._changeTrackingService.Manager.Detach(this);
        }
        #endregion
    }
}
