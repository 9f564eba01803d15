using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Views
{
    /// <summary>
    /// The system page: the remote network and connection type, and the SINEMA Remote Connect units.
    /// </summary>
    public partial class SystemPageView : UserControl
    {
        public SystemPageView()
        {
            InitializeComponent();
        }
    }
}
