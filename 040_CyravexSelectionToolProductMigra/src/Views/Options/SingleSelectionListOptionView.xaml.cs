using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Options
{
    /// <summary>
    /// Interaction logic for SingleSelectionListOptionView.xaml
    /// </summary>
    public partial class SingleSelectionListOptionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleSelectionListOptionView" /> class.
        /// </summary>
        public SingleSelectionListOptionView()
        {
            InitializeComponent();
        }
    }
}
