using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Result
{
    /// <summary>
    /// One result value of the WLAN distance (ResultObjectViewModel) with its status.
    /// </summary>
    public partial class ResultObjectView : UserControl
    {
        public ResultObjectView()
        {
            InitializeComponent();
        }
    }
}
