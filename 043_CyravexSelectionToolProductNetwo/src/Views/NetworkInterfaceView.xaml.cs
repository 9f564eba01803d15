using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A network interface in the network diagram (NetworkInterfaceViewModel): selects it (Ctrl+click adds it to the
    /// selection, a right click selects it before its menu opens); dragged onto a network or interface it connects them; its
    /// context menu exports it, adds a connected AS-i slave, connects it to a new network or unplugs it.
    /// </summary>
    public partial class NetworkInterfaceView : UserControl
    {
        public NetworkInterfaceView()
        {
            InitializeComponent();
        }
    }
}
