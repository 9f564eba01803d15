/*
 * Declares a property as a yes/no option. When the configurator builds its view, CreateOption
 * passes the stored option name, the shared core and the parent composition into a new
 * YesNoOptionViewModel.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Attributes
{
    public class UserSelectionBoolOptionAttribute : UserSelectionOptionAttribute
    {
        public UserSelectionBoolOptionAttribute(string optionName) : base(optionName)
        {
        }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition parent)
        {
            return new YesNoOptionViewModel(core, parent, OptionName);
        }
    }
}
