using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Details
{
    /// <summary>
    /// Opens and closes the filter of the shown catalog level.
    /// </summary>
    public partial class FilterButtonView : UserControl
    {
        public FilterButtonView()
        {
            InitializeComponent();
        }
    }
}
