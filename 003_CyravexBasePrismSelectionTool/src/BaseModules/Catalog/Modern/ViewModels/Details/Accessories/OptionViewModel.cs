/*
 * Wraps one accessory option, exposing its graphic, numeric range, type and current value, and
 * keeps child option value view models for options that have selectable values. Construction runs
 * in a fixed order: the base constructor calls the overridden DefineServices, which resolves the
 * configuration wizard service; DefineOptionValues then builds the children using OptionType from
 * that service; DefineCurrentValue then picks the current value. Setting Value writes it back to
 * the business model through the AccessoryTypeItem. Refresh rebuilds the children and the value
 * from the model.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.Model.Helper;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Base.Services;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Accessories
{
    [DebuggerDisplay("Name={Name}, OptionType={OptionType}, IsActiv={IsActiv}, IsVisible={IsVisible}")]
    class OptionViewModel : AccessoryItemViewModel
    {
        #region Properties

        public string GraphicContent
        {
            get
            {
                var graphic = AccessoryTypeItem.GetGraphic(AccessoryItem);
                // Options without a graphic yield null instead of reading a property.
                return graphic != null ? graphic.GetPropertyValue<string>("GraphicContent") : null;
            }
        }

        public double MaxValue
        {
            get { return AccessoryItem.GetPropertyValue<double>("MaxValue"); }
        }

        public double MinValue
        {
            get { return AccessoryItem.GetPropertyValue<double>("MinValue"); }
        }

        public string OptionType
        {
            get { return _configurationWizardService.GetOptionType(AccessoryItem); }
        }

        public ObservableCollection<OptionValueViewModel> OptionValues
        {
            get { return _optionValues ?? (_optionValues = new ObservableCollection<OptionValueViewModel>()); }
        }

        public double StepSize
        {
            get { return AccessoryItem.GetPropertyValue<double>("StepSize"); }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                // Both sides are object, so this compares references: assigning the same instance
                // is ignored, while a newly boxed equal number still counts as a change and is
                // written to the model.
                if (_value == value)
                {
                    return;
                }

                _value = value;
                // The model is updated before PropertyChanged, so handlers see a model that
                // already holds the new value.
                ChangedValueInBusinessModel();

                RaisePropertyChanged(() => Value);
            }
        }

        #endregion Properties

        #region Members

        private IConfigurationWizardService _configurationWizardService;
        private object _value;
        private ObservableCollection<OptionValueViewModel> _optionValues = new ObservableCollection<OptionValueViewModel>();
        #endregion Members

        #region Constructor

        public OptionViewModel(IBusinessObject option, AccessoryTypeItem accessoryTypeItem)
            : base(option, accessoryTypeItem)
        {
            DefineOptionValues();
            DefineCurrentValue();
        }

        #endregion Constructor

        #region Methods

        private void ChangedValueInBusinessModel()
        {
            if (AccessoryTypeItem == null)
            {
                return;
            }
            if (AccessoryItem == null)
            {
                return;
            }

            // A chosen child entry selects that value's business object on the option; any other
            // value, including null, is passed to EditOption as the raw option value.
            var optionValue = Value as OptionValueViewModel;
            if (optionValue != null)
            {
                AccessoryTypeItem.SelectOptionValue(AccessoryItem, optionValue.AccessoryItem);
            }
            else
            {
                AccessoryTypeItem.EditOption(AccessoryItem, Value);
            }
        }

        private void DefineCurrentValue()
        {
            // A null Value clears _value, so after a Refresh no previous value stays in place.
            var value = AccessoryItem.GetPropertyValue<object>("Value");
            if (value == null)
            {
                _value = null;
                return;
            }

            // Example: if the second of three values has Selected set, Value becomes the second
            // view model; if none is selected, Value becomes null although the model's Value is
            // non-null. Options without children keep the raw model value.
            if (OptionValues.Any())
            {
                // Option with selectable options, e.g. ListOptionValue, ArticleOptionValue
                var selectedValue = OptionValues.FirstOrDefault(item => item.AccessoryItem.GetPropertyValue<bool>("Selected"));
                _value = selectedValue;
            }
            else
            {
                _value = value;
            }
        }

        private void DefineOptionValues()
        {
            if (AccessoryTypeItem == null)
            {
                return;
            }
            if (AccessoryItem == null)
            {
                return;
            }

            // select option values
            var optionValues = AccessoryTypeItem.GetListValues(AccessoryItem);

            // OptionType is evaluated for each value inside Select and relies on the service
            // resolved by DefineServices, which the base constructor has already run.
            _optionValues = new ObservableCollection<OptionValueViewModel>(optionValues
                                                                               .Select(optionValue => new OptionValueViewModel(optionValue, AccessoryTypeItem, OptionType))
                                                                               .ToList());
        }

        /// <summary>
        /// Runs from the base constructor, before this class's constructor body, so the wizard
        /// service is set when DefineOptionValues reads OptionType.
        /// </summary>
        protected override void DefineServices()
        {
            base.DefineServices();

            var locator = ServiceLocation.ServiceLocator.Current;
            if (locator == null)
            {
                return;
            }

            _configurationWizardService = locator.GetInstance<IConfigurationWizardService>();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Each child value view model is disposed before the list is emptied.
            OptionValues.ForEach(value => value.Dispose());
            _optionValues.Clear();
        }

        public override void Refresh()
        {
            base.Refresh();

            // Datenmodell hat sich ggf. geändert
            DefineOptionValues();
            // The values must be rebuilt before the current value is chosen, because
            // DefineCurrentValue looks up the selected entry among the new children.
            DefineCurrentValue();

            RaisePropertyChanged(() => OptionValues);
            RaisePropertyChanged(() => Value);
        }

        #endregion Methods
    }
}
