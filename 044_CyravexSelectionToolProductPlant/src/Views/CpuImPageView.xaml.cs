using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of CpuImPageViewModel.
    /// </summary>
    public partial class CpuImPageView : UserControl
    {
        public CpuImPageView()
        {
            InitializeComponent();
        }
    }
}
