using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Views
{
    /// <summary>
    /// Interaction logic for MainPageView.xaml
    /// </summary>
    public partial class MainPageView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; BaseScrollViewer holds the page's options and lists.
        /// </summary>
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
