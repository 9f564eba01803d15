/*
 * Row view model for one slave accessory. Through its attribute, it exposes the SlaveAccessoryMlfb
 * option as a dropdown text option that is marked as not a configurator option.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels
{
    internal class SlaveAccessoryRowViewModel : ListElementViewModel
    {
        public SlaveAccessoryRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement rowModel) : base(core, rowModel)
        {
        }

        /// <summary>
        /// SlaveRowViewModel casts the rows of its accessory list to this type so it can set this
        /// option.
        /// </summary>
        [UserSelectionTextOptionAttribute("SlaveAccessoryMlfb", OptionStringDisplayTypes.Dropdown, isConfiguratorOption: false)]
        public TextOptionViewModel MlfbOption { get; set; }
    }
}
