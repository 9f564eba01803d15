using System.Windows.Controls;
using Cyravex.Windows.DragAndDrop;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views
{
    /// <summary>
    /// The modular device configurator: the catalogue beside the configurator (product overview, unplugged
    /// articles). Catalogue items, slots and unplugged articles (IDataSender) are dragged onto slots, the product
    /// overview and the unplugged articles (IDataReceiver) through the drag and drop service.
    /// </summary>
    public partial class ModularDeviceConfiguratorView : UserControl
    {
        public ModularDeviceConfiguratorView()
        {
            InitializeComponent();
            new DragAndDropService().Attach(this);
        }
    }
}
