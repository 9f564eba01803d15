using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Details
{
    /// <summary>
    /// Interaction logic for SummaryDeviceDetailsView.xaml
    /// </summary>
    public partial class SummaryDeviceDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryDeviceDetailsView" /> class.
        /// </summary>
        public SummaryDeviceDetailsView()
        {
            InitializeComponent();
        }
    }
}
