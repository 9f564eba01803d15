/*
 * Presents one accessory option business object for binding, with its localized texts, numeric
 * limits, flags, a list of selectable values and the current value. The constructor builds the
 * value list first and then picks the current value from it, so that order must hold. Setting
 * AccessoryValue writes straight back into the shared AccessoryTypeItem, either by selecting a
 * list entry or by editing a free value. Refresh reads the list and value again from the business
 * model. Dispose drops the references, which also turns ClearValueCommand off.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.Model.Helper;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels {
    public class AccessoryOptionViewModel : ViewModelBase {
        public AccessoryOptionViewModel(AccessoryTypeItem accessoryTypeItem, IBusinessObject accessoryOption, IAccessoryTypeService accessoryTypeService, IConfigurationWizardService configurationWizardService) {
            // The command must exist before DefineCurrentAccessoryValue runs, because that method
            // raises CanExecuteChanged on it and would otherwise hit a null reference.
            ClearValueCommand = new DelegateCommand(OnClearValueCommandExecute, OnClearValueCommandCanExecute);

            _accessoryTypeItem = accessoryTypeItem;
            _accessoryOption = accessoryOption;
            _accessoryTypeService = accessoryTypeService;
            _configurationWizardService = configurationWizardService;

            // The list must be built before the current value is chosen, because
            // DefineCurrentAccessoryValue searches AccessoryOptionValues.
            DefineAccessoryOptionValues();

            DefineCurrentAccessoryValue();
        }


        public string AccessoryDescription {
            get { return _accessoryTypeService.GetLocaleText(_accessoryOption, TextTypes.Description); }
        }

        internal IBusinessObject AccessoryOption {
            get { return _accessoryOption; }
        }

        public IEnumerable<OptionValueViewModel> AccessoryOptionValues {
            get { return _accessoryOptionValues; }
            set {
                _accessoryOptionValues = value;
                RaisePropertyChanged(() => AccessoryOptionValues);
            }
        }

        public string AccessoryText {
            get { return _accessoryTypeService.GetLocaleText(_accessoryOption, TextTypes.Name); }
        }

        /// <summary>
        /// Each assignment is pushed into the business model before change notification, so bound
        /// controls write through immediately.
        /// </summary>
        public object AccessoryValue {
            get { return _accessoryValue; }
            set {
                _accessoryValue = value;

                ChangedAccessoryValueInBusinessModel();

                RaisePropertyChanged(() => AccessoryValue);
                ClearValueCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand ClearValueCommand { get; private set; }

        /// <summary>
        /// Returns null when the item has no graphic for this option.
        /// </summary>
        public string GraphicContent {
            get {
                var graphic = _accessoryTypeItem.GetGraphic(AccessoryOption);
                return graphic == null ? null : graphic.GetPropertyValue<string>("GraphicContent");
            }
        }

        public bool IsAccessoryOptionActiv {
            get { return _accessoryOption.GetPropertyValue<bool>("Active"); }
        }

        public bool IsAccessoryOptionVisible {
            get { return _accessoryOption.GetPropertyValue<bool>("Visible"); }
        }

        public double MaxValue {
            get { return _accessoryOption.GetPropertyValue<double>("MaxValue"); }
        }

        public double MinValue {
            get { return _accessoryOption.GetPropertyValue<double>("MinValue"); }
        }

        public string OptionType {
            get { return _configurationWizardService.GetOptionType(_accessoryOption); }
        }

        public double StepSize {
            get { return _accessoryOption.GetPropertyValue<double>("StepSize"); }
        }

        

        /// <summary>
        /// A list entry is committed through SelectOptionValue with its underlying business object.
        /// Any other value, including null, goes to EditOption as it is.
        /// </summary>
        private void ChangedAccessoryValueInBusinessModel() {
            if (_accessoryTypeItem == null)
                return;

            if (_accessoryOption == null)
                return;

            var value = AccessoryValue as OptionValueViewModel;
            if (value != null)
                _accessoryTypeItem.SelectOptionValue(_accessoryOption, value.OptionValue);
            else
                _accessoryTypeItem.EditOption(_accessoryOption, AccessoryValue);
        }

        /// <summary>
        /// If the item or option is missing, the existing list is kept. At construction that list
        /// is still null.
        /// </summary>
        private void DefineAccessoryOptionValues() {
            if (_accessoryTypeItem == null)
                return;

            if (_accessoryOption == null)
                return;

            IEnumerable<IBusinessObject> optionValues = _accessoryTypeItem.GetListValues(_accessoryOption);
            // ToList creates each OptionValueViewModel once, so later enumerations reuse the same
            // instances.
            _accessoryOptionValues = optionValues.Select(optionValue => new OptionValueViewModel(_accessoryTypeItem, optionValue, OptionType, _accessoryTypeService)).ToList();
        }


        /// <summary>
        /// Writes the backing field rather than the property, so picking the displayed value never
        /// writes back into the business model.
        /// </summary>
        private void DefineCurrentAccessoryValue() {
            var selectedValue = _accessoryOption.GetPropertyValue<object>("Value");
            // With no stored value nothing is displayed, including on Refresh.
            if (selectedValue == null) {
                _accessoryValue = null;
                ClearValueCommand.RaiseCanExecuteChanged();
                return;
            }

            // Take list values A, B and C. If B is marked Selected, B is shown. If none is
            // Selected and the option is Required, A is shown. Otherwise nothing is shown. An
            // option without list values shows its raw stored value instead.
            if (AccessoryOptionValues.Any()) {
                var firstFound = AccessoryOptionValues.FirstOrDefault(item => item.OptionValue.GetPropertyValue<bool>("Selected"));
                if (firstFound == null && _accessoryOption.GetPropertyValue<bool>("Required"))
                    firstFound = AccessoryOptionValues.First();

                _accessoryValue = firstFound;
            } else
                _accessoryValue = selectedValue;

            ClearValueCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// AccessoryOptionValues is cleared through the property, so bindings are notified. After
        /// this call, CanExecute returns false.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            _accessoryTypeItem = null;
            _accessoryOption = null;
            _accessoryValue = null;
            AccessoryOptionValues = null;
        }

        /// <summary>
        /// Disabled after Dispose or when nothing is selected.
        /// </summary>
        private bool OnClearValueCommandCanExecute() {
            return _accessoryTypeItem != null && _accessoryOption != null && AccessoryValue != null;
        }

        /// <summary>
        /// Only the business model is cleared here. The displayed value changes when Refresh reads
        /// "Value" again.
        /// </summary>
        private void OnClearValueCommandExecute() {
            _accessoryTypeItem.ClearSelection(_accessoryOption);
        }


        /// <summary>
        /// Active and Visible are reported before the list and value are rebuilt. AccessoryValue is
        /// then announced explicitly, because the rebuild bypasses its setter.
        /// </summary>
        public override void Refresh() {
            base.Refresh();

            RaisePropertyChanged(() => IsAccessoryOptionActiv);
            RaisePropertyChanged(() => IsAccessoryOptionVisible);
            DefineAccessoryOptionValues();
            DefineCurrentAccessoryValue();

            RaisePropertyChanged(() => AccessoryValue);
            ClearValueCommand.RaiseCanExecuteChanged();
        }


        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IConfigurationWizardService _configurationWizardService;
        private IBusinessObject _accessoryOption;
        private IEnumerable<OptionValueViewModel> _accessoryOptionValues;
        private AccessoryTypeItem _accessoryTypeItem;
        private object _accessoryValue;
    }
}
