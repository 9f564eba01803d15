using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Details
{
    /// <summary>
    /// Interaction logic for SummaryWarningDetailsView.xaml
    /// </summary>
    public partial class SummaryWarningDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryWarningDetailsView" /> class.
        /// </summary>
        public SummaryWarningDetailsView()
        {
            InitializeComponent();
        }
    }
}
