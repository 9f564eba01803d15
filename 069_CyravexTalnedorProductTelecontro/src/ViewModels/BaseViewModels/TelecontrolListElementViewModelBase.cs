/*
 * Common base for the telecontrol configurator's list-element view models; it adds no members of
 * its own and passes the core and list element straight to ListElementViewModel.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels
{
    public class TelecontrolListElementViewModelBase : ListElementViewModel
    {
        public TelecontrolListElementViewModelBase(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel) : base(core, listElementModel)
        {
        }
    }
}
