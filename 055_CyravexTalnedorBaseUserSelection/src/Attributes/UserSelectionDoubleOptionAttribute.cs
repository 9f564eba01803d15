/*
 * Declares a property as a floating-point option and produces a DoubleOptionViewModel for it under
 * a given parent composition.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Attributes
{
    public class UserSelectionDoubleOptionAttribute : UserSelectionOptionAttribute
    {
        #region constructors

        public UserSelectionDoubleOptionAttribute(string optionName) : base(optionName)
        {
        }

        #endregion

        #region methods

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition parent)
        {
            // Each call builds a fresh view model. The attribute keeps no state beyond the option
            // name it hands over.
            return new DoubleOptionViewModel(core, parent, OptionName);
        }

        #endregion
    }
}
