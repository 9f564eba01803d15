using System.Windows.Controls;

namespace Cyravex.SelectionTool.Program.Modules.PortalStart.Views
{
    /// <summary>
    /// The portal start page (PortalStartViewModel): its start pages.
    /// </summary>
    public partial class PortalStartView : UserControl
    {
        public PortalStartView()
        {
            InitializeComponent();
        }
    }
}
