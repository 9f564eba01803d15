using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Pages
{
    /// <summary>
    /// Interaction logic for StartPageView.xaml
    /// </summary>
    public partial class StartPageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartPageView" /> class.
        /// </summary>
        public StartPageView()
        {
            InitializeComponent();
        }
    }
}
