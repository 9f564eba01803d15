using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Result
{
    /// <summary>
    /// The view of ResultObjectViewModel.
    /// </summary>
    public partial class ResultObjectView : UserControl
    {
        public ResultObjectView()
        {
            InitializeComponent();
        }
    }
}
