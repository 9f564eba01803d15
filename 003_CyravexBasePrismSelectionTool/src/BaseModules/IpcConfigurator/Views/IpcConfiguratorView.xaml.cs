/*
 * WPF user control code-behind; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views
{
    /// <summary>
    /// Interaction logic for IpcConfiguratorView.xaml
    /// </summary>
    public partial class IpcConfiguratorView : UserControl
    {
        public IpcConfiguratorView()
        {
            // Creates the elements declared in XAML.
            InitializeComponent();
        }
    }
}
