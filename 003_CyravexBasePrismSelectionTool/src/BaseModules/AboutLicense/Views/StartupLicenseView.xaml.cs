/*
 * Code-behind for the startup license view; its constructor only builds the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AboutLicense.Views
{
    public partial class StartupLicenseView : UserControl
    {
        public StartupLicenseView()
        {
            InitializeComponent();
        }
    }
}
