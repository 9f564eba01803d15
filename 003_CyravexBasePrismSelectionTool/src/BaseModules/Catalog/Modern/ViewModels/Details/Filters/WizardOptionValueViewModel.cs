/*
 * Wraps one option value of the configuration wizard for display, reading its text, colour,
 * coordinates and visibility flags from the business object through ConfigurationWizardHelper and
 * the shared ConfigurationWizardCore. A null OptionValue is accepted by the state flags: it counts
 * as visible and active, never hidden, and has no text. Count is the only state that notifies: its
 * setter raises CountChanged and then PropertyChanged, while ChangedValueCountWithoutEvents
 * updates it silently.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
    internal class WizardOptionValueViewModel : ViewModelBase
    {
        /// <summary>
        /// Plain field, so changing it raises no notification.
        /// </summary>
        internal bool IsSelected;
        internal readonly IBusinessObject OptionValue;

        protected readonly ConfigurationWizardCore Core;
        private int _count;

        public WizardOptionValueViewModel(IBusinessObject optionValue, ConfigurationWizardCore core, bool initSelection)
        {
            OptionValue = optionValue;
            Core = core;
            IsSelected = initSelection;
        }

        public event Action<WizardOptionValueViewModel> CountChanged;

        public string BackgroundColorForHidden => ConfigurationWizardHelper.PropertyStringValue(OptionValue, "BackgroundColor");

        public int Count
        {
            get { return _count; }
            // Both notifications fire on every set, even when the value is unchanged.
            set
            {
                _count = value;
                CountChanged?.Invoke(this);
                RaisePropertyChanged(() => Count);
            }
        }

        /// <summary>
        /// Hidden takes precedence: a hidden value is never active, whatever its own active status.
        /// </summary>
        public bool IsActiv => !IsHidden && (OptionValue == null || ConfigurationWizardHelper.GetActivStatus(OptionValue));

        /// <summary>
        /// A value is hidden only when the core classes it as invisible-for-count and its own
        /// hidden status is also set.
        /// </summary>
        public bool IsHidden => OptionValue != null && Core.IsOptionValueType(OptionValue, OptionValueTypes.InvisibleForCount) && ConfigurationWizardHelper.GetHiddenStatus(OptionValue);

        public bool IsVisible => OptionValue == null || ConfigurationWizardHelper.GetVisibleStatus(OptionValue);

        public string Text => OptionValue != null ? Core.GetText(OptionValue, TextTypes.OptionValue) : null;

        public double? X1 => ConfigurationWizardHelper.PropertyDoubleValue(OptionValue, "X1");

        public double? X2 => ConfigurationWizardHelper.PropertyDoubleValue(OptionValue, "X2");

        public double? Y1 => ConfigurationWizardHelper.PropertyDoubleValue(OptionValue, "Y1");

        public double? Y2 => ConfigurationWizardHelper.PropertyDoubleValue(OptionValue, "Y2");

        /// <summary>
        /// Sets the count without CountChanged or PropertyChanged, so bound views keep showing the
        /// old number until the next set through Count.
        /// </summary>
        public void ChangedValueCountWithoutEvents(int newCount)
        {
            _count = newCount;
        }
    }
}
