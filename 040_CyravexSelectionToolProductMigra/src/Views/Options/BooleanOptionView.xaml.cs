using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Options
{
    /// <summary>
    /// Interaction logic for BooleanOptionView.xaml
    /// </summary>
    public partial class BooleanOptionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanOptionView" /> class.
        /// </summary>
        public BooleanOptionView()
        {
            InitializeComponent();
        }
    }
}
