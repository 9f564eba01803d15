/*
 * View model for one configuration wizard option; it reads the option's texts, state,
 * type-dependent range, icon and selection mode through the shared ConfigurationWizardCore and the
 * helper. The constructor first takes the stored or default value. For list, article and graphic
 * options it then builds child value view models and subscribes to their count changes, and for
 * list and article options it replaces the value with the matching child. Every assignment to
 * Value, and every child count change, flows through UpdateOption. UpdateOption writes the choice
 * into the core according to option type and selection mode, then raises the core's option changed
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
    [DebuggerDisplay("Option: Text={Text}, IsActiv={IsActiv}, IsActiv={IsVisible}")]
    class WizardOptionViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Icon type reported for options that are not icon options.
        /// </summary>
        private const string DefaultIconType = "None";
        /// <summary>
        /// Hint text keys that StateText looks up through the core, one for each combination of
        /// required and filled.
        /// </summary>
        private const string OptionRequiredWithoutValue = "ConfigurationWizard_Option_Required_WithoutValue";
        private const string OptionRequiredValue = "ConfigurationWizard_Option_Required_WithValue";
        private const string OptionNotRequired = "ConfigurationWizard_Option_NotRequired";

        private readonly ConfigurationWizardCore _core;
        private object _oldValue;
        private ObservableCollection<WizardOptionValueViewModel> _optionValues;
        private object _value;
        /// <summary>
        /// Set to null by Dispose, after which UpdateOption returns without touching the core.
        /// </summary>
        internal IBusinessObject Option;

        #endregion Members

        #region Constructor

        public WizardOptionViewModel(IBusinessObject option, ConfigurationWizardCore core)
        {
            Option = option;
            _core = core;
            // Init must run first, because ManageMultiOption may overwrite the value it sets,
            // replacing the stored string with a child view model for list and article options.
            Init();
            ManageMultiOption();
        }

        #endregion Constructor

        #region Properties

        public string Description
        {
            get { return _core.GetText(Option, TextTypes.Description); }
        }

        public string GraphicContent
        {
            get
            {
                var result = _core.GetProperty(Option, "GraphicContent");
                return result == null ? null : result.ToString();
            }
        }

        public string IconType
        {
            get
            {
                if (_core.IsOptionType(Option, OptionTypes.IconOptionValue) == false)
                {
                    return DefaultIconType;
                }
                return ConfigurationWizardHelper.GetIconType(Option);
            }
        }

        public bool IsActiv
        {
            get { return ConfigurationWizardHelper.GetActivStatus(Option); }
        }

        public bool IsVisible
        {
            get { return ConfigurationWizardHelper.GetVisibleStatus(Option); }
        }

        public double Max
        {
            get
            {
                // Min, Max and StepSize are read only for interval options; all other types report
                // 0.0.
                if (_core.IsOptionType(Option, OptionTypes.Interval) == false)
                {
                    return 0.0;
                }
                return ConfigurationWizardHelper.PropertyDoubleValue(Option, "MaxValue");
            }
        }

        public double Min
        {
            get
            {
                if (_core.IsOptionType(Option, OptionTypes.Interval) == false)
                {
                    return 0.0;
                }
                return ConfigurationWizardHelper.PropertyDoubleValue(Option, "MinValue");
            }
        }

        public ObservableCollection<WizardOptionValueViewModel> OptionValues
        {
            get { return _optionValues ?? (_optionValues = new ObservableCollection<WizardOptionValueViewModel>()); }
        }

        public string SelectionMode
        {
            get
            {
                var isList = _core.IsOptionType(Option, OptionTypes.ListOptionValue);
                var isArticle = _core.IsOptionType(Option, OptionTypes.ArticleOptionValue);
                // Only list and article options have a selection mode; other types report null.
                return isList || isArticle
                    ? ConfigurationWizardHelper.GetSelectionMode(Option)
                    : null;
            }
        }

        public string State
        {
            get { return ConfigurationWizardHelper.GetStatus(Option); }
        }

        public string StateText
        {
            get
            {
                var required = ConfigurationWizardHelper.PropertyBoolValue(Option, "Required");
                var value = ConfigurationWizardHelper.PropertyStringValue(Option, "Value");

                // The three branches cover every combination of Required and Value: required and
                // empty, required and filled, and not required; an empty string counts as no
                // value, the same as null.
                var result = String.Empty;
                if (required && String.IsNullOrEmpty(value))
                {
                    result = _core.GetText(OptionRequiredWithoutValue, TextTypes.Hint);
                }
                else if (required && String.IsNullOrEmpty(value) == false)
                {
                    result = _core.GetText(OptionRequiredValue, TextTypes.Hint);
                }
                else if (required == false)
                {
                    result = _core.GetText(OptionNotRequired, TextTypes.Hint);
                }

                return result;
            }
        }

        public double StepSize
        {
            get
            {
                if (_core.IsOptionType(Option, OptionTypes.Interval) == false)
                {
                    return 0.0;
                }
                return ConfigurationWizardHelper.PropertyDoubleValue(Option, "StepSize");
            }
        }

        public string Text
        {
            get { return _core.GetText(Option, TextTypes.Name); }
        }

        public string Type
        {
            get
            {
                var result = _core.GetProperty(Option, "OptionType");
                return result == null ? null : result.ToString();
            }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                // There is no equality check, so assigning the current value again still calls
                // UpdateOption and writes to the core.
                _value = value;
                UpdateOption(_value);

                RaisePropertyChanged(() => Value);
            }
        }

        #endregion Properties

        #region Methods

        private void ChangeArticleOptions(WizardOptionViewModel option, WizardOptionValueViewModel articleValue)
        {
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            if (articleValue == null)
            {
                throw new ArgumentNullException("articleValue");
            }

            // Counts by mode: Single gives 1 when selected and 0 for the empty entry; SingleCount
            // gives the entry's Count, or 1 when Count is 0 (Count 3 gives 3); MultiCount passes
            // Count as is, selected or not; Multi gives 1 or 0 by selection.
            var itemCount = 0;
            switch (option.SelectionMode)
            {
                case "Single":
                    if (articleValue.IsSelected)
                    {
                        itemCount = 1;
                    }
                    // This check comes after the selection check, so the empty entry's 0 replaces
                    // the 1 set above.
                    if (articleValue.OptionValue == null)
                    {
                        itemCount = 0;
                    }
                    break;

                case "SingleCount":
                    if (articleValue.IsSelected)
                    {
                        itemCount = articleValue.Count == 0 ? 1 : articleValue.Count;
                    }
                    break;

                case "MultiCount":
                    itemCount = articleValue.Count;
                    break;

                case "Multi":
                    itemCount = articleValue.IsSelected ? 1 : 0;
                    break;

                default:
                    // A null or unrecognized selection mode throws instead of editing the option.
                    throw new ArgumentOutOfRangeException("SelectionMode", option.SelectionMode, String.Format("Unknown selection mode for changing of article option (VALUE: {0})", option.SelectionMode));
            }

            // The selection flag and the computed count go to the core together, so deselecting a
            // Multi entry sends false with a count of 0.
            _core.EditOption(Option, articleValue.OptionValue, articleValue.IsSelected, itemCount);
        }

        private void ChangeGraphicOptions(WizardOptionViewModel option, WizardOptionValueViewModel graphicValue)
        {
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            if (graphicValue == null)
            {
                throw new ArgumentNullException("graphicValue");
            }

            // Deselecting a graphic value is ignored, and only a selected value is sent, with a
            // count of 0; UpdateOption marks the value selected before calling here.
            if (graphicValue.IsSelected == false)
            {
                return;
            }
            _core.EditOption(option.Option, graphicValue.OptionValue, graphicValue.IsSelected, 0);
        }

        private void ChangeListOptions(WizardOptionViewModel option, WizardOptionValueViewModel listValue)
        {
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            if (listValue == null)
            {
                throw new ArgumentNullException("listValue");
            }

            switch (option.SelectionMode)
            {
                // Single mode ignores a deselected entry, so only the new choice reaches the core;
                // Multi forwards both selection and deselection.
                case "Single":
                    if (listValue.IsSelected == false)
                    {
                        return;
                    }
                    _core.EditOption(option.Option, listValue.OptionValue, listValue.IsSelected, 0);
                    break;

                case "Multi":
                    _core.EditOption(option.Option, listValue.OptionValue, listValue.IsSelected, 0);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("SelectionMode", option.SelectionMode, String.Format("Unknown selection mode for changing of list option (VALUE: {0})", option.SelectionMode));
            }
        }

        private void CheckSingeCount()
        {
            if ("SingleCount" != SelectionMode || OptionValues.Any() == false)
            {
                return;
            }

            // Takes the first value with a nonzero count and pushes that count into all values, so
            // counts 0, 4, 0 become 4, 4, 4; when every count is 0, nothing changes.
            var maxCountValue = OptionValues.FirstOrDefault(value => value.Count != 0);
            if (maxCountValue == null)
            {
                return;
            }
            OptionValues.ForEach(value => value.ChangedValueCountWithoutEvents(maxCountValue.Count));
        }

        public override void Dispose()
        {
            base.Dispose();

            // Handlers are removed before each child is disposed, so later count changes no longer
            // reach this view model.
            OptionValues.ForEach(value =>
            {
                value.CountChanged -= OnOptionValueCountChanged;
                value.Dispose();
            });
            // _optionValues is non-null here because the OptionValues access above creates it if
            // needed.
            _optionValues.Clear();

            Option = null;
            _oldValue = null;
            _value = null;
        }

        private void Init()
        {
            // A null or empty stored value falls back to the option's default value, so _value
            // starts from the default when nothing has been chosen yet.
            var selectedValue = ConfigurationWizardHelper.GetOptionValue(Option);
            if (String.IsNullOrEmpty(selectedValue))
            {
                _oldValue = ConfigurationWizardHelper.GetOptionDefaultValue(Option);
                _value = _oldValue;
            }
            else
            {
                _oldValue = selectedValue;
                _value = _oldValue;
            }
        }

        private void ManageMultiOption()
        {
            var isList = _core.IsOptionType(Option, OptionTypes.ListOptionValue);
            var isArticle = _core.IsOptionType(Option, OptionTypes.ArticleOptionValue);
            var isGraphic = _core.IsOptionType(Option, OptionTypes.GraphicOptionValue);
            var defaultValue = _core.GetDefaultValue(Option);

            // Options other than list, article or graphic have no child values and keep the value
            // from Init.
            if (isArticle == false && isList == false && isGraphic == false)
            {
                return;
            }

            var valueList = new List<WizardOptionValueViewModel>();
            // For list and article options with AllowEmptyItem, an unselected entry with a null
            // OptionValue comes first and stands for no value.
            if ((isList || isArticle) && ConfigurationWizardHelper.PropertyBoolValue(Option, "AllowEmptyItem"))
            {
                valueList.Add(new WizardOptionValueViewModel(null, _core, false));
            }
            // Each child's initial selection state comes from the core for that option and value.
            valueList.AddRange(_core.GetOptionValues(Option).Select(optionValue => new WizardOptionValueViewModel(optionValue, _core, _core.GetSelectionState(Option, optionValue))));

            // register OptionValue change method
            valueList.ForEach(value => value.CountChanged += OnOptionValueCountChanged);

            // add all option values to viewModel
            OptionValues.AddRange(valueList);

            // Count alignment runs after the values are added because it reads OptionValues. The
            // value then becomes the first selected child, otherwise the child whose OptionValue
            // is the very default object (reference comparison), otherwise null; graphic options
            // keep Init's value.
            CheckSingeCount();

            // define selected value
            if (isList || isArticle)
            {
                // set selected option
                _value = OptionValues.FirstOrDefault(item => item.IsSelected) ??
                          OptionValues.FirstOrDefault(item => (object)item.OptionValue == defaultValue);
            }
        }

        private void OnOptionValueCountChanged(WizardOptionValueViewModel optionValue)
        {
            if (optionValue == null)
            {
                throw new ArgumentNullException("optionValue");
            }
            // Reference comparison with the current Value: a count change on the entry already
            // chosen goes straight through UpdateOption without raising a Value change; any other
            // entry becomes the new Value through the setter, which updates and notifies.
            if (optionValue == Value)
            {
                UpdateOption(optionValue);
                return;
            }
            Value = optionValue;
        }

        protected virtual void UpdateOption(object newValue)
        {
            // Skips calls that arrive after Dispose or once Option is null, so the core is not
            // edited for a released option.
            if (IsDisposed)
            {
                return;
            }
            if (Option == null)
            {
                return;
            }

            if ((newValue is WizardOptionValueViewModel))
            {
                var optionValue = (WizardOptionValueViewModel)newValue;
                // The value is marked selected before dispatching, so the handlers below see it as
                // selected.
                optionValue.IsSelected = true;

                if (_core.IsOptionType(Option, OptionTypes.ListOptionValue))
                {
                    ChangeListOptions(this, optionValue);
                }
                else if (_core.IsOptionType(Option, OptionTypes.ArticleOptionValue))
                {
                    ChangeArticleOptions(this, optionValue);
                }
                else if (_core.IsOptionType(Option, OptionTypes.GraphicOptionValue))
                {
                    ChangeGraphicOptions(this, optionValue);
                }
                else
                {
                    // A child value on an option of any other type throws, naming the option type.
                    throw new ArgumentOutOfRangeException("Type", Option.Type, String.Format("Unknown type of option (VALUE: {0})", Option.Type));
                }
            }
            else
            {
                // Values that are not child view models, including null, go to the core with no
                // option value object and a count of 0.
                _core.EditOption(Option, null, newValue, 0);
            }

            // Runs after every edit path that does not throw, so listeners hear about each change,
            // including a resent unchanged value.
            _core.RaiseOptionChanged(this);
        }

        #endregion Methods
    }
}
