using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Views
{
    /// <summary>
    /// The view of ImViewModel.
    /// </summary>
    public partial class ImView : UserControl
    {
        public ImView()
        {
            InitializeComponent();
        }
    }
}
