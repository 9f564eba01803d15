using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.SoftwareConnections.View
{
    /// <summary>
    /// A software connections module (a BaseMasterViewModel): the device's connections and the command that adds one.
    /// </summary>
    public partial class SoftwareConnectionsView : UserControl
    {
        public SoftwareConnectionsView()
        {
            InitializeComponent();
        }
    }
}
