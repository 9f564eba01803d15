using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The view of AdditionalInformationViewModel.
    /// </summary>
    public partial class AdditionalInformationView : UserControl
    {
        public AdditionalInformationView()
        {
            InitializeComponent();
        }
    }
}
