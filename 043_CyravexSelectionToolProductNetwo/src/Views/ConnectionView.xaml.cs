using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A logical or physical connection in the network diagram (LogicalConnectionViewModel, PhysicalConnectionViewModel): the line from an interface or port to its network or medium; selects it.
    /// </summary>
    public partial class ConnectionView : UserControl
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
