/*
 * A WPF user control with no logic beyond loading its XAML markup when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Details
{
    public partial class PropertiesSettingsView : UserControl
    {
        public PropertiesSettingsView()
        {
            InitializeComponent();
        }
    }
}
