using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigIntegrationEngineeringSystem.View
{
    /// <summary>
    /// Lets the user choose how the exported devices are integrated into the engineering system (HwConfigIntegrationEngineeringSystemViewModel).
    /// </summary>
    public partial class HwConfigIntegrationEngineeringSystemWindow : Window
    {
        public HwConfigIntegrationEngineeringSystemWindow()
        {
            InitializeComponent();
        }
    }
}
