using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Views
{
    /// <summary>
    /// Shows a CameraAndLensPageViewModel; the code-behind only loads the XAML.
    /// </summary>
    public partial class CameraAndLensPageView : UserControl
    {
        public CameraAndLensPageView()
        {
            InitializeComponent();
        }
    }
}
