using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The software page of the plant configurator (SoftwarePageViewModel).
    /// </summary>
    public partial class SoftwarePageView : UserControl
    {
        public SoftwarePageView()
        {
            InitializeComponent();
        }
    }
}
