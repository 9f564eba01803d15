using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.ExistingDeviceSelector.View
{
    /// <summary>
    /// Asks whether a new device is created or the choice goes into an existing device (ExistingDeviceSelectorViewModel).
    /// </summary>
    public partial class ExistingDeviceSelectorWindow : Window
    {
        public ExistingDeviceSelectorWindow()
        {
            InitializeComponent();
        }
    }
}
