using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a CommunicationPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class CommunicationPageView : UserControl
    {
        public CommunicationPageView()
        {
            InitializeComponent();
        }
    }
}
