using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Pages
{
    /// <summary>
    /// Interaction logic for MigrationResultView.xaml
    /// </summary>
    public partial class MigrationResultView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationResultView" /> class.
        /// </summary>
        public MigrationResultView()
        {
            InitializeComponent();
        }
    }
}
