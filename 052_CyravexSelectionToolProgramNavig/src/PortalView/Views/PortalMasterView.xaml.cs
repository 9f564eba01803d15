using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Navigation.PortalView.Views
{
    /// <summary>
    /// The portal (PortalView.ViewModels.MasterViewModel): its apps, the search and the selected app module.
    /// </summary>
    public partial class PortalMasterView : UserControl
    {
        public PortalMasterView()
        {
            InitializeComponent();
        }
    }
}
