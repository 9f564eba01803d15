using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Dialogs
{
    /// <summary>
    /// The cable of the connection chooser (CableMangerViewModel): pre-assembled or by length, the cable and its length.
    /// </summary>
    public partial class CableManagerView : UserControl
    {
        public CableManagerView()
        {
            InitializeComponent();
        }
    }
}
