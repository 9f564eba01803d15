using System.Windows;

namespace Cyravex.SelectionTool.Program.Modules.DeviceImport.View
{
    /// <summary>
    /// The device import dialog (MasterViewModel): the imported solution as a tree to tick, Import and Cancel.
    /// </summary>
    public partial class MasterView : Window
    {
        public MasterView()
        {
            InitializeComponent();
        }
    }
}
