using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views
{
    /// <summary>
    /// A device of the project (DeviceItemViewModel).
    /// </summary>
    public partial class DeviceItemView : UserControl
    {
        public DeviceItemView()
        {
            InitializeComponent();
        }
    }
}
