using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer.Views
{
    /// <summary>
    /// Shows the rule state of an identifiable and opens its rule violations.
    /// </summary>
    public partial class RulesStateView : UserControl
    {
        public RulesStateView()
        {
            InitializeComponent();
        }
    }
}
