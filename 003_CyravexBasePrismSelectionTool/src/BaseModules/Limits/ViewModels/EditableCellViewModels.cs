/*
 * Binds one named setting of an article to an editable cell, either as a boolean or as numeric
 * text. Each view model reads the current value from the article at construction and writes every
 * change straight back through SetProperty as an invariant-culture string. The numeric one removes
 * the setting instead when its value becomes null. Because the constructors assign through the
 * property setters, a loaded value that differs from the field's default is written back to the
 * article right away.
 */
using System;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Limits.ViewModels
{
    /// <summary>
    /// Viewmodel between a target object article and a UI element that represents a boolean.
    /// </summary>
    public class EditableBooleanCellViewModel : ViewModelBase
    {
        #region Fields

        private readonly Article _article;
        private readonly string _settingName;

        private bool _isSelected;

        #endregion

        #region Properties

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                SaveNewValue();
            }
        }

        public bool Enabled { get; private set; }

        #endregion

        #region Constructor

        public EditableBooleanCellViewModel(Article article, PropertyGrid.PropertyGridItem setting)
        {
            _article = article;
            _settingName = setting.SettingName;

            // Loading a true value goes through the setter and writes "True" back to the article.
            // A false value matches the field's default, so nothing is written.
            this.IsSelected = this.LoadCurrentValue();
            this.Enabled = setting.Enabled;
        }

        #endregion

        private bool LoadCurrentValue()
        {
            object currentValue = _article.GetProperty(_settingName);

            // A missing setting reads as false. Convert.ToBoolean accepts "True" or "true" as
            // strings, and throws FormatException for other text.
            return currentValue != null && Convert.ToBoolean(currentValue, CultureInfo.InvariantCulture);
        }

        private void SaveNewValue()
        {
            // Convert.ToString turns the bool into "True" or "False".
            _article.SetProperty(_settingName, Convert.ToString(IsSelected, CultureInfo.InvariantCulture), true);
        }
    }

    /// <summary>
    /// Viewmodel between a target object article and a UI element that represents a number.
    /// </summary>
    public class EditableNumericCellViewModel : ViewModelBase
    {
        #region Fields

        private readonly Article _article;
        private readonly string _settingName;

        private string _currentValue;

        #endregion

        #region Properties

        public string CurrentValue
        {
            get { return _currentValue; }
            set
            {
                if (_currentValue == value)
                {
                    return;
                }

                _currentValue = value;
                SaveNewValue();
            }
        }

        public int DecimalPlace { get; private set; }

        public bool Enabled { get; private set; }

        public string Max { get; private set; }

        public string Min { get; private set; }

        public double? StepSize { get; private set; }

        #endregion

        #region Constructor

        public EditableNumericCellViewModel(Article article, PropertyGrid.PropertyGridNumericUpDownItem setting)
        {
            _article = article;
            _settingName = setting.SettingName;

            // Assigned through the setter, so a non-null loaded value is saved back immediately. A
            // null value equals the field's default, which skips the save and avoids calling
            // RemoveProperty.
            this.CurrentValue = this.LoadCurrentValue();
            this.DecimalPlace = setting.DecimalPlace;
            this.Enabled = setting.Enabled;
            this.Max = setting.Max;
            this.Min = setting.Min;
            this.StepSize = setting.StepSize;
        }

        #endregion

        private string LoadCurrentValue()
        {
            object currentValue = _article.GetProperty(_settingName);

            return currentValue != null ? Convert.ToString(currentValue, CultureInfo.InvariantCulture) : null;
        }

        private void SaveNewValue()
        {
            // A null value removes the setting instead of storing it, while an empty string is
            // stored as it is.
            if (this.CurrentValue != null)
            {
                _article.SetProperty(_settingName, Convert.ToString(CurrentValue, CultureInfo.InvariantCulture), true);
            }
            else
            {
                _article.RemoveProperty(_settingName);
            }
        }
    }
}
