/*
 * View model for one entry of the selectivity module list, exposing an integer count and a text
 * article number for that module.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels
{
    public class ModuleViewModel : ListElementViewModel
    {
        public ModuleViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel) :
            base(core, listElementModel)
        {
        }
        
        /// <summary>
        /// Bound to the "ModuleCount" option, which is also a trigger key of SetAdviceVisibility;
        /// the count is entered in an integer text box.
        /// </summary>
        [UserSelectionIntegerOption("ModuleCount", NumberOptionDisplayTypes.IntegerTextBox)]
        public NumberOptionViewModel ModuleCountOption { get; set; }

        [UserSelectionTextOption("ModuleMlfb")]
        public TextOptionViewModel ModuleMlfbOption { get; set; }        
    }
}
