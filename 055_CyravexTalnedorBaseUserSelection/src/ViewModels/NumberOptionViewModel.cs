using System.Linq.Expressions;

using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// The view model for a option with a number value
    /// </summary>
    public class NumberOptionViewModel
        : OptionalValueViewModelBase
    {
        /// <summary>
        /// The name of the option
        /// </summary>
        private readonly string _optionName;

        /// <summary>
        /// The option model
        /// </summary>
        private UserSelectionConfiguratorOptionalInt _optionModel;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="core">The selection core</param>
        /// <param name="compositionModel">The model of the page</param>
        /// <param name="optionName">The name of the option</param>
        /// <param name="displayType">Defines how the option should be displayed <see cref="NumberOptionDisplayTypes"/></param>
        public NumberOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel, string optionName, NumberOptionDisplayTypes displayType)
            : base(core, compositionModel)
        {
            // The option model is not resolved here; it stays null until Refresh assigns it, so
            // MaxValue, MinValue and ShowOption must not be read before then.
            DisplayType = displayType;
            _optionName = optionName;
        }

        /// <summary>
        /// Defines how the option should be displayed
        /// </summary>
        public NumberOptionDisplayTypes DisplayType { get; private set; }

        /// <summary>
        /// The maximum value the option can get
        /// </summary>
        public int MaxValue => _optionModel.MaxValue;

        /// <summary>
        /// The minimum value the option can get
        /// </summary>
        public int MinValue => _optionModel.MinValue;

        /// <summary>
        /// The option model
        /// </summary>
        public override UserSelectionConfiguratorOptionalValueBase Option => _optionModel;

        /// <summary>
        /// The current user input (or default value) of the option
        /// </summary>
        public int? SelectedValue
        {
            get
            {
                // Reads _optionModel without a null check, unlike the setter, so this getter
                // depends on Refresh having run first.
                if (!_optionModel.HasValue)
                {
                    return null;
                }

                return _optionModel.Value;
            }
            set
            {
                // A binding may write before Refresh has resolved the model; that write is
                // dropped.
                if (null == _optionModel)
                {
                    return;
                }

                // A null input clears the stored value instead of writing a number, so
                // SelectedValue reads null afterwards.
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

        /// <summary>
        /// Indicates whether the option should be visible in the view
        /// </summary>
        public bool ShowOption => _optionModel.Visible;

        /// <summary>
        /// Raise all properties again
        /// </summary>
        private void RaisePropertiesChanged()
        {
            // All four are raised together because one model change can affect the value, the
            // visibility and the bounds.
            RaisePropertyChanged(() => SelectedValue);
            RaisePropertyChanged(() => ShowOption);

            RaisePropertyChanged(() => MaxValue);
            RaisePropertyChanged(() => MinValue);
        }

        /// <summary>
        /// Refreshes the view model
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            // The helper receives the previous model and the change handler, so it can move the
            // subscription from the old option to the one found by _optionName.
            _optionModel = RefreshOptionInt(_optionModel, _optionName, RefreshOption);

            // Raised after the new model is assigned so that bindings read the new option.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Handles the change of an option
        /// </summary>
        /// <param name="sender">The sender obect, always null</param>
        /// <param name="e">The argument object, always null</param>
        private void RefreshOption(object sender, ObjectChangedEventArgs e)
        {
           RaisePropertiesChanged();
        }

        /// <summary>
        /// Resets the view model
        /// </summary>
        public override void Reset()
        {
            // The model is released before base.Reset runs, which keeps the order the reverse of
            // Refresh.
            _optionModel = ResetOptionInt(_optionModel, RefreshOption);

            base.Reset();
        }
    }
}
