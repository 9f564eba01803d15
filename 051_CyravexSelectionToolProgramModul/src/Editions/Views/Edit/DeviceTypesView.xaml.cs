using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.Editions.Views.Edit
{
    /// <summary>
    /// The device types page of an edition (DeviceTypesViewModel).
    /// </summary>
    public partial class DeviceTypesView : UserControl
    {
        public DeviceTypesView()
        {
            InitializeComponent();
        }
    }
}
