using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Dialogs
{
    /// <summary>
    /// Dialog that chooses the cable and plugs of a physical connection
    /// (PhysicalConnectionChooserViewModel).
    /// </summary>
    public partial class PhysicalConnectionChooserDialog : UserControl
    {
        public PhysicalConnectionChooserDialog()
        {
            InitializeComponent();
        }
    }
}
