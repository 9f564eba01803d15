/*
 * Code-behind for the accessory chooser view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.Views
{
    public partial class MasterView : UserControl
    {
        public MasterView()
        {
            InitializeComponent();
        }
    }
}
