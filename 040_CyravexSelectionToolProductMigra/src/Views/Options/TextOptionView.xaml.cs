using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Options
{
    /// <summary>
    /// Interaction logic for TextOptionView.xaml
    /// </summary>
    public partial class TextOptionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextOptionView" /> class.
        /// </summary>
        public TextOptionView()
        {
            InitializeComponent();
        }
    }
}
