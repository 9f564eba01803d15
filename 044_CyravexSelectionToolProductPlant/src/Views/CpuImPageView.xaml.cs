using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The CPU and interface module page of the plant configurator (CpuImPageViewModel): its options and interface modules.
    /// </summary>
    public partial class CpuImPageView : UserControl
    {
        public CpuImPageView()
        {
            InitializeComponent();
        }
    }
}
