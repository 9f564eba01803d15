using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PotentialDistribution.Views
{
    /// <summary>
    /// The potential distribution of the selected device (PotentialDistributionViewModel).
    /// </summary>
    public partial class PotentialDistributionView : UserControl
    {
        public PotentialDistributionView()
        {
            InitializeComponent();
        }
    }
}
