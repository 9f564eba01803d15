using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Options
{
    /// <summary>
    /// Interaction logic for IntegerOptionView.xaml
    /// </summary>
    public partial class IntegerOptionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerOptionView" /> class.
        /// </summary>
        public IntegerOptionView()
        {
            InitializeComponent();
        }
    }
}
