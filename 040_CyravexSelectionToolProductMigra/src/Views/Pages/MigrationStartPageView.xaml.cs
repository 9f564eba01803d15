using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Pages
{
    /// <summary>
    /// Interaction logic for MigrationStartPageView.xaml
    /// </summary>
    public partial class MigrationStartPageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationStartPageView" /> class.
        /// </summary>
        public MigrationStartPageView()
        {
            InitializeComponent();
        }
    }
}
