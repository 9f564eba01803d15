/*
 * WPF user control code-behind whose only code builds the XAML-defined element tree on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Details
{
    public partial class PropertiesAntennaView : UserControl
    {
        public PropertiesAntennaView()
        {
            InitializeComponent();
        }
    }
}
