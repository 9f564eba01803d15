using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A device in the network diagram (DeviceViewModel): selects it (Ctrl+click adds it to the selection, a right click
    /// selects it before its menu opens); its thumb moves it (with the other selected devices); its context menu exports it,
    /// configures it and opens the diagram's configurator for it (the 24 V popups).
    /// </summary>
    public partial class DeviceView : UserControl
    {
        public DeviceView()
        {
            InitializeComponent();
        }
    }
}
