/*
 * Code-behind for a WPF user control that holds no logic beyond loading its XAML content through
 * InitializeComponent in the constructor.
 */
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views.Popups
{
    /// <summary>
    /// Interaction logic for ConfigurationOptionWrapperView.xaml
    /// </summary>
    public partial class ConfigurationOptionWrapperView : UserControl
    {
        public ConfigurationOptionWrapperView()
        {
            InitializeComponent();
        }
    }
}
