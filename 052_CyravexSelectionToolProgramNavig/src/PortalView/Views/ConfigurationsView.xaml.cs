using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.Views
{
    /// <summary>
    /// The portal's configurations (ConfigurationsViewModel): the modules of the selected device and its rules.
    /// </summary>
    public partial class ConfigurationsView : UserControl
    {
        public ConfigurationsView()
        {
            InitializeComponent();
        }
    }
}
