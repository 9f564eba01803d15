using System.Windows.Controls;
using Cyravex.Windows.DragAndDrop;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// A network configurator module (MasterViewModel): the device chooser, the diagram and the additional
    /// information. Its senders (IDataSender) are dragged onto its receivers (IDataReceiver) through the drag and
    /// drop service.
    /// </summary>
    public partial class MasterView : UserControl
    {
        public MasterView()
        {
            InitializeComponent();
            new DragAndDropService().Attach(this);
        }
    }
}
