/*
 * Backs the connection page, fetched from the core by the name ConnectionPage. Its only content is
 * the connection cable group option, and it needs no services beyond the core.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    public class ConnectionPageViewModel : IdentPageViewModel
    {
        public ConnectionPageViewModel(IUserSelectionConfiguratorCore core) : base(core, core.GetPage("ConnectionPage"), "RfidConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
        }

        [IdentCableGroupOption("ConnectionCableGroup")]
        public CableGroupViewModel ConnectionCableGroup { get; set; }
    }
}
