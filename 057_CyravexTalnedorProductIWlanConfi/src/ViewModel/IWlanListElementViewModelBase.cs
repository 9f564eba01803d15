/*
 * Gives IWLAN list elements a shared base type that adds nothing to ListElementViewModel and only
 * passes the core and the list element model through.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    public class IwlanListElementViewModelBase : ListElementViewModel
    {
        public IwlanListElementViewModelBase(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
        }
    }
}
