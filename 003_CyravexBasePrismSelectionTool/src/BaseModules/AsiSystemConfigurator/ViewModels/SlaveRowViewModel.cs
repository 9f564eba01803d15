/*
 * Row view model for one slave entry that binds the slave count, slave article and accessory list
 * options through attributes. UpdateSlaves copies an article chooser result into those options.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels
{
    public class SlaveRowViewModel : ListElementViewModel
    {
        public SlaveRowViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement rowModel) : base(core, rowModel)
        {
        }

        [UserSelectionIntegerOptionAttribute("SlaveCount", NumberOptionDisplayTypes.Spinner)]
        public NumberOptionViewModel CountOption { get; set; }
        
        /// <summary>
        /// This is true for every row, whatever article is chosen.
        /// </summary>
        public bool IsFailsafe => true;

        [UserSelectionTextOptionAttribute("SlaveMlfb", OptionStringDisplayTypes.Dropdown, isConfiguratorOption: false)]
        public TextOptionViewModel MlfbOption { get; set; }

        [UserSelectionListAttribute("SlaveAccessoryList")]
        public ObservableUserSelectionList SlaveAccessories { get; set; }

        internal void UpdateSlaves(ArticleChooserResult slaveChooserResult)
        {
            // A null result, which AsiSlaveChooserViewModel leaves when no article was picked,
            // leaves the row unchanged.
            if (slaveChooserResult == null)
            {
                return;
            }
            MlfbOption.SelectedValue = slaveChooserResult.MainArticleMlfb;
            CountOption.SelectedValue = slaveChooserResult.Multiplier;

            var accessoryMlfbs = slaveChooserResult.AccessoryMlfbs.ToList();
            // The accessory list is resized to the chooser's accessory count first, so every index
            // in the loop has a row. Each row is cast to SlaveAccessoryRowViewModel, and the cast
            // throws for any other row type.
            SlaveAccessories.UpdateCount(accessoryMlfbs.Count);
            for (int index = 0; index < accessoryMlfbs.Count; index++)
            {
                ((SlaveAccessoryRowViewModel)SlaveAccessories[index]).MlfbOption.SelectedValue = accessoryMlfbs[index];
            }
        }
    }
}
