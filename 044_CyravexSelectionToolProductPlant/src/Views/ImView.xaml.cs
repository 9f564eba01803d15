using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// An interface module of the plant (ImViewModel): its article options.
    /// </summary>
    public partial class ImView : UserControl
    {
        public ImView()
        {
            InitializeComponent();
        }
    }
}
