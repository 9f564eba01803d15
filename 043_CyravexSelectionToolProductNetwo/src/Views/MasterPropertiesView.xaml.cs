using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views
{
    /// <summary>
    /// The view of MasterPropertiesViewModel.
    /// </summary>
    public partial class MasterPropertiesView : UserControl
    {
        public MasterPropertiesView()
        {
            InitializeComponent();
        }
    }
}
