using System;
using System.Collections.Generic;
using System.Linq;
using Business.ProductDefinition.Extension.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Business.ProductDefinition.Helper;
using Math = System.Math;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    ///     View model for an ipc option.
    /// </summary>
    public class IpcOptionViewModel : BaseViewModel
    {
        #region member

        /// <summary>
        ///     The base price.
        /// </summary>
        private double? _basePrice;

        /// <summary>
        ///     The delta price.
        /// </summary>
        private double? _discountDeltaPrice;

        /// <summary>
        ///     The edit price.
        /// </summary>
        private double? _editLPrice;

        /// <summary>
        ///     The invalid options.
        /// </summary>
        private IEnumerable<IBusinessObject> _invalidOptions;

        /// <summary>
        ///     The invalid option text.
        /// </summary>
        private string _invalidOptionText;

        /// <summary>
        ///     Flag to indicate whether a price calculation is currently running.
        /// </summary>
        private bool _isCalculatingRunning;

        /// <summary>
        ///     The selection flag.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        ///     Indicates whether the option is an Z option.
        /// </summary>
        private bool _isZOption;

        /// <summary>
        /// The warning price text id front
        /// </summary>
        private string _warningPriceTextIdFront;

        /// <summary>
        /// The mlfb digit
        /// </summary>
        private string _mlfbDigit;

        /// <summary>
        ///     The enabled flag.
        /// </summary>
        private bool _isEnabled = true;
        #endregion

        #region constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="IpcOptionViewModel" /> class.
        /// </summary>
        /// <param name="metaInfos">All important meta information for the ipc configurator.</param>
        /// <param name="option">The option.</param>
        /// <param name="parentOption">The parent option.</param>
        /// <param name="priceGroup">The price group.</param>
        public IpcOptionViewModel(IpcConfiguratorMetaInfos metaInfos, OptionListValue option, OptionList parentOption,
            PriceGroup priceGroup, int parentSorting) : base(metaInfos)
        {
            PriceGroup = priceGroup;
            OptionIsFixContent = false;
            Option = option;
            ParentOption = parentOption;
            IsZOption = IpcZOptionsHelper.IsZOption(option);
            _parentSorting = parentSorting;
            _editLPrice = InitEditLPrice();
            // The MLFB characters this option sets are joined into one string; an empty result
            // makes MlfbDigit return null.
            _mlfbDigit = string.Join(string.Empty, IpcHelper.GetMlfbCharactersSetByConfigurableIpcOption(metaInfos.IpcTypeStructure as IProductDefinitionGraph, option));
        }

        /// <summary>
        /// Stays -1 for the fixed-content and protected constructors, which never assign it.
        /// </summary>
        private readonly int _parentSorting = -1;

        /// <summary>
        ///     Initializes a new instance of the <see cref="IpcOptionViewModel" /> class.
        /// </summary>
        /// <param name="ipcMetaInfos">All important meta information for the ipc configurator.</param>
        /// <param name="priceGroup">The price group.</param>
        /// <param name="fixIpcContent">Content of the fix ipc.</param>
        /// <param name="basePrice">The price for the fixed content.</param>
        public IpcOptionViewModel(IpcConfiguratorMetaInfos ipcMetaInfos, PriceGroup priceGroup,
            string fixIpcContent, double? basePrice) : base(ipcMetaInfos)
        {
            OptionIsFixContent = true;
            // Sorting -1 places the basic equipment entry before the regular options.
            var newOption = new OptionListValue(fixIpcContent)
            {
                Sorting = -1,
                TextId = "BasicEquipment"
            };
            Option = newOption;
            IsZOption = false;
            var ipcProperties = IpcHelper.GetIpcProperties(IpcMetaInfos.IpcTypeStructure as IProductDefinitionGraph);
            // Keeps the option's own id when the IPC properties cannot be found.
            Option.Id = null == ipcProperties ? Option.Id : ipcProperties.Id;
            ParentOption =new OptionList("IPC.Option.FixIpcContent");
            // IsSelected is set while IsEnabled is still true; once IsEnabled is false below, the
            // setter ignores all changes, so the basic equipment stays selected.
            IsSelected = true;
            _basePrice = basePrice;
            PriceGroup = priceGroup;
            IsEnabled = false;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="IpcOptionViewModel" /> class.
        /// </summary>
        /// <param name="ipcMetaInfos">All important meta information for the ipc configurator.</param>
        /// <param name="option">The option.</param>
        /// <param name="parentOption">The parent option.</param>
        protected IpcOptionViewModel(IpcConfiguratorMetaInfos ipcMetaInfos,
            OptionListValue option, OptionList parentOption) : base(ipcMetaInfos)
        {
            OptionIsFixContent = false;
            Option = option;
            ParentOption = parentOption;
            IsZOption = false;
        }

        #endregion

        #region public properties

        /// <summary>
        ///     Gets the base price.
        /// </summary>
        public double? BasePrice
        {
            get
            {
                // A null price is returned whenever the meta infos have been released by Dispose.
                if (null == IpcMetaInfos || null == _basePrice)
                {
                    return null;
                }
                return _basePrice;
            }
        }

        /// <summary>
        ///     Gets the base price without globally wide discount factor.
        /// </summary>
        public double? BasePriceWithoutDiscount
        {
            get
            {
                if (null == IpcMetaInfos || null == _basePrice)
                {
                    return null;
                }

                // A missing service result counts as factor 1.0, meaning no discount.
                var factor = IpcMetaInfos?.IpcService.GetDiscountFactor(PriceGroup) ?? 1.0;

                // Returns null when there is no discount so the view shows no second price; e.g.
                // base 900 with factor 0.9 gives 1000.
                if (System.Math.Abs(factor - 1.0) < double.Epsilon)
                {
                    return null;
                }

                return _basePrice / factor;
            }
        }

        /// <summary>
        ///     Gets the delta price without discount (base values without discount - base value).
        /// </summary>
        public double? DeltaPriceWithoutDiscount
        {
            get
            {
                // The fixed content entry reports its base price rather than a delta.
                if (OptionIsFixContent)
                {
                    return BasePriceWithoutDiscount;
                }

                if (!IsEnabled)
                {
                    return null;
                }

                if (null == DiscountDeltaPrice || null == PriceGroup)
                {
                    return null;
                }

                var factor = IpcMetaInfos?.IpcService.GetDiscountFactor(PriceGroup) ?? 1.0;

                // Same rule as BasePriceWithoutDiscount: with no discount there is no separate
                // undiscounted value; e.g. delta 45 with factor 0.9 gives 50.
                if (System.Math.Abs(factor - 1.0) < double.Epsilon)
                {
                    return null;
                }

                return DiscountDeltaPrice / factor;
            }
        }

        /// <summary>
        ///     Gets the delta price.
        /// </summary>
        public double? DiscountDeltaPrice
        {
            get
            {
                if (OptionIsFixContent)
                {
                    return BasePrice;
                }
                // Disabled options always report no delta price.
                return IsEnabled ? _discountDeltaPrice : null;
            }
        }

        /// <summary>
        ///     Gets or sets the edited price.
        /// </summary>
        public double? EditLPrice
        {
            get
            {
                if (!IsEnabled)
                {
                    return null;
                }
                return _editLPrice;
            }
            set
            {
                // Writes to a disabled option are dropped without raising any notification.
                if(!IsEnabled)
                {
                    return;
                }
                _editLPrice = value;
                // The service is updated before the notifications so bindings read the stored
                // state.
                UpdateEditLPrice();
                RaisePropertyChanged(() => IsUserEditIpcPrice);
                RaisePropertyChanged(() => EditLPrice);
            }
        }

        /// <summary>
        ///     Gets the invalid options.
        /// </summary>
        public IEnumerable<IBusinessObject> InvalidOptions
        {
            get
            {
                if (IpcMetaInfos != null)
                {
                    // Invalid options are only exposed in Preview and List mode; in other modes
                    // the getter returns null even when a value is stored.
                    if (IpcMetaInfos.ConfiguratorMode == ConfiguratorModes.Preview ||
                        IpcMetaInfos.ConfiguratorMode == ConfiguratorModes.List)
                    {
                        return _invalidOptions;
                    }
                }
                return null;
            }
            set
            {
                _invalidOptions = value;
                RaisePropertyChanged(() => InvalidOptions);
            }
        }

        /// <summary>
        ///     Gets the invalid option text.
        /// </summary>
        public string InvalidOptionText
        {
            get
            {
                if (IpcMetaInfos != null)
                {
                    if (IpcMetaInfos.ConfiguratorMode == ConfiguratorModes.Preview ||
                        IpcMetaInfos.ConfiguratorMode == ConfiguratorModes.List)
                    {
                        return _invalidOptionText;
                    }
                }
                return null;
            }
            set
            {
                _invalidOptionText = value;
                RaisePropertyChanged(() => InvalidOptionText);
            }
        }

        /// <summary>
        ///     Gets the IPC device.
        /// </summary>
        public Device IpcDevice
        {
            get { return IpcMetaInfos.Device; }

        }

        /// <summary>
        ///     Gets the graph structure of the selected ipc type.
        /// </summary>
        public IXGraph IpcTypeStructure
        {
            get { return IpcMetaInfos.IpcTypeStructure; }
        }

        /// <summary>
        ///     Gets a value indicating whether a price calculation is currently running.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the price calculation is currently running; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        ///     This is necessary to remove the margin-bump when a sudden change of the thickness of the charging border from
        ///     thicker than 1 pixel to 1 pixel width occurs.
        /// </remarks>
        public bool IsCalculatingRunning
        {
            get { return _isCalculatingRunning; }
            set
            {
                // Fixed content never shows the calculating state.
                if (OptionIsFixContent) return;
                _isCalculatingRunning = value;
                RaisePropertyChanged(() => IsCalculatingRunning);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        ///     Indicates whether an option is to be assembled locally.
        /// </summary>
        public bool IsLocalProduction
        {
            get
            {
                return AssemblyCenterHelper.IsLocalProductionOptionListValue(IpcMetaInfos.AssemblyCenter, IpcMetaInfos.IpcTypeStructure as IProductDefinitionGraph, Option);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this the price for option is defined.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this the price for option is defined; otherwise, <c>false</c>.
        /// </value>
        public bool IsPriceElementDefined
        {
            get
            {
                if (OptionIsFixContent)
                {
                    return true;
                }
                // Returns false once the meta infos have been released.
                return null != IpcMetaInfos && IpcMetaInfos.IpcService.HasLPrice(IpcMetaInfos.IpcTypeStructure, Option);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this option is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (!IsEnabled)
                {
                    return;
                }
                var oldValue = _isSelected;
                _isSelected = value;
                // The product graph is only written when the selection actually differs, and never
                // for the fixed content entry.
                if (Option.Selected != _isSelected && !OptionIsFixContent)
                {
                    ProcessorValueHelper.SetSelectedByListValue(IpcMetaInfos.IpcTypeStructure as IProductDefinitionGraph, Option, _isSelected, true);
                }
                if (Selected != null)
                {
                    // Selected fires only for Z options and only when the value actually changed.
                    if (_isSelected != oldValue && IsZOption)
                    {
                        Selected(this);
                    }
                }
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is user edit IPC price.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is user edit IPC price; otherwise, <c>false</c>.
        /// </value>
        public override bool IsUserEditIpcPrice
        {
            // Any non-null edited price counts as a user override, including 0.
            get { return EditLPrice != null; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is an "Z" option.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is an "Z" option; otherwise, <c>false</c>.
        /// </value>

        public bool IsZOption
        {
            get { return _isZOption; }
            set
            {
                // Notifies only on an actual change.
                if (value.Equals(_isZOption)) return;
                _isZOption = value;
                RaisePropertyChanged(() => IsZOption);
            }
        }

        /// <summary>
        ///     Gets the l2 option price.
        /// </summary>
        public double? L2OptionPrice
        {
            get
            {
                return IpcMetaInfos?.IpcService.GetLPrice(IpcMetaInfos.IpcTypeStructure, Option, PriceGroup);
            }
        }

        /// <summary>
        ///     Gets the content of the local production tool tip.
        /// </summary>
        public string LocalProductionToolTip
        {
            get { return IpcMetaInfos.AssemblyCenter?.Note; }
        }

        /// <summary>
        /// Gets the MLFB digit.
        /// </summary>
        /// <value>
        /// The MLFB digit.
        /// </value>
        public string MlfbDigit { get {
            // Wraps the digits in brackets, e.g. "A1" becomes "[A1]".
            if (!string.IsNullOrEmpty(_mlfbDigit))
                return $"[{_mlfbDigit}]";
            return null;
        } }

        /// <summary>
        ///     Gets the value indicating whether the only available ipc option variants are stock variants.
        /// </summary>
        public bool OnlyStockVariantsConfiguration
        {
            get { return IpcMetaInfos.IpcService.IsConfigurableOnlyByStockVariants(IpcMetaInfos.IpcTypeStructure); }
        }

        /// <summary>
        ///     Gets the option value.
        /// </summary>
        public OptionListValue Option { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether the option has a fix content.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is a custome controll; otherwise, <c>false</c>.
        /// </value>
        public bool OptionIsFixContent { get; private set; }

        /// <summary>
        ///     Gets the option display name.
        /// </summary>
        /// <value>
        ///     The name of the option display.
        /// </value>
        public string OptionText
        {
            get
            {
                if (OptionIsFixContent)
                {
                    return (null == Option) ? null : IpcMetaInfos.IpcService.GetLocaleText(IpcMetaInfos.IpcTypeStructure,
                        Option,
                        TextTypes.NamePlural);
                }
                return (null == Option || null == IpcMetaInfos) ? null : IpcMetaInfos.IpcService.GetLocaleText(IpcMetaInfos.IpcTypeStructure,
                    Option, TextTypes.NameSingular);
            }
        }

        /// <summary>
        ///     Gets the option parent.
        /// </summary>
        public OptionList ParentOption { get; private set; }

        /// <summary>
        ///     Gets the name of the parent option list.
        /// </summary>
        public string ParentOptionName
        {
            get { return ParentOption.Name; }
        }

        /// <summary>
        ///     Gets the parent option display name.
        /// </summary>
        /// <value>
        ///     The name of the parent option display.
        /// </value>
        public string ParentOptionText
        {
            get
            {
                if (OptionIsFixContent)
                {
                    return (null == ParentOption) ? null : IpcMetaInfos.IpcService.GetLocaleText(ParentOption.Name,
                        TextTypes.Name);
                }
                return (null == Option || null == IpcMetaInfos) ? null : IpcMetaInfos.IpcService.GetLocaleText(IpcMetaInfos.IpcTypeStructure,
                    ParentOption,
                    TextTypes.None);
            }
        }
        /// <summary>
        /// Gets the parent sorting.
        /// </summary>
        /// <value>
        /// The parent sorting.
        /// </value>
        public int ParentSorting
        {
            get { return _parentSorting; }
        }

        /// <summary>
        ///     Gets price group.
        /// </summary>
        internal PriceGroup PriceGroup { get; private set; }
        /// <summary>
        ///     Gets the temp modified mlfb.
        /// </summary>
        public string TempModifiedMlfb { get; private set; }

        /// <summary>
        /// Gets or sets the warning price text id front.
        /// </summary>
        /// <value>
        /// The warning price text id front.
        /// </value>
        public string WarningPriceTextIdFront
        {
            get { return _warningPriceTextIdFront; }
            set { _warningPriceTextIdFront = value;
                RaisePropertyChanged(() => WarningPriceTextIdFront);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        ///     Calculates the option delta price.
        /// </summary>
        /// <param name="possiblePrice">The possible price.</param>
        /// <param name="sumIpcPrice">The sum ipc price.</param>
        public void CalculateOptionDeltaPrice(double possiblePrice, double sumIpcPrice)
        {
            // Clearing the flag goes first so it resets on every return path below.
            IsCalculatingRunning = false;

            // A zero on either side means no price is known, so the delta is cleared instead of
            // computed.
            if (Math.Abs(sumIpcPrice) < double.Epsilon || Math.Abs(possiblePrice) < double.Epsilon)
            {
                _discountDeltaPrice = null;
                RaisePropertyChanged(() => DiscountDeltaPrice);
                RaisePropertyChanged(() => DeltaPriceWithoutDiscount);
                return;
            }

            // Delta = possible price minus current total, e.g. 1200 - 1000 = 200; it may be
            // negative.
            double result = possiblePrice - sumIpcPrice;
            // Exact comparison skips notifications when the value is unchanged.
            if (result == _discountDeltaPrice)
            {
                return;
            }

            _discountDeltaPrice = result;
            RaisePropertyChanged(() => DiscountDeltaPrice);
            RaisePropertyChanged(() => DeltaPriceWithoutDiscount);
        }


        /// <summary>
        ///     Dispose this view model.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Clearing the event drops subscriber references held by this view model.
            Selected = null;
            ParentOption = null;
            Option = null;
            PriceGroup = null;
        }

        /// <summary>
        ///     Inits the applied price.
        /// </summary>
        private double? InitEditLPrice()
        {
            // IsEnabled is still its initial true here because the main constructor calls this
            // before anything disables it.
            if (!IsEnabled)
            {
                return null;
            }
            if (IpcMetaInfos?.IpcService == null)
            {
                return null;
            }
            // Price is netto.
            if (PriceGroup != null && !(Math.Abs(PriceGroup.Factor) < double.Epsilon))
            {
                // The stored price is net; multiplying by a non-zero group factor gives the
                // displayed price, e.g. 100 * 1.2 = 120. A zero factor is treated as no factor.
                // So is a missing price group (the headquarters version has no regional group).
                return IpcMetaInfos.IpcService.GetNettoEditLPrice(Option) * PriceGroup.Factor;
            }
            return IpcMetaInfos.IpcService.GetNettoEditLPrice(Option);
        }

        /// <summary>
        ///     Checks whether the reset edit ipc price command can be executed.
        /// </summary>
        /// <returns>
        ///     <c>True</c> if the reset edit ipc price command can be executed, otherwise <c>false</c>.
        /// </returns>
        protected override bool OnResetEditIpcPriceCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        ///     Executes the reset edit ipc price command.
        /// </summary>
        protected override void OnResetEditIpcPriceCommandExecute()
        {
            // Goes through the setter, so the override is cleared in the service and
            // IsUserEditIpcPrice is notified.
            EditLPrice = null;
        }

        /// <summary>
        ///     Refreshes the header.
        /// </summary>
        public void RefreshHeader()
        {
            RaisePropertyChanged(() => OptionIsFixContent);
        }

        public event Action<IpcOptionViewModel> Selected;

        /// <summary>
        ///     Refreshes the selection.
        /// </summary>
        /// <param name="invalidOptions">The invalid options.</param>
        public void RefreshSelection(IDictionary<IBusinessObject, IEnumerable<IBusinessObject>> invalidOptions)
        {
            if (!IsEnabled)
            {
                return;
            }
            // The old delta is cleared before the new selection is read, since it belongs to the
            // previous configuration.
            _discountDeltaPrice = null;
            RaisePropertyChanged(() => DiscountDeltaPrice);
            RaisePropertyChanged(() => DeltaPriceWithoutDiscount);

            // Copies the selection from the option model; the setter sees equal values and does
            // not write back to the graph.
            IsSelected = Option.Selected;
            InvalidOptions = IpcMetaInfos.IpcService.IsValid(IpcMetaInfos.IpcTypeStructure, Option, invalidOptions);
            // One localized line per invalid option; null when the service reports none or the
            // mode hides them.
            InvalidOptionText = InvalidOptions == null
                ? null
                : string.Join("\n", InvalidOptions.Select(item => IpcMetaInfos.IpcService.GetLocaleText(IpcMetaInfos.IpcTypeStructure, item, TextTypes.Name)));

            TempModifiedMlfb = IpcMetaInfos.IpcService.GetIpcMlfbWithSelectedListOptionValue(IpcMetaInfos.IpcTypeStructure, Option);
        }
        /// <summary>
        ///     Sets the option absolute price.
        /// </summary>
        /// <param name="absolutePrice">The absolute price.</param>
        public void SetOptionAbsolutePrice(double absolutePrice)
        {
            IsCalculatingRunning = false;

            // Exact comparison skips notifications when the value is unchanged.
            if (absolutePrice == _discountDeltaPrice)
            {
                return;
            }

            _discountDeltaPrice = absolutePrice;
            RaisePropertyChanged(() => DiscountDeltaPrice);
            RaisePropertyChanged(() => DeltaPriceWithoutDiscount);
        }
        /// <summary>
        /// Updates the edited price.
        /// </summary>
        private void UpdateEditLPrice()
        {
            if(!IsEnabled)
            {
                return;
            }
            if (IpcMetaInfos?.IpcService == null)
            {
                return;
            }
            double? editedPrice = null;
            if (EditLPrice != null)
            {
                // Reverses the factor applied in InitEditLPrice so the service receives a net
                // price, e.g. 120 / 1.2 = 100; a null price clears the override.
                editedPrice = !(Math.Abs(PriceGroup.Factor) < double.Epsilon)
                    ? EditLPrice / PriceGroup.Factor
                    : EditLPrice;
            }

            IpcMetaInfos.IpcService.EditLPrice(IpcMetaInfos.IpcTypeStructure, Option, editedPrice);
        }

        #endregion
    }
}
