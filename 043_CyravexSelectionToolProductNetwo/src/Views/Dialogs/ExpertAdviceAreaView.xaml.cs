using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Views.Dialogs
{
    /// <summary>
    /// The expert advice of the connection chooser (ExpertAdviceAreaViewModel), shown when no cable fits: its support links.
    /// </summary>
    public partial class ExpertAdviceAreaView : UserControl
    {
        public ExpertAdviceAreaView()
        {
            InitializeComponent();
        }
    }
}
