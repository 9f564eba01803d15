/*
 * A page view model with no options of its own, serving any page whose name is passed in and
 * looked up in the core.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class EmptyPageViewModel : PageViewModel
    {
        public EmptyPageViewModel(IUserSelectionConfiguratorCore core, string pageName) : base(core, core.GetPage(pageName), "RfidConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
        }
    }
}
