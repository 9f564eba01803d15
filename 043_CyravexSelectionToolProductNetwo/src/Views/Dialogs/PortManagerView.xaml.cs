using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Dialogs
{
    /// <summary>
    /// One side of the connection chooser (PortManagerViewModel): the device and port, and the plug the cable ends in.
    /// </summary>
    public partial class PortManagerView : UserControl
    {
        public PortManagerView()
        {
            InitializeComponent();
        }
    }
}
