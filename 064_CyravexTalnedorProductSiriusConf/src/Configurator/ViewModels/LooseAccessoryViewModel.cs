/*
 * Presents a loose accessory as a Sirius list element. Its MlfbOption is bound through an
 * attribute to the "LooseAccessoryMlfb" text option, shown as a description, and clearing its slot
 * reuses the base class's command for removing the element.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;


using Cyravex.Windows.Prism;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
    internal class LooseAccessoryViewModel : SiriusListElementViewModelBase
    {
        /// <summary>
        /// Adds no state of its own and hands both arguments unchanged to the base constructor.
        /// </summary>
        public LooseAccessoryViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement compositionModel) : base(core, compositionModel)
        {
        }

        [UserSelectionTextOption("LooseAccessoryMlfb", OptionStringDisplayTypes.Description, false)]
        public override TextOptionViewModel MlfbOption { get; set; }

        /// <summary>
        /// Clearing the slot runs the remove-element command, so the whole element is dropped
        /// rather than just emptied.
        /// </summary>
        public override DelegateCommand GetClearSelectedSlotCommand() => RequestRemoveElementCommand;
    }
}
