/*
 * Shows one decimal option of a composition. Refresh looks up the option model named _optionName
 * and hooks a handler that re-raises SelectedValue, ShowOption, the limits and Status on every
 * model change. Reset unhooks that handler and drops the model.
 */
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// The view model for an option with a decimal value; the option model is resolved in Refresh.
    /// </summary>
    public class DoubleOptionViewModel : OptionalValueViewModelBase
    {
        private readonly string _optionName;

        /// <summary>
        /// Null before the first Refresh and after Reset; every property that reads it throws
        /// NullReferenceException in that state.
        /// </summary>
        private UserSelectionConfiguratorOptionalDouble _optionModel;

        public DoubleOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string optionName)
            : base(core, compositionModel)
        {
            _optionName = optionName;
        }

        public int DecimalPlaces => _optionModel.DecimalPlaces;

        public double MaxValue => _optionModel.MaxValue;

        public double MinValue => _optionModel.MinValue;

        public override UserSelectionConfiguratorOptionalValueBase Option => _optionModel;

        /// <summary>
        /// Null clears the value.
        /// </summary>
        public double? SelectedValue
        {
            get
            {
                // An option without a value reads as null, for example right after ClearValue.
                return _optionModel.HasValue ? _optionModel.Value : (double?)null;
            }
            set
            {
                if (value.HasValue)
                {
                    _optionModel.Value = value.Value;
                }
                else
                {
                    _optionModel.ClearValue();
                }
            }
        }

        public bool ShowOption => _optionModel.Visible;

        private void RaisePropertiesChanged()
        {
            // DecimalPlaces is not among the properties re-raised on model changes.
            RaisePropertyChanged(() => SelectedValue);
            RaisePropertyChanged(() => ShowOption);
            RaisePropertyChanged(() => MaxValue);
            RaisePropertyChanged(() => MinValue);
            // Status is raised along with the value, so bindings to it follow each change.
            RaisePropertyChanged(() => Status);
        }

        public override void Refresh()
        {
            base.Refresh();
            // The returned model replaces the field, and the previous one loses its handler first.
            _optionModel = RefreshOptionDouble(_optionModel, _optionName, RefreshOption);
            RaisePropertiesChanged();
        }

        private void RefreshOption(object sender, ObjectChangedEventArgs e)
        {
            RaisePropertiesChanged();
        }

        public override void Reset()
        {
            // ResetOptionDouble returns null, which clears the field before base.Reset runs.
            _optionModel = ResetOptionDouble(_optionModel, RefreshOption);
            base.Reset();
        }
    }
}
