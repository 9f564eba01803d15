using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Pages
{
    /// <summary>
    /// Interaction logic for OptionGroupView.xaml
    /// </summary>
    public partial class OptionGroupView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionGroupView" /> class.
        /// </summary>
        public OptionGroupView()
        {
            InitializeComponent();
        }
    }
}
