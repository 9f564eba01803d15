/*
 * Code-behind for a WPF user control; its constructor only calls InitializeComponent to load the
 * content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Views
{
    /// <summary>
    /// Interaction logic for MainPageView.xaml
    /// </summary>
    public partial class MainPageView : UserControl
    {
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
