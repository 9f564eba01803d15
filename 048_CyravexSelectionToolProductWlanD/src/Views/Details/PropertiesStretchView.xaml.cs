/*
 * Code-behind that only builds this WPF user control's elements from its XAML at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Details
{
    public partial class PropertiesStretchView : UserControl
    {
        public PropertiesStretchView()
        {
            InitializeComponent();
        }
    }
}
