/*
 * Code-behind for a WPF user control that builds its XAML-declared content through
 * InitializeComponent and nothing more.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for TechnicalCompareAreaView.xaml
    /// </summary>
    public partial class TechnicalCompareAreaView : UserControl
    {
        public TechnicalCompareAreaView()
        {
            InitializeComponent();
        }
    }
}
