using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The system page of the plant configurator (SystemPageViewModel): its options.
    /// </summary>
    public partial class SystemPageView : UserControl
    {
        public SystemPageView()
        {
            InitializeComponent();
        }
    }
}
