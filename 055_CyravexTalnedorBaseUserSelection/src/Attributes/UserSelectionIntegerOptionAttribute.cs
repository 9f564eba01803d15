/*
 * Declares a property as a whole-number option and produces a NumberOptionViewModel for it. The
 * view model gets the display type chosen where the attribute is applied, which is None unless one
 * is given.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Attributes
{
    public class UserSelectionIntegerOptionAttribute : UserSelectionOptionAttribute
    {
        /// <summary>
        /// DisplayType can be set here as a positional argument or as a named attribute argument.
        /// Named arguments are assigned after the constructor runs, so a named value wins.
        /// </summary>
        public UserSelectionIntegerOptionAttribute(string optionName, NumberOptionDisplayTypes displayType = NumberOptionDisplayTypes.None) : base(optionName)
        {
            DisplayType = displayType;
        }

        public NumberOptionDisplayTypes DisplayType { get; set; }

        public override CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition parent)
        {
            // The stored DisplayType is forwarded to the view model unchanged.
            return new NumberOptionViewModel(core, parent, OptionName, DisplayType);
        }
    }
}
