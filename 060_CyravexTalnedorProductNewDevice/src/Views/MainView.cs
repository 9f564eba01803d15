/*
 * Code-behind for the module's main view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.NewDevice.Views
{
    /// <summary>
    /// Hauptsicht für NewDevice
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
