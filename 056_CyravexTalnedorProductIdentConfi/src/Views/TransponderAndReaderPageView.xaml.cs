using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a TransponderAndReaderPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class TransponderAndReaderPageView : UserControl
    {
        public TransponderAndReaderPageView()
        {
            InitializeComponent();
        }
    }
}
