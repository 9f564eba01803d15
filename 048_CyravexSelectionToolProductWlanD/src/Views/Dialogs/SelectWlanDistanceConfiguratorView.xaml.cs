/*
 * Code-behind for two XAML-defined views sharing one file; neither declares a base class here, and
 * each constructor only builds its elements from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Dialogs
{
    public partial class SelectWlanDistanceConfiguratorView
    {
        public SelectWlanDistanceConfiguratorView()
        {
            InitializeComponent();
        }
    }

    public partial class SelectWlanDistanceConfiguratorDetailsView
    {
        public SelectWlanDistanceConfiguratorDetailsView()
        {
            InitializeComponent();
        }
    }
}
