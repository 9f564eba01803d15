/*
 * Presents one string option of the composition model as a combo box, a text box or an IP-address
 * field; the constructor maps the requested display type to the one shown plus a nullable flag.
 * Refresh gets the option model by name and passes RefreshOption as its change callback. After
 * that, model changes and accepted edits go through RaisePropertiesChanged, which rebuilds the
 * displayed values with their conflict flags and notifies all dependent bindings. Nullable options
 * get a leading NullableDefaultValue entry, and choosing that entry clears the value;
 * dynamic-nullable options take their nullability from the model on each refresh.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    using Core;
    using Cyravex.Text;
    using Microsoft.Practices.Prism.Commands;
    using Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValueObjects;
    using ServiceLocation;
    using Text;
    using System.Net;

    public class TextOptionViewModel : OptionalValueViewModelBase
    {
        #region Fields

        private readonly bool _isDynamicNullable;

        private readonly string _optionName;

        private bool _nullable;

        private UserSelectionConfiguratorOptionalString _optionModel;

        #endregion Fields

        #region Constructors

        public TextOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string optionName, OptionStringDisplayTypes displayType, string nullableDefaultValue = "", bool sortByTranslations = false)
            : base(core, compositionModel)
        {
            IsIpc = false;

            // Combined display types are split into a base type plus flags. For example,
            // NullableMlfbComboBox is shown as MlfbComboBox with _nullable set, and
            // IpcMlfbComboBox as a non-nullable MlfbComboBox with IsIpc set; NullableDefaultValue
            // is taken only in the four combined cases.
            switch (displayType)
            {
                case OptionStringDisplayTypes.IpcMlfbComboBox:
                    DisplayType = OptionStringDisplayTypes.MlfbComboBox;
                    _nullable = false;
                    NullableDefaultValue = nullableDefaultValue;
                    IsIpc = true;
                    break;

                case OptionStringDisplayTypes.NullableProgramTextComboBox:
                    DisplayType = OptionStringDisplayTypes.ProgramTextComboBox;
                    _nullable = true;
                    NullableDefaultValue = nullableDefaultValue;
                    break;

                case OptionStringDisplayTypes.NullableMlfbComboBox:
                    DisplayType = OptionStringDisplayTypes.MlfbComboBox;
                    _nullable = true;
                    NullableDefaultValue = nullableDefaultValue;
                    break;

                // Starts non-nullable; Refresh and RefreshOption copy the real nullability from
                // the option model.
                case OptionStringDisplayTypes.DynamicNullableMlfbComboBox:
                    DisplayType = OptionStringDisplayTypes.MlfbComboBox;
                    _nullable = false;
                    NullableDefaultValue = nullableDefaultValue;
                    _isDynamicNullable = true;
                    break;

                default:
                    DisplayType = displayType;
                    _nullable = false;
                    break;
            }

            _optionName = optionName;
            MaxLength = Int32.MaxValue;
            SortByTranslations = sortByTranslations;

            ShowTechnicalCompareCommand = new DelegateCommand(OnShowTechnicalCompareCommandExecute, OnShowTechnicalCompareCommandCanExecute);
        }

        #endregion Constructors

        #region Properties

        public IEnumerable<string> AvailableValues
        {
            get
            {
                return _optionModel != null ? _optionModel.AvailableValues : Enumerable.Empty<string>();
            }
        }

        public IEnumerable<string> DisplayedValues
        {
            get
            {
                // Nullable options put the placeholder first, so with NullableDefaultValue "" and
                // available values A and B the list is "", A, B.
                return _nullable ? new[] { NullableDefaultValue }.Concat(_optionModel.AvailableValues) : _optionModel.AvailableValues;
            }
        }

        public IEnumerable<AvailableTextValue> DisplayedValuesWithDetails { get; private set; }

        public OptionStringDisplayTypes DisplayType { get; }

        public bool SortByTranslations
        {
            get;
        }

        public bool HasValue => _optionModel.HasValue;

        public bool IsDeviceType => true;

        /// <summary>
        /// Returns IPAddress.Any unless this is an IpAddress field with a value; the value is
        /// stored as the address's string form and parsed back on read.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                if (DisplayType != OptionStringDisplayTypes.IpAddress || !_optionModel.HasValue)
                {
                    return IPAddress.Any;
                }

                return IPAddress.Parse(_optionModel.Value);
            }
            set
            {
                if (_optionModel.ValueIsEqualTo(value.ToString()))
                {
                    return;
                }

                _optionModel.Value = value.ToString();
                RaisePropertiesChanged();
            }
        }

        public bool IsIpc { get; private set; }

        public int MaxLength { get; set; }

        public string NullableDefaultValue { private get; set; }

        public override UserSelectionConfiguratorOptionalValueBase Option
        {
            get
            {
                return _optionModel;
            }
        }

        /// <summary>
        /// With no value, a nullable option shows the placeholder and any other option shows null.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                if (_optionModel.HasValue)
                {
                    return _optionModel.Value;
                }

                return _nullable ? NullableDefaultValue : null;
            }
            set
            {
                // Early exits: choosing the placeholder while already empty, assigning null to an
                // empty option and assigning the current value all change nothing and raise no
                // notifications.
                if (!_optionModel.HasValue && NullableDefaultValue == value)
                {
                    return;
                }

                if ((!_optionModel.HasValue || _optionModel.Value == null) && value == null)
                {
                    return;
                }

                if (_optionModel.ValueIsEqualTo(value))
                {
                    return;
                }

                // Manual input is trimmed before it is stored, so " abc " stores "abc"; an empty
                // or whitespace-only entry is ignored, so typing cannot clear the option.
                if (DisplayType == OptionStringDisplayTypes.ManualTextInput)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        return;
                    }

                    var trimmedValue = value.Trim();

                    if (string.IsNullOrEmpty(trimmedValue))
                    {
                        return;
                    }

                    if (_optionModel.ValueIsEqualTo(trimmedValue))
                    {
                        return;
                    }

                    _optionModel.Value = trimmedValue;
                }
                else
                {
                    // In list modes, choosing the placeholder clears the value instead of storing
                    // the placeholder text.
                    if (NullableDefaultValue == value)
                    {
                        _optionModel.ClearValue();
                    }
                    else
                    {
                        _optionModel.Value = value;
                    }
                }

                RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// Returns the displayed entry whose Text matches SelectedValue, or null if there is none;
        /// assigning null is ignored.
        /// </summary>
        public AvailableTextValue SelectedValueWithDetails
        {
            get
            {
                return DisplayedValuesWithDetails.FirstOrDefault(v => v.Text == SelectedValue);
            }

            set
            {
                if (value != null)
                {
                    SelectedValue = value.Text;
                }
            }
        }

        public bool ShowOption
        {
            get
            {
                return _optionModel.Visible;
            }
        }

        public DelegateCommand ShowTechnicalCompareCommand { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Callback for the technical compare: a chosen Mlfb is written straight to the option
        /// model, skipping the SelectedValue checks, and an empty choice leaves the value as it
        /// was.
        /// </summary>
        void ArticleSelectedAction(string mlfb)
        {
            if (!string.IsNullOrEmpty(mlfb))
            {
                _optionModel.Value = mlfb;
            }
        }

        public void ClearValue()
        {
            _optionModel.ClearValue();
        }

        /// <summary>
        /// The compare is offered only for Mlfb display types and only when the option has
        /// available values.
        /// </summary>
        private bool OnShowTechnicalCompareCommandCanExecute()
        {
            return (DisplayType == OptionStringDisplayTypes.SingleMlfb
                || DisplayType == OptionStringDisplayTypes.MlfbComboBox
                || DisplayType == OptionStringDisplayTypes.NullableMlfbComboBox) && AvailableValues.Any();
        }

        private void OnShowTechnicalCompareCommandExecute()
        {
            if (OnShowTechnicalCompareCommandCanExecute())
            {
                Core.RequestTechnicalCompare(AvailableValues, ArticleSelectedAction);
            }
        }

        private void RaisePropertiesChanged()
        {
            // Each displayed value is marked as conflicting when the model lists it among
            // ConflictingValues.
            var displayedValuesWithDetails =
                DisplayedValues
                    .Select(value => new AvailableTextValue(value, _optionModel.ConflictingValues.Contains(value)))
                    .ToList();
            // Sorts by translated text, looked up through the service locator's text component, so
            // the order follows the translations rather than the raw values.
            if (SortByTranslations)
            {
                displayedValuesWithDetails = displayedValuesWithDetails.OrderBy(value => Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<Cyravex.Base.Text.ITextAppComponent>().GetText(value.Text)).ToList();
            }

            // The list is assigned before the notifications, so bindings that read
            // SelectedValueWithDetails see the new entries.
            DisplayedValuesWithDetails = displayedValuesWithDetails;
            RaisePropertyChanged(() => AvailableValues);
            RaisePropertyChanged(() => DisplayedValues);
            RaisePropertyChanged(() => DisplayedValuesWithDetails);
            RaisePropertyChanged(() => SelectedValue);
            RaisePropertyChanged(() => SelectedValueWithDetails);
            RaisePropertyChanged(() => IpAddress);
            RaisePropertyChanged(() => ShowOption);
            RaisePropertyChanged(() => HasValue);
            RaisePropertyChanged(() => Status);

            ShowTechnicalCompareCommand.RaiseCanExecuteChanged();
        }

        public override void Refresh()
        {
            base.Refresh();

            // base.Refresh runs first; then the option model is replaced by the one
            // RefreshOptionString returns for _optionName, with RefreshOption as its change
            // callback.
            _optionModel = RefreshOptionString(_optionModel, _optionName, RefreshOption);
            if (_isDynamicNullable)
            {
                _nullable = _optionModel.Nullable;
            }

            RaisePropertiesChanged();
        }

        private void RefreshOption(object sender, Cyravex.ComponentModel.ObjectChangedEventArgs e)
        {
            if (_isDynamicNullable)
            {
                _nullable = _optionModel.Nullable;
            }

            RaisePropertiesChanged();
        }

        /// <summary>
        /// The option model is reset before base.Reset runs, the reverse of the order in Refresh.
        /// </summary>
        public override void Reset()
        {
            _optionModel = ResetOptionString(_optionModel, RefreshOption);

            base.Reset();
        }

        #endregion Methods
    }
}
