using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// The base view model for all option view models
    /// </summary>
    public abstract class OptionalValueViewModelBase
        : CompositionViewModel
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="core">The selection core</param>
        /// <param name="compositionModel">The model of the page that holds this option</param>
        protected OptionalValueViewModelBase(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
            : base(core, compositionModel)
        {
            // Whether the command can execute is read once from ShowResetAction; changing that
            // property later does not refresh the command state on its own.
            ResetCommand = new DelegateCommand(OnResetCommandExecute, OnResetCommandCanExecute);
        }

        public DelegateCommand ResetCommand { get; set; }

        public bool ShowResetAction { get; set; }

        /// <summary>
        /// The option model
        /// </summary>
        public abstract UserSelectionConfiguratorOptionalValueBase Option { get; }

        /// <summary>
        /// The status of the option, it is true when the option has a value or is not required
        /// </summary>
        public bool Status => !Option.IsRequired || Option.HasValue;

        protected virtual bool OnResetCommandCanExecute()
        {
            return ShowResetAction;
        }

        protected virtual void OnResetCommandExecute()
        {
            // Only the value is cleared; view properties are expected to refresh through the
            // option's change notification.
            Option.ClearValue();
        }
    }
}
