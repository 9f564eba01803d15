using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The view of TransmissionMediumViewModel.
    /// </summary>
    public partial class TransmissionMediumView : UserControl
    {
        public TransmissionMediumView()
        {
            InitializeComponent();
        }
    }
}
