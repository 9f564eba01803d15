using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Data;
using Cyravex.Graph;
using Cyravex.State;
using Cyravex.Windows.Clipboard;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Microsoft.Practices.Prism.Commands;
using PriceGroup = Cyravex.Business.ProductDefinition.Model.Prices.PriceGroup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels
{
    /// <summary>
    ///     The master viewmodel contains holds the ipc configurator values.
    /// </summary>
    public class MasterViewModel : BaseViewModel, IIpcConfiguratorPresenter
    {
        private string _currentMlfb;

        private double? _editIpcPrice;
        private PriceGroup _errorPriceGroup;

        private IDictionary<object, bool> _expandIpcGroupsStatus;

        private string _graphicContent;

        private IpcOptionViewModel _invalidNavigateOption;

        private IIpcService _ipcService;
        private bool _isCurrentMlfbValid;

        private int _lastChangedMlfbPosition;

        private int _lastChangedMlfbPositionCount;

        private bool _onlyStockVariantsConfiguration;

        private double _originalIpcPrice;

        private CancellationTokenSource _priceCancellationToken;

        private SearchEngine.ISearchPresenter<string> _searchPresenter;

        private IpcOptionViewModel _selectedIpcOption;

        private StockVariantViewModel _selectedStockVariantsViewModel;

        private string _warningPriceTextIdFront;

        private string _warningPriceTextIdTail;

        private bool _autoExpandGroups = true;

        private IEnumerable<IpcOptionViewModel> _ipcOptions = new List<IpcOptionViewModel>();

        public bool ShowMflbDigit { get; set; } = true;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MasterViewModel" /> class.
        /// </summary>
        /// <param name="metaInfos">The meta infos.</param>
        public MasterViewModel(IpcConfiguratorMetaInfos metaInfos)
            : base(metaInfos)
        {
            DefineServices();
            RegistCommands();
            DefineIpcOptions();
            DefineIpcConfigurator(true);
            DefineIpcConfiguratorPrintMetaInfos();
            AutoExpandGroups = true;
            OpenSupportHelp += OnOpenSupportHelp;
        }

        public bool AutoExpandGroups
        {
            get => _autoExpandGroups;
            set
            {
                _autoExpandGroups = value;
                RaisePropertyChanged(() => AutoExpandGroups);
            }
        }

        /// <summary>
        ///     Gets the Configuration Mode of the current configurator
        /// </summary>
        public ConfiguratorModes ConfiguratorMode => IpcMetaInfos?.ConfiguratorMode ?? ConfiguratorModes.Debug;

        /// <summary>
        ///     Gets the copy visible content command.
        /// </summary>
        /// <value>The copy visible content command.</value>
        public DelegateCommand CopyVisibleContentCommand { get; private set; }

        /// <summary>
        ///     Gets the create docx command.
        /// </summary>
        /// <value>The create docx command.</value>
        public DelegateCommand CreateDocxCommand { get; private set; }

        /// <summary>
        ///     Gets the create PDF command.
        /// </summary>
        /// <value>The create PDF command.</value>
        public DelegateCommand CreatePdfCommand { get; private set; }

        /// <summary>
        ///     Gets the currency.
        /// </summary>
        /// <value>The currency.</value>
        public string Currency => IpcMetaInfos?.ConfiguratorMode != ConfiguratorModes.WithFixPriceChange
            ? IpcMetaInfos?.Currency
            : null;

        /// <summary>
        ///     Gets the current culture info.
        /// </summary>
        /// <value>The current culture info.</value>
        public CultureInfo CurrentCultureInfo => IpcMetaInfos?.LocaleAppComponent.CurrentCulture;

        /// <summary>
        ///     Gets the current MLFB.
        /// </summary>
        /// <value>The current MLFB.</value>
        public string CurrentMlfb
        {
            get => _currentMlfb;
            private set
            {
                var oldMlfb = _currentMlfb;
                _currentMlfb = value;
                RaiseMlfbChanged(_currentMlfb, oldMlfb);
                RaisePropertyChanged(() => CurrentMlfb);
            }
        }

        /// <summary>
        ///     Gets the color of the current price group  as hex string.
        /// </summary>
        /// <value>The color of the current price.</value>
        public string CurrentPriceGroupColor =>
            IpcPriceGroup != null ? IpcPriceGroup.HexColor : "???";

        /// <summary>
        ///     Gets the name of the current price group.
        /// </summary>
        /// <value>The name of the current price group.</value>
        public string CurrentPriceGroupName =>
            IpcPriceGroup != null ? IpcPriceGroup.Name : "???";

        /// <summary>
        ///     Gets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public string DeviceId => IpcMetaInfos?.Device != null ? IpcMetaInfos.Device.Id : string.Empty;

        /// <summary>
        ///     Gets or sets the edit ipc price.
        /// </summary>
        /// <value>The edit ipc price.</value>
        public double EditIpcPrice
        {
            // With no user edit, the edited price follows the original price, so
            // IsUserEditIpcPrice stays false.
            get => _editIpcPrice ?? OriginalIpcPrice;
            set
            {
                _editIpcPrice = value;
                UpdateIpcPrice(_editIpcPrice);
                RaisePropertyChanged(() => EditIpcPrice);
                RaisePropertyChanged(() => IsUserEditIpcPrice);
            }
        }

        /// <summary>
        ///     Gets the name of the error price group.
        /// </summary>
        /// <value>The name of the error price group.</value>
        public string ErrorPriceGroupName => _errorPriceGroup.Name;

        /// <summary>
        ///     Gets the expand IPC groups status.
        /// </summary>
        /// <value>The expand IPC groups status.</value>
        public IDictionary<object, bool> ExpandIpcGroupsStatus => _expandIpcGroupsStatus ?? (_expandIpcGroupsStatus = new Dictionary<object, bool>());

        /// <summary>
        ///     Goes to order list command.
        /// </summary>
        /// <value>The go to order list command.</value>
        public DelegateCommand GoToOrderListCommand { get; set; }

        /// <summary>Gets or sets the graphic.</summary>
        /// <value>The graphic.</value>
        public string GraphicContent
        {
            get => _graphicContent;
            set
            {
                _graphicContent = value;
                RaisePropertyChanged(() => GraphicContent);
            }
        }

        /// <summary>
        ///     Gets or sets the ipc option view model which can be navigated to on an invalid option.
        /// </summary>
        /// <value>The ipc option view model which can be navigated to.</value>
        public IpcOptionViewModel InvalidNavigateOption
        {
            get => _invalidNavigateOption;
            set
            {
                _invalidNavigateOption = value;
                RaisePropertyChanged(() => InvalidNavigateOption);
            }
        }

        /// <summary>
        ///     Gets or sets the ipc base price.
        /// </summary>
        /// <value>The ipc base price.</value>
        public double IpcBasePrice { get; private set; }

        /// <summary>
        ///     Gets the ipc base price without discount.
        /// </summary>
        /// <value>The ipc base price without discount.</value>
        public double IpcBasePriceWithoutDiscount =>
            PriceDisplayHelper.GetPriceWithoutDiscount(IpcBasePrice, IpcPriceGroup, _ipcService);

        /// <summary>
        ///     Gets or sets the ipc configurator print meta infos.
        /// </summary>
        /// <value>The ipc configurator print meta infos.</value>
        public IpcConfiguratorPrintMetaInfo IpcConfiguratorPrintMetaInfo { get; set; }

        /// <summary>
        ///     Gets or sets the ipc options.
        /// </summary>
        /// <value>The ipc options.</value>
        public IEnumerable<IpcOptionViewModel> IpcOptions
        {
            get => _ipcOptions;
            set
            {
                _ipcOptions = value ?? new List<IpcOptionViewModel>();
                RaisePropertyChanged(() => IpcOptions);
            }
        }

        /// <summary>
        ///     Gets or sets the ipc price group.
        /// </summary>
        /// <value>The ipc price group.</value>
        public PriceGroup IpcPriceGroup { get; set; }

        /// <summary>
        ///     Gets the name of the ipc type.
        /// </summary>
        /// <value>The name of the ipc type.</value>
        public string IpcTypeName { get; private set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is calculation running.
        /// </summary>
        /// <value><c>true</c> if this instance is calculation running; otherwise, <c>false</c>.</value>
        public bool IsCalculationRunning { get; set; }

        /// <summary>
        ///     Gets a value indicating whether the commercial service is connected.
        /// </summary>
        public bool IsCommercialConnected => IpcMetaInfos?.CommercialService != null && IpcMetaInfos.CommercialService.IsMember();

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is current MLFB valid.
        /// </summary>
        public bool IsCurrentMlfbValid
        {
            get => _isCurrentMlfbValid;
            set
            {
                _isCurrentMlfbValid = value;
                RaisePropertyChanged(() => IsCurrentMlfbValid);
                NavigateToInvalidOption.RaiseCanExecuteChanged();
                SupportHelpCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is local production.
        /// </summary>
        /// <value><c>true</c> if this instance is local production; otherwise, <c>false</c>.</value>
        public bool IsLocalProduction => IpcOptions.Any(option => option.IsSelected && option.IsLocalProduction);

        /// <summary>
        ///     Gets a value indicating whether the local production column should be visible.
        /// </summary>
        public bool IsLocalProductionColumnVisible => IpcMetaInfos.AssemblyCenter != null;

        /// <summary>
        ///     Gets a value indicating whether the price text box has value constraints
        /// </summary>
        public override bool IsUserEditIpcPrice => Math.Abs(EditIpcPrice - OriginalIpcPrice) > double.Epsilon;

        /// <summary>
        ///     Gets or sets the last changed MLFB position.
        /// </summary>
        /// <value>The last changed MLFB position.</value>
        public int LastChangedMlfbPosition
        {
            get => _lastChangedMlfbPosition;
            set
            {
                if (_lastChangedMlfbPosition == value)
                {
                    return;
                }

                _lastChangedMlfbPosition = value;
                RaisePropertyChanged(() => LastChangedMlfbPosition);
            }
        }

        /// <summary>
        ///     Gets or sets the last changed MLFB positions.
        /// </summary>
        /// <value>The last changed MLFB positions.</value>
        public int LastChangedMlfbPositionCount
        {
            get => _lastChangedMlfbPositionCount;
            set
            {
                if (_lastChangedMlfbPositionCount == value)
                {
                    return;
                }

                _lastChangedMlfbPositionCount = value;
                RaisePropertyChanged(() => LastChangedMlfbPositionCount);
            }
        }

        /// <summary>
        ///     Gets the assembly center local production tooltip.
        /// </summary>
        public string LocalProductionToolTip => IpcMetaInfos.AssemblyCenter?.Note;

        /// <summary>
        ///     Gets the navigate to invalid option.
        /// </summary>
        /// <value>The navigate to invalid option.</value>
        public DelegateCommand NavigateToInvalidOption { get; private set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is only show stock variants.
        /// </summary>
        /// <value><c>true</c> if this instance is only show stock variants; otherwise, <c>false</c>.</value>
        public bool OnlyStockVariantsConfiguration
        {
            get => _onlyStockVariantsConfiguration;
            set
            {
                _onlyStockVariantsConfiguration = value;
                RaisePropertyChanged(() => OnlyStockVariantsConfiguration);
            }
        }

        /// <summary>
        ///     Gets the original ipc price.
        /// </summary>
        /// <value>The original ipc price.</value>
        public double OriginalIpcPrice => _originalIpcPrice;

        /// <summary>
        ///     Gets the original ipc price without discount.
        /// </summary>
        /// <value>The original ipc price without discount.</value>
        public double OriginalIpcPriceWithoutDiscount =>
            PriceDisplayHelper.GetPriceWithoutDiscount(OriginalIpcPrice, IpcPriceGroup, _ipcService);

        /// <summary>
        ///     Gets the search presenter.
        /// </summary>
        /// <value>The search presenter.</value>
        public SearchEngine.ISearchPresenter<string> SearchPresenter =>
            _searchPresenter ?? DefineSearchPresenter();

        /// <summary>
        ///     Gets or sets the selected ipc option.
        /// </summary>
        /// <value>The selected ipc option.</value>
        public IpcOptionViewModel SelectedIpcOption
        {
            get => _selectedIpcOption;
            set
            {
                // In stock-only mode option clicks are ignored, and the selection can only change
                // through stock variants.
                if (OnlyStockVariantsConfiguration)
                {
                    return;
                }

                _selectedIpcOption = value;
                if (_selectedIpcOption != null && _selectedIpcOption.IsEnabled)
                {
                    UpdateMlfbByOption(_selectedIpcOption);
                }

                RaisePropertyChanged(() => SelectedIpcOption);
            }
        }

        /// <summary>
        ///     Gets or sets the selected stock variant.
        /// </summary>
        /// <value>The selected stock variant.</value>
        public StockVariantViewModel SelectedStockVariantsViewModel
        {
            get => _selectedStockVariantsViewModel;
            set
            {
                _selectedStockVariantsViewModel = value;
                if (_selectedStockVariantsViewModel != null)
                {
                    UpdateBySearchObject(_selectedStockVariantsViewModel.Mlfb, true);

                    // The option selection is cleared through the field, so the setter does not
                    // change the order code again.
                    _selectedIpcOption = null;

                    RaisePropertyChanged(() => SelectedIpcOption);
                }

                RaisePropertyChanged(() => SelectedStockVariantsViewModel);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the price groups should be checked and shown in this ipc.
        /// </summary>
        public bool ShowAndCheckPriceGroups => IpcMetaInfos.ShowAndCheckPriceGroups;

        /// <summary>
        ///     Gets a value indicating whether charged options (EditLPrice) are editable.
        /// </summary>
        public bool ShowCustomerPriceEdit => IpcMetaInfos.ShowCustomerPriceEdit;

        /// <summary>
        ///     Gets a value indicating whether price reduction is displayed
        /// </summary>
        public bool ShowReductedPrice => IpcMetaInfos.ShowReductedPrice;

        /// <summary>
        ///     Gets or sets the stock variants.
        /// </summary>
        /// <value>The stock variants.</value>
        public IEnumerable<StockVariantViewModel> StockVariants { get; private set; }

        /// <summary>
        /// Gets or sets the command for supporthelp.
        /// </summary>
        public DelegateCommand SupportHelpCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to toggle the mflb digit visiblility of the configuration
        /// </summary>
        public DelegateCommand ToggleMlfbDigitCommand { get; private set; }

        /// <summary>
        ///     Gets or sets the warning price text identifier.
        /// </summary>
        /// <value>The warning price text identifier for the front part.</value>
        public string WarningPriceTextIdFront
        {
            get => _warningPriceTextIdFront;
            set
            {
                _warningPriceTextIdFront = value;
                RaisePropertyChanged(() => WarningPriceTextIdFront);
            }
        }

        /// <summary>
        ///     Gets or sets the warning price text identifier.
        /// </summary>
        /// <value>The warning price text identifier for the tail part.</value>
        public string WarningPriceTextIdTail
        {
            get => _warningPriceTextIdTail;
            set
            {
                _warningPriceTextIdTail = value;
                RaisePropertyChanged(() => WarningPriceTextIdTail);
            }
        }

        /// <summary>
        ///     Asks for new ipc.
        /// </summary>
        /// <param name="messageText"> The message text. </param>
        /// <param name="titleText"> The title text. </param>
        /// <param name="newIpcType"> New type of the ipc. </param>
        /// <returns> Returns true if yes otherwise false. </returns>
        private bool AskForNewIpc(string messageText, string titleText, IBusinessObject newIpcType)
        {
            if (IpcMetaInfos.PopupService != null)
            {
                return IpcMetaInfos.PopupService
                                   .ShowMessage(
                                                titleText,
                                                messageText,
                                                newIpcType != null
                                                    ? PopupButtons.YesNo
                                                    : PopupButtons.Ok,
                                                newIpcType != null
                                                    ? PopupIcon.Question
                                                    : PopupIcon.Error)
                                   .ResultState == PopupCloseStates.Yes;
            }

            // Without a popup service, the dialog service is used instead, with the same buttons
            // and icon.
            return MessageBoxResult.Yes == IpcMetaInfos
                                          .DialogService
                                          .ShowMessageBox(
                                                          messageText,
                                                          titleText,
                                                          newIpcType != null
                                                              ? MessageBoxButton.YesNo
                                                              : MessageBoxButton.OK,
                                                          newIpcType != null
                                                              ? MessageBoxImage.Question
                                                              : MessageBoxImage.Error);
        }

        /// <summary>
        ///     Defines the ipc configurator.
        /// </summary>
        /// <param name="updateIpcConfigurator"> Determines whether the ipc configurator should be updated. </param>
        private void DefineIpcConfigurator(bool updateIpcConfigurator)
        {
            if (IpcMetaInfos?.IpcTypeStructure == null)
            {
                return;
            }

            var ipcType = _ipcService.GetIpcType(IpcMetaInfos.IpcTypeStructure);

            if (IpcMetaInfos.IpcTypeStructure != null)
            {
                CurrentMlfb = IpcMetaInfos.CurrentMlfb ??
                              _ipcService.GetBaseMlfb(IpcMetaInfos.IpcTypeStructure, ipcType);

                var fixOptions = IpcHelper
                        .GetPreConfiguredIpcs(
                                              IpcMetaInfos.IpcTypeStructure as IProductDefinitionGraph)
                        .Where(pci => pci.IsOptional)
                        .ToList();

                var baseMlfb = new PreConfiguredIpc(
                                                    IpcMetaInfos.TextProvider.GetText("BaseMlfb"),
                                                    _ipcService.GetBaseMlfb(IpcMetaInfos.IpcTypeStructure, ipcType),
                                                    false);
                fixOptions.Add(baseMlfb);

                StockVariants = fixOptions.OrderBy(pcpc => pcpc.Name)
                                          .Select(
                                                  item =>
                                                  new StockVariantViewModel(
                                                                            item,
                                                                            IpcMetaInfos.IpcTypeStructure,
                                                                            _ipcService)).ToList();
                RaisePropertyChanged(() => StockVariants);

                IpcTypeName = _ipcService.GetLocaleText(IpcMetaInfos.IpcTypeStructure, ipcType, TextTypes.Name);

                if (_ipcService.GetIpcGraphic(IpcMetaInfos.IpcTypeStructure) is Graphic graphic)
                {
                    GraphicContent = graphic.GraphicContent;
                }

                if (IpcMetaInfos.Device != null)
                {
                    var editLPrice = _ipcService.GetLPrice(IpcMetaInfos.IpcTypeStructure, IpcMetaInfos.Device, IpcPriceGroup);
                    // A result of -1 from GetLPrice means no stored edited price, so the edit
                    // field keeps following the original price.
                    if (Math.Abs(editLPrice - -1d) > double.Epsilon)
                    {
                        _editIpcPrice = editLPrice;
                    }
                }

                if (updateIpcConfigurator)
                {
                    UpdateBySearchObject(CurrentMlfb, true);
                }

                // Without a price group the stock-only mode is never set, and no base price is
                // loaded.
                if (null == IpcPriceGroup)
                {
                    return;
                }

                OnlyStockVariantsConfiguration =
                    _ipcService.IsConfigurableOnlyByStockVariants(IpcMetaInfos.IpcTypeStructure);

                if (IsCommercialConnected)
                {
                    var editIpcPrice = _ipcService.GetNettoEditLPrice(ipcType);
                    if (!editIpcPrice.HasValue)
                    {
                        var commercialData =
                            IpcMetaInfos.CommercialService.GetCommercialData(
                                                                             _ipcService.GetBaseMlfb(
                                                                                                     IpcMetaInfos
                                                                                                        .IpcTypeStructure,
                                                                                                     ipcType));
                        if (commercialData != null)
                        {
                            IpcBasePrice = commercialData.Price;
                        }
                    }
                    else
                    {
                        // A factor of 0 counts as "no factor", and the edited net price is used
                        // unscaled.
                        IpcBasePrice = 0 == IpcPriceGroup.Factor
                            ? (double)editIpcPrice.Value
                            : (double)editIpcPrice.Value * IpcPriceGroup.Factor;
                    }
                }
            }
        }

        /// <summary>
        ///     Defines the ipc configurator print meta information.
        /// </summary>
        private void DefineIpcConfiguratorPrintMetaInfos()
        {
            IpcConfiguratorPrintMetaInfo = new IpcConfiguratorPrintMetaInfo
                                               {
                                                       IpcTypeStructure = IpcMetaInfos.IpcTypeStructure,
                                                       PrintWithPrices = IsCommercialConnected
                                               };

            if (IpcPriceGroup != null)
            {
                var discount = _ipcService.GetDiscountFactor(IpcPriceGroup);
                IpcConfiguratorPrintMetaInfo.PrintWithDiscount = !(Math.Abs(discount - 1.0) < double.Epsilon);
                IpcConfiguratorPrintMetaInfo.IsUserEditIpcPrice = IsUserEditIpcPrice;
            }

            if (!IpcMetaInfos.CollapsedIpcGroupsIds.Any())
            {
                return;
            }

            var groupsIds = IpcMetaInfos.CollapsedIpcGroupsIds.ToList();

            foreach (var ipcGroup in IpcOptions
                                       .DistinctBy(viewModel => viewModel.ParentOption)
                                       .Select(option => option.ParentOption)
                                       .ToList())
            {
                // A group is expanded unless its id is among the collapsed ids.
                var groupId = groupsIds.FirstOrDefault(optionId => optionId == ipcGroup.Id);
                // The status is overwritten when this method runs a second time, through PDF or
                // Word export, while collapsed ids exist.
                ExpandIpcGroupsStatus[ipcGroup] = groupId == null;
            }
        }

        /// <summary>
        ///     Defines the ipc options.
        /// </summary>
        private void DefineIpcOptions()
        {
            if (string.IsNullOrEmpty(IpcMetaInfos.IpcType) && null == IpcMetaInfos.Device)
            {
                return;
            }

            var ipcTypeName = !string.IsNullOrEmpty(IpcMetaInfos.IpcType)
                ? IpcMetaInfos.IpcType
                : IpcMetaInfos.Device.DeviceTypeId;

            var ipcTypeStructure =
                _ipcService.GetIpcTypeStructure(ipcTypeName, IpcMetaInfos.CapdFilePath, true) as
                    IProductDefinitionGraph;
            IpcMetaInfos.IpcTypeStructure = ipcTypeStructure;

            if (IpcMetaInfos.IpcTypeStructure == null)
            {
                throw new IpcConfiguratorPresenterException("ipc business graph could not found");
            }

            IpcPriceGroup = _ipcService.GetPriceGroup(IpcMetaInfos.IpcTypeStructure) as PriceGroup;

            // First throws if the structure has no group with this name. This name comes from the
            // device type when no PC type is set.
            var group = ((IProductDefinitionGraph)IpcMetaInfos.IpcTypeStructure).Nodes.OfType<Group>().First(
             nd => nd.Name == ipcTypeName);

            _errorPriceGroup = IpcPriceGroup ?? PriceGroupHelper.GetPriceGroupForElement(ipcTypeStructure, group);

            // A missing price group, or one with a factor of 0, leaves the options list empty
            // while price groups are checked, so the configurator shows the warning texts only.
            if (!IsValidPriceGroup())
            {
                return;
            }

            var optionViewModels = new List<IpcOptionViewModel>();

            foreach (var optionList in _ipcService.GetIpcOptions(ipcTypeStructure))
            {
                var mlfbPosition = _ipcService.GetMlfbPosition(IpcMetaInfos.IpcTypeStructure, optionList.Key);

                var collection = optionList
                                .Value.OfType<OptionListValue>()
                                .Select(
                                        ipcOption =>
                                        new IpcOptionViewModel(
                                                               IpcMetaInfos,
                                                               ipcOption,
                                                               optionList.Key as OptionList,
                                                               IpcPriceGroup,
                                                               mlfbPosition))
                                .ToList();

                collection.ForEach(ovm => ovm.Selected += OptionSelected);
                optionViewModels.AddRange(collection);
            }

            // The options are sorted by parent sorting first, and option sorting decides the
            // order within a parent.
            var orderedOptions = optionViewModels
                                .OrderBy(model => model.ParentSorting)
                                .ThenBy(model => model.Option.Sorting)
                                .ToList();

            var fixIpcContent = _ipcService.GetFixIpcContent(IpcMetaInfos.IpcTypeStructure);
            // The fixed content becomes the first row, priced at the base order code.
            // Without a commercial service the row has no price.
            if (!string.IsNullOrEmpty(fixIpcContent))
            {
                var commercialData =
                    IpcMetaInfos.CommercialService?.GetCommercialData(
                                                                     _ipcService.GetBaseMlfb(
                                                                                             IpcMetaInfos
                                                                                                .IpcTypeStructure,
                                                                                             group));
                orderedOptions.Insert(
                                      0,
                                      new IpcOptionViewModel(
                                                             IpcMetaInfos,
                                                             IpcPriceGroup,
                                                             fixIpcContent,
                                                             commercialData?.Price));
            }

            IpcOptions = orderedOptions;
        }

        /// <summary>
        ///     Defines the search presenter.
        /// </summary>
        /// <returns> The SearchPresenter of the search engine. </returns>
        private SearchEngine.ISearchPresenter<string> DefineSearchPresenter()
        {
            if (IpcMetaInfos == null)
            {
                return null;
            }

            _searchPresenter = null;

            var mlfbSearchInfos = new SearchEngine.SearchMetaInfo<string>(
                                                                          SearchEngine.SearchTypes.Normal,
                                                                          System.Windows.Controls.CharacterCasing.Upper)
                                      {
                                              LocalizedWatermarkText =
                                                  _ipcService.GetLocaleText(
                                                                            "Watermark.Search.Mlfb",
                                                                            TextTypes.ScreenText),
                                              ToolTipText = _ipcService.GetLocaleText(
                                                               "IpcConfigurator.Search.ToolTip",
                                                               TextTypes.ScreenText),
                                              WatermarkTextId = "Watermark.Search.Mlfb"
                                      };

            _searchPresenter = SearchEngine.SearchPresenterFactory.GetStringSearchPresenter(mlfbSearchInfos);
            _searchPresenter.SearchObjectChanged += OnSearchObjectChanged;

            return _searchPresenter;
        }

        /// <summary>
        ///     Defines the services.
        /// </summary>
        private void DefineServices()
        {
            if (IpcMetaInfos == null)
            {
                return;
            }

            if (IpcMetaInfos.IpcService == null)
            {
                throw new Exception("no ipc service defined.");
            }

            _ipcService = IpcMetaInfos.IpcService;
        }

        /// <summary>
        ///     Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            // The getter is used here, and it creates a new presenter when none exists. Dispose
            // therefore may build one before disposing it.
            if (SearchPresenter != null)
            {
                SearchPresenter.SearchObjectChanged -= OnSearchObjectChanged;
                SearchPresenter.Dispose();
            }

            _searchPresenter = null;

            IpcOptions?.ForEach(item => item.Selected -= OptionSelected);
            IpcOptions?.ForEach(item => item.Dispose());
            _ipcOptions = null;
            MlfbChanged = null;
            _currentMlfb = null;
            StockVariants = null;
            IpcPriceGroup = null;
            _selectedStockVariantsViewModel = null;
            _currentMlfb = null;
            _graphicContent = null;
            _autoExpandGroups = true;
            _expandIpcGroupsStatus = null;
            _invalidNavigateOption = null;

            base.Dispose();
        }

        /// <summary>
        ///     Gets the export datas.
        /// </summary>
        /// <returns> A new instance of the DataTable class. </returns>
        public DataTable GetExportDatas()
        {
            if (ConfiguratorMode == ConfiguratorModes.WithFixPriceChange)
            {
                return null;
            }

            return ExportIpcHelperBase.GetExportContent(
                                                        this,
                                                        IpcOptions,
                                                        IpcMetaInfos,
                                                        IpcPriceGroup,
                                                        IpcConfiguratorPrintMetaInfo);
        }

        /// <summary>
        ///     Gets the printing object.
        /// </summary>
        /// <returns> Returns a instance of the IpcPrintObject class. </returns>
        public IpcPrintObject GetPrintingObject()
        {
            return ExportIpcHelperBase.GetPrintObject(
                                                      this,
                                                      IpcOptions,
                                                      IpcMetaInfos,
                                                      IpcPriceGroup,
                                                      IpcConfiguratorPrintMetaInfo);
        }

        private string GetFormatedPrice(bool isDiscount, double? price)
        {
            if (!price.HasValue)
            {
                return string.Empty;
            }

            var currency = Currency;
            var formatOption = isDiscount
                                   ? "(L2: {0:N} {1})"
                                   : "{0:N} {1}";
            // A null currency leaves only a trailing space. This happens in fixed price change
            // mode.
            return string.Format(formatOption, price, currency);
        }

        /// <summary>
        ///     Determines whether [is valid price group].
        /// </summary>
        /// <returns><c>true</c> if [is valid price group]; otherwise, <c>false</c>.</returns>
        private bool IsValidPriceGroup()
        {
            if (!ShowAndCheckPriceGroups)
            {
                return true;
            }

            WarningPriceTextIdFront = null;
            WarningPriceTextIdTail = null;

            if (null == IpcPriceGroup)
            {
                WarningPriceTextIdFront =
                    IpcMetaInfos.TextProvider.GetText("Ipc.Option.NoPriceGroup.Front");
                WarningPriceTextIdTail = IpcMetaInfos.TextProvider.GetText("Ipc.Option.NoPriceGroup.Tail");

                return false;
            }

            if (0 == IpcPriceGroup.Factor)
            {
                WarningPriceTextIdFront =
                    IpcMetaInfos.TextProvider.GetText("Ipc.Option.NoPriceGroupFactor");
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Merges the current search mlfb which may partially valid with the complete built and valid mlfb.
        /// </summary>
        /// <param name="ipcTypeStructure"> The ipc structure. </param>
        /// <param name="ipcType"> The IPC business object. </param>
        /// <param name="mlfb"> The current mlfb string. </param>
        /// <returns> The merged mlfb which should be valid. </returns>
        private string MergeSearchMlfbWithBaseMlfb(IXGraph ipcTypeStructure, IBusinessObject ipcType, string mlfb)
        {
            if (ipcTypeStructure == null)
            {
                return mlfb;
            }

            if (ipcType == null)
            {
                return mlfb;
            }

            var baseMlfb = IpcMetaInfos.IpcService.GetBaseMlfb(ipcTypeStructure, ipcType);

            if (string.IsNullOrEmpty(mlfb))
            {
                return baseMlfb;
            }

            var baseMlfbDashless = baseMlfb.Replace("-", string.Empty);
            var mlfbDashless = mlfb.Replace("-", string.Empty);
            // The typed prefix keeps its characters, and the rest comes from the base code at the
            // same positions. For example, a prefix "ABC" merged with a base "XYZ12" gives "ABC12"
            // before normalizing. Dashes are removed first so that positions line up, and
            // NormalizeMlfb puts them back. If the typed code is longer than the base code once
            // dashes are removed, Remove throws.
            return IpcQueries.NormalizeMlfb(mlfbDashless + baseMlfbDashless.Remove(0, mlfbDashless.Count()), false);
        }

        /// <summary>
        ///     Determines whether on copy visible content command can execute.
        /// </summary>
        /// <returns><c>true</c> when the command can execute; otherwise, <c>false</c>.</returns>
        private bool OnCopyVisibleContentCommandCanExecute()
        {
            if (!IsCurrentMlfbValid)
            {
                return false;
            }

            return IpcOptions.Any() && !(ConfiguratorMode == ConfiguratorModes.WithFixPriceChange);
        }

        /// <summary>
        ///     Executes the copy visible content command.
        /// </summary>
        private void OnCopyVisibleContentCommandExecute()
        {
            if (ConfiguratorMode == ConfiguratorModes.WithFixPriceChange)
            {
                return;
            }

            var exportTable = ExportIpcHelperBase.GetExportContent(
                                                                   this,
                                                                   IpcOptions,
                                                                   IpcMetaInfos,
                                                                   IpcPriceGroup,
                                                                   null);

            if (exportTable == null)
            {
                return;
            }

            var textAsScv = exportTable.ToCsv();
            var tabbedText = exportTable.ToTabbedText();

            ClipboardHelper.SetTextAsScvAndAsTabbedText(textAsScv, tabbedText);

            var clipboardText = _ipcService
                                       .GetLocaleText(
                                                      "Ipc.Export.ClipboardText",
                                                      TextTypes.ScreenText);
            var clipboardTitle = _ipcService
                                        .GetLocaleText(
                                                       "Ipc.Export.ClipboardTitle",
                                                       TextTypes.ScreenText);

            if (IpcMetaInfos.PopupService != null)
            {
                IpcMetaInfos.PopupService.ShowMessage(
                                                      clipboardTitle,
                                                      clipboardText,
                                                      PopupButtons.Ok,
                                                      PopupIcon.Info);
            }
            else
            {
                IpcMetaInfos.DialogService.ShowMessageBox(
                                                          clipboardText,
                                                          clipboardTitle,
                                                          MessageBoxButton.OK,
                                                          MessageBoxImage.Information);
            }
        }

        /// <summary>
        ///     Determines whether on create docx command can execute.
        /// </summary>
        /// <returns><c>true</c> when the command can execute; otherwise, <c>false</c>.</returns>
        private bool OnCreateDocxCommandCanExecute()
        {
            if (!IsCurrentMlfbValid)
            {
                return false;
            }

            return IpcOptions.Any() && !(ConfiguratorMode == ConfiguratorModes.WithFixPriceChange);
        }

        /// <summary>
        ///     Executes the create docx command.
        /// </summary>
        private void OnCreateDocxCommandExecute()
        {
            // The print meta infos are rebuilt before each export so that they match the current
            // prices and groups.
            DefineIpcConfiguratorPrintMetaInfos();
            Export?.Invoke(PrintFormats.Docx);
        }

        /// <summary>
        ///     Determines whether [create PDF command can execute].
        /// </summary>
        /// <returns> If true the pdf option is available; otherwise false. </returns>
        private bool OnCreatePdfCommandCanExecute()
        {
            if (!IsCurrentMlfbValid)
            {
                return false;
            }

            return IpcOptions.Any() && !(ConfiguratorMode == ConfiguratorModes.WithFixPriceChange);
        }

        /// <summary>
        ///     Executes the create PDF command.
        /// </summary>
        private void OnCreatePdfCommandExecute()
        {
            DefineIpcConfiguratorPrintMetaInfos();
            Export?.Invoke(PrintFormats.Pdf);
        }

        /// <summary>
        ///     Determines whether on go to order list command can execute.
        /// </summary>
        /// <returns>Always returns true.</returns>
        private bool OnGoToOrderListCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Executes the go to order list command.
        /// </summary>
        private void OnGoToOrderListCommandExecute()
        {
            OpenOrderList?.Invoke();
        }

        /// <summary>
        ///     Determines whether on navigate to invalid option command can execute.
        /// </summary>
        /// <returns><c>true</c> when the command can navigate; otherwise, <c>false</c>.</returns>
        private bool OnNavigateToInvalidOptionCanExecute()
        {
            return !IsCurrentMlfbValid;
        }

        /// <summary>
        ///     Executes the go to invalid option command.
        /// </summary>
        private void OnNavigateToInvalidOptionExecute()
        {
            var invalidOptions = IpcOptions.Where(option => !string.IsNullOrEmpty(option.InvalidOptionText)).ToList();

            if (!invalidOptions.Any())
            {
                return;
            }

            var invalidNavigationIndex = 0;

            if (InvalidNavigateOption != null)
            {
                var currentIndex = invalidOptions.IndexOf(InvalidNavigateOption);
                // Navigation moves through the invalid options in a cycle, going back to the first
                // after the last, or when the current one is no longer invalid, since IndexOf then
                // gives -1.
                if (invalidOptions.Count > currentIndex + 1)
                {
                    invalidNavigationIndex = currentIndex + 1;
                }
            }

            InvalidNavigateOption = invalidOptions[invalidNavigationIndex];
            // The field is set directly to move the view to the option without changing the order
            // code.
            _selectedIpcOption = InvalidNavigateOption;

            RaisePropertyChanged(() => SelectedIpcOption);
        }

        /// <summary>
        ///     Executes the open support help command.
        /// </summary>
        private void OnOpenSupportHelp()
        {
            if (IpcMetaInfos?.CommercialService == null)
            {
                return;
            }

            //Commercial must be connected, otherwise control should be disabled

            //Get group of ipc business object
            var group =
                ((IProductDefinitionGraph)IpcMetaInfos.IpcTypeStructure).Nodes.OfType<Group>().FirstOrDefault(
                 nd => nd.Name == IpcMetaInfos.IpcType);

            //Ipc type is no element of ipc structure graph
            if (null == group)
            {
                return;
            }

            //Find out trunk mlfb
            var trunk = IpcHelper.GetTrunkMlfb(IpcMetaInfos.IpcTypeStructure as ProductDefinitionGraph, group);
            // The trunk is padded to the full code pattern with dots standing for unknown
            // characters. For example, a trunk of 7 characters gets "-.....-....". A trunk longer
            // than the pattern makes Substring throw.
            IpcMetaInfos.CommercialService.OpenSupportSearchUrl(trunk + ".......-.....-....".Substring(trunk.Length), CurrentCultureInfo);
        }

        /// <summary>
        ///     Executes the callback for possible mlfbs.
        /// </summary>
        /// <param name="commercialDatas">The commercial datas.</param>
        private void OnPossibleMlfbsPriceCallback(IEnumerable<CommercialData> commercialDatas)
        {
            if (IpcOptions == null)
            {
                return;
            }

            // Only an IList result is read; any other enumerable is treated like a missing result
            // and leaves the prices unchanged.
            var dataList = commercialDatas as IList<CommercialData>;
            var commercialOriginalData = dataList?.FirstOrDefault(data => data.Mlfb == CurrentMlfb);
            // Without a price for the current order code, no option delta can be computed, so the
            // whole result is dropped.
            if (commercialOriginalData == null)
            {
                return;
            }

            _originalIpcPrice = commercialOriginalData.Price;
            var groupedCommercialDatas = dataList.GroupBy(item => item.Mlfb).ToList();
            foreach (var ipcOption in IpcOptions)
            {
                if (IpcMetaInfos.ShowAbsoluteOptionPrice)
                {
                    var lPrice = IpcMetaInfos.IpcService.GetLPrice(ipcOption.IpcTypeStructure, ipcOption.Option, ipcOption.PriceGroup);
                    // An option's own edited price comes first. Otherwise the list price is scaled
                    // by the group factor, and a factor of 0 or no price group leaves it unscaled.
                    var editLPrice = ipcOption.EditLPrice ?? ((null == ipcOption.PriceGroup || 0 == ipcOption.PriceGroup.Factor) ? lPrice : lPrice * ipcOption.PriceGroup.Factor);
                    ipcOption.SetOptionAbsolutePrice(editLPrice);
                }
                else
                {
                    var commercialDataCollection = groupedCommercialDatas.FirstOrDefault(data => data.Key == ipcOption.TempModifiedMlfb);
                    var commercialResultData = commercialDataCollection?.FirstOrDefault();
                    if (commercialResultData == null)
                    {
                        continue;
                    }

                    // The delta is taken between the price of the code this option would produce
                    // and the price of the current code.
                    ipcOption.CalculateOptionDeltaPrice(commercialResultData.Price, _originalIpcPrice);
                }
            }

            // The busy flag clears only once every option has stopped calculating. This is decided
            // by the options, not by the callback arriving.
            IsCalculationRunning = IpcOptions.Any(option => option.IsCalculatingRunning);

            RaisePropertyChanged(() => IsCalculationRunning);
            RaisePropertyChanged(() => OriginalIpcPrice);
            RaisePropertyChanged(() => OriginalIpcPriceWithoutDiscount);
            RaisePropertyChanged(() => EditIpcPrice);
            RaisePropertyChanged(() => ShowCustomerPriceEdit);
        }

        /// <summary>
        ///     Determines whether on reset edit IPC price command can execute.
        /// </summary>
        /// <returns><c>true</c> when command can execute; otherwise, <c>false</c>.</returns>
        protected override bool OnResetEditIpcPriceCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Executes the reset edit IPC price command.
        /// </summary>
        protected override void OnResetEditIpcPriceCommandExecute()
        {
            _editIpcPrice = null;
            UpdateIpcPrice(_editIpcPrice);
            RaisePropertyChanged(() => EditIpcPrice);
            RaisePropertyChanged(() => IsUserEditIpcPrice);
        }

        /// <summary>
        ///     Executes the search object.
        /// </summary>
        /// <param name="searchString">The search mlfb.</param>
        private void OnSearchObjectChanged(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
            {
                return;
            }

            _selectedIpcOption = null;
            RaisePropertyChanged(() => SelectedIpcOption);

            UpdateBySearchObject(searchString, true);
        }

        /// <summary>
        /// Determines whether on support help command can execute.
        /// </summary>
        /// <returns><c>true</c> when the command can execute; otherwise, <c>false</c>.</returns>
        private bool OnSupportHelpCommandCanExecute()
        {
            return IsCurrentMlfbValid;
        }

        /// <summary>
        /// Executes the support help command.
        /// </summary>
        private void OnSupportHelpCommandExecute()
        {
            OpenSupportHelp?.Invoke();
        }

        private void OnToggleMlfbDigitExecute()
        {
            ShowMflbDigit = !ShowMflbDigit;
            RaisePropertyChanged(() => ShowMflbDigit);
        }

        /// <summary>
        ///     Optionses the selected.
        /// </summary>
        /// <param name="ipcOptionViewModel">The ipc option view model.</param>
        private void OptionSelected(IpcOptionViewModel ipcOptionViewModel)
        {
            if (ipcOptionViewModel == null || !ipcOptionViewModel.IsEnabled)
            {
                return;
            }

            // The order code is read back from the structure after the option was selected there,
            // and the structure is not rebuilt.
            var mlfb = _ipcService.GetIpcMasterMlfb(IpcMetaInfos.IpcTypeStructure);
            UpdateBySearchObject(mlfb);
        }

        /// <summary>
        ///     Raises the MLFB changed.
        /// </summary>
        /// <param name="newMlfb">The new MLFB.</param>
        /// <param name="oldMlfb">The old MLFB.</param>
        private void RaiseMlfbChanged(string newMlfb, string oldMlfb)
        {
            // In fixed price change mode no change of the order code is passed on to subscribers.
            if (ConfiguratorMode == ConfiguratorModes.WithFixPriceChange)
            {
                return;
            }

            MlfbChanged?.Invoke(newMlfb, oldMlfb);
        }

        public override void Refresh()
        {
            UpdateBySearchObject(CurrentMlfb);
            RaisePropertyChanged(() => Currency);
            RaisePropertyChanged(() => CurrentCultureInfo);
        }

        private void RefreshAllIpcOptionPrices()
        {
            // Any earlier request still running is cancelled, so a slow reply for an old code
            // cannot overwrite the prices of the new one.
            _priceCancellationToken?.Cancel();
            _priceCancellationToken = new CancellationTokenSource();
            var cancelToken = _priceCancellationToken.Token;

            IpcOptions.ForEach(option => option.IsCalculatingRunning = true);
            IsCalculationRunning = true;
            RaisePropertyChanged(() => IsCalculationRunning);

            // Options that produce no alternative code are not requested. They keep their
            // calculating flag until the callback handles them.
            var possibleMlfbs = IpcOptions.Where(item => !string.IsNullOrEmpty(item.TempModifiedMlfb))
                                          .Select(option => option.TempModifiedMlfb)
                                          .ToList();

            IpcMetaInfos.CommercialService.GetCommercialDatasAsync(possibleMlfbs, OnPossibleMlfbsPriceCallback, IpcMetaInfos.IpcTypeStructure, cancelToken);
        }

        /// <summary>
        ///     Refreshs the command.
        /// </summary>
        protected override void RefreshCommand()
        {
            base.RefreshCommand();

            GoToOrderListCommand?.RaiseCanExecuteChanged();
            CopyVisibleContentCommand?.RaiseCanExecuteChanged();
            CreatePdfCommand?.RaiseCanExecuteChanged();
            CreateDocxCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///     Registers the commands.
        /// </summary>
        protected sealed override void RegistCommands()
        {
            base.RegistCommands();

            GoToOrderListCommand = new DelegateCommand(OnGoToOrderListCommandExecute, OnGoToOrderListCommandCanExecute);
            CopyVisibleContentCommand = new DelegateCommand(
                                                            OnCopyVisibleContentCommandExecute,
                                                            OnCopyVisibleContentCommandCanExecute);
            CreatePdfCommand =
                new DelegateCommand(OnCreatePdfCommandExecute, OnCreatePdfCommandCanExecute);
            CreateDocxCommand = new DelegateCommand(
                                                    OnCreateDocxCommandExecute,
                                                    OnCreateDocxCommandCanExecute);
            SupportHelpCommand = new DelegateCommand(
                                                      OnSupportHelpCommandExecute,
                                                      OnSupportHelpCommandCanExecute);
            NavigateToInvalidOption = new DelegateCommand(
                                                          OnNavigateToInvalidOptionExecute,
                                                          OnNavigateToInvalidOptionCanExecute);
            ToggleMlfbDigitCommand = new DelegateCommand(OnToggleMlfbDigitExecute, () => true);
        }

        /// <summary>
        ///     Sets the current MLFB.
        /// </summary>
        /// <param name="mlfb">The MLFB.</param>
        public void SetCurrentMlfb(string mlfb)
        {
            CurrentMlfb = mlfb;
            Refresh();
        }

        /// <summary>
        ///     Shows the restoration error message.
        /// </summary>
        private void ShowRestorationErrorMessage(string currentMlfb)
        {
            var firstInvalidIndex = _ipcService.GetFirstInvalidMlfbIndexForMlfb(IpcMetaInfos.IpcTypeStructure, currentMlfb);

            if (firstInvalidIndex < 0)
            {
                return;
            }

            var restoreMlfbErrorText = _ipcService
                                      .GetLocaleText(
                                                     "Ipc.RestoreMlfb.ErrorText",
                                                     TextTypes.ScreenText);
            restoreMlfbErrorText = string.Format(restoreMlfbErrorText, firstInvalidIndex + 1);

            var restoreMlfbErrorTitle = _ipcService
                                       .GetLocaleText(
                                                      "Ipc.RestoreMlfb.ErrorTitle",
                                                      TextTypes.ScreenText);

            if (IpcMetaInfos.PopupService != null)
            {
                IpcMetaInfos.PopupService.ShowMessage(
                                                      restoreMlfbErrorTitle,
                                                      restoreMlfbErrorText,
                                                      PopupButtons.Ok,
                                                      PopupIcon.Info);
            }
            else
            {
                IpcMetaInfos.DialogService.ShowMessageBox(
                                                          restoreMlfbErrorText,
                                                          restoreMlfbErrorTitle,
                                                          MessageBoxButton.OK,
                                                          MessageBoxImage.Information);
            }
        }

        /// <summary>
        ///     Unregisters the commands.
        /// </summary>
        protected override void UnregistCommands()
        {
            base.UnregistCommands();

            GoToOrderListCommand = null;
            CopyVisibleContentCommand = null;
            CreatePdfCommand = null;
            CreateDocxCommand = null;
            SupportHelpCommand = null;
        }

        /// <summary>
        ///     Updates the by search object.
        /// </summary>
        /// <param name="mlfb">The search mlfb.</param>
        /// <param name="updateIpcStructure">
        ///     True if the ipc structure is supposed to be updated, otherwise false (this is the default).
        /// </param>
        private void UpdateBySearchObject(string mlfb, bool updateIpcStructure = false)
        {
            IsCurrentMlfbValid = _ipcService.PreSelectIpcOptions(
                                                                  IpcMetaInfos.IpcTypeStructure,
                                                                  mlfb,
                                                                  updateIpcStructure);

            LastChangedMlfbPosition = 0;
            LastChangedMlfbPositionCount = 0;
            // An order code counts as complete only from 18 characters on; shorter input goes
            // through the unknown or incomplete branch below even when PreSelectIpcOptions reports
            // it valid. The length includes dashes, so a dashless code needs 18 characters as
            // well.
            var isMlfbCompleted = mlfb.Length >= 18;

            if (!IsCurrentMlfbValid || !isMlfbCompleted)
            {
                // Only input that differs from the order code stored in the meta infos reaches the
                // search over other PC types; a rejected code equal to the stored one falls
                // through to the normal refresh.
                if (mlfb != IpcMetaInfos.CurrentMlfb)
                {
                    var ipcFamilyStructure =
                        _ipcService.GetIpcFamilyStructure(IpcMetaInfos.CapdFilePath, true);

                    // Every PC type of the family is loaded and tried in turn, and the first one
                    // whose structure accepts the order code is taken. Each trial calls
                    // PreSelectIpcOptions with updating switched off, so the structure that is
                    // loaded now is not changed by the search.
                    var ipcStructure = _ipcService
                                      .GetIpcTypes(ipcFamilyStructure)
                                      .Select(
                                              ipcType =>
                                              _ipcService.GetIpcTypeStructure(
                                                                              ipcType.Name,
                                                                              IpcMetaInfos.CapdFilePath,
                                                                              true))
                                      .FirstOrDefault(
                                                      ipcStructure =>
                                                      _ipcService.PreSelectIpcOptions(
                                                                                      ipcStructure,
                                                                                      mlfb,
                                                                                      false));
                    var ipcType = _ipcService.GetIpcType(ipcStructure);
                    var differentIpcTypeExists = ipcType != null;

                    var message =
                        _ipcService.GetLocaleText(
                                                  differentIpcTypeExists
                                                      ? "IpcConfigurator.DifferentIpcType.Message"
                                                      : "IpcConfigurator.UnknownMlfb.Message",
                                                  TextTypes.ScreenText);
                    message = string.Format(
                                            message,
                                            differentIpcTypeExists
                                                ? ipcType.Name
                                                : mlfb);
                    var titleText = _ipcService
                                   .GetLocaleText(
                                                  "IpcConfigurator.UnknownMlfb.Title",
                                                  TextTypes.ScreenText);

                    // The switch goes ahead without asking when the matching type is the one
                    // already loaded. Otherwise the user must answer yes, and the state machine
                    // must be in the devices-selected state. When no type matches, the dialog
                    // shows only an OK button, so AskForNewIpc returns false and this branch is
                    // skipped.
                    if ((ipcType != null && IpcMetaInfos.IpcType == ipcType.Name) || (AskForNewIpc(message, titleText, ipcType) &&
                                                                                       IpcMetaInfos.StateMachineClient?.GetState<DevicesSelectedState>() != null))
                    {
                        if (ipcType != null && CreateIpcActionFire != null)
                        {
                            // A complete code is passed on as it is. A shorter one is first filled
                            // up from the base order code of the target type, so the new
                            // configurator receives a full code.
                            var dynamicMlfb = isMlfbCompleted
                                                  ? mlfb
                                                  : MergeSearchMlfbWithBaseMlfb(ipcStructure, ipcType, mlfb);
                            if (dynamicMlfb != null)
                            {
                                CreateIpcActionFire(ipcType.Name, dynamicMlfb);
                            }

                            // The switch is left to the CreateIpcActionFire handler. The current
                            // configuration is left untouched, even when the merge gives null and
                            // nothing is raised.
                            return;
                        }

                        if (!isMlfbCompleted)
                        {
                            var incompleteMlfbText = _ipcService
                                                    .GetLocaleText(
                                                                   "IpcConfigurator.IncompleteMlfb.Message",
                                                                   TextTypes.ScreenText);
                            var incompleteMlfbTitle = _ipcService.GetLocaleText(
                                                                                "IpcConfigurator.IncompleteMlfb.Title",
                                                                                TextTypes.ScreenText);

                            incompleteMlfbText = string.Format(incompleteMlfbText, mlfb);

                            if (IpcMetaInfos.PopupService != null)
                            {
                                IpcMetaInfos.PopupService.ShowMessage(
                                                                      incompleteMlfbTitle,
                                                                      incompleteMlfbText,
                                                                      PopupButtons.Ok,
                                                                      PopupIcon.Info);
                            }
                            else
                            {
                                IpcMetaInfos.DialogService.ShowMessageBox(
                                                                          incompleteMlfbText,
                                                                          incompleteMlfbTitle,
                                                                          MessageBoxButton.OK,
                                                                          MessageBoxImage.Information);
                            }

                            return;
                        }
                        else
                        {
                            // A complete code that was accepted but cannot be applied here makes
                            // the view rebuild from the current order code, which undoes the
                            // rejected input.
                            UpdateBySearchObject(CurrentMlfb, true);
                        }

                        return;
                    }

                    // The user declined the switch, so the view goes back to the last accepted
                    // order code. The guard stops the recursion, because calling again with
                    // CurrentMlfb does not come back here a second time.
                    if (mlfb != CurrentMlfb)
                    {
                        UpdateBySearchObject(CurrentMlfb, true);
                        return;
                    }
                }
            }

            // Validity from the option check overrides a valid preselection. The view can only go
            // from valid to invalid here, never from invalid to valid.
            var invalidOptions = _ipcService.IsValid(IpcMetaInfos.IpcTypeStructure);

            if (IsCurrentMlfbValid)
            {
                IsCurrentMlfbValid = !invalidOptions.Any();
            }

            if (!IsCurrentMlfbValid)
            {
                // The message names the first wrong position, and only when the service gives a
                // non-negative index.
                ShowRestorationErrorMessage(CurrentMlfb);
            }

            // The code is stored in both places before the options refresh, so option handlers and
            // MlfbChanged subscribers read the new value.
            IpcMetaInfos.CurrentMlfb = mlfb;
            CurrentMlfb = mlfb;
            RefreshCommand();
            IpcOptions.ForEach(item => item.RefreshSelection(invalidOptions));
            IpcOptions.ForEach(item => item.RefreshHeader());
            RaisePropertyChanged(() => IsLocalProduction);

            if (IsCommercialConnected)
            {
                // Prices are fetched again after every change of the order code, and only while
                // the commercial service is connected.
                RefreshAllIpcOptionPrices();
            }

            if (StockVariants != null)
            {
                // The matching stock variant is selected through the field and not through the
                // setter. The setter would call UpdateBySearchObject again and loop.
                _selectedStockVariantsViewModel = StockVariants.FirstOrDefault(item => item.Mlfb == CurrentMlfb);
                RaisePropertyChanged(() => SelectedStockVariantsViewModel);
            }
        }

        /// <summary>
        ///     Updates the IPC price.
        /// </summary>
        /// <param name="editIpcPrice">The edit ipc price.</param>
        private void UpdateIpcPrice(double? editIpcPrice)
        {
            if (IpcMetaInfos == null || _ipcService == null || IpcMetaInfos.IpcTypeStructure == null ||
                null == IpcMetaInfos.Device)
            {
                return;
            }

            _ipcService.EditLPrice(IpcMetaInfos.IpcTypeStructure, IpcMetaInfos.Device, editIpcPrice);
        }

        /// <summary>
        ///     Updates the MLFB by ipc option.
        /// </summary>
        private void UpdateMlfbByOption(IpcOptionViewModel selectedIpcOption)
        {
            if (selectedIpcOption == null)
            {
                return;
            }

            // Automatic expanding is turned off so that choosing an option does not reopen groups
            // the user has collapsed.
            AutoExpandGroups = false;

            var mlfb = _ipcService.UpdateIpcMlfbByOption(
                                                         IpcMetaInfos.IpcTypeStructure,
                                                         selectedIpcOption.Option,
                                                         selectedIpcOption.ParentOption);

            var position =
                _ipcService.GetMlfbPosition(IpcMetaInfos.IpcTypeStructure, selectedIpcOption.ParentOption);

            // The order code is applied before the changed positions are set, because
            // UpdateBySearchObject resets both values to zero.
            UpdateBySearchObject(mlfb);

            // The view position is shifted past the code's dashes: by one below position 7 and by
            // two from 7 on. For example, a position of 8 is shown as 10.
            LastChangedMlfbPosition = position + (position < 7
                                                      ? 1
                                                      : 2);

            LastChangedMlfbPositionCount = IpcHelper.GetMlfbCharactersSetByConfigurableIpcOption(IpcMetaInfos.IpcTypeStructure as IProductDefinitionGraph, selectedIpcOption.Option)
                                                      .Count();
        }

        /// <summary>
        ///     Occurs when [create IPC action fire].
        /// </summary>
        public event Action<string, string> CreateIpcActionFire;

        /// <summary>
        ///     Occurs when [export].
        /// </summary>
        public event Action<PrintFormats> Export;

        /// <summary>
        ///     Occurs when [MLFB changed].
        /// </summary>
        public event Action<string, string> MlfbChanged;

        /// <summary>
        /// Occurs when opening the order list
        /// </summary>
        public event Action OpenOrderList;

        /// <summary>
        ///     Occurs when opening support help.
        /// </summary>
        public event Action OpenSupportHelp;
    }
}
