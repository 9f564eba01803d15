using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Pages
{
    /// <summary>
    /// Interaction logic for SummaryView.xaml
    /// </summary>
    public partial class SummaryView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryView" /> class.
        /// </summary>
        public SummaryView()
        {
            InitializeComponent();
        }
    }
}
