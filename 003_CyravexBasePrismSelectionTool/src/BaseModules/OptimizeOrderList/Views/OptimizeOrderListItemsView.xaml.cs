/*
 * Code-behind for a WPF view whose constructor loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Keys = System.Windows.Forms.Keys;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Views
{
    /// <summary>
    ///     Interaction logic for OptimizeOrderListItemsView.xaml
    /// </summary>
    public partial class OptimizeOrderListItemsView
    {
        public OptimizeOrderListItemsView()
        {
            // Generated from the XAML markup; named elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
