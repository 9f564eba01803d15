using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A cable or wireless link in the network diagram (TransmissionMediumViewModel): edits the connection.
    /// </summary>
    public partial class TransmissionMediumView : UserControl
    {
        public TransmissionMediumView()
        {
            InitializeComponent();
        }
    }
}
