using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A cable or wireless link in the network diagram (TransmissionMediumViewModel): selects it, as a device is selected;
    /// its context menu edits the connection.
    /// </summary>
    public partial class TransmissionMediumView : UserControl
    {
        public TransmissionMediumView()
        {
            InitializeComponent();
        }
    }
}
