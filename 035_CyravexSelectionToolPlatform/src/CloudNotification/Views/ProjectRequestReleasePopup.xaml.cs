/*
 * Code-behind for a popup control whose constructor only loads its XAML-defined content.
 */
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.SelectionTool.Platform.CloudNotification.Views
{
    public partial class ProjectRequestReleasePopup : PopupControl
    {
        public ProjectRequestReleasePopup()
        {
            InitializeComponent();
        }
    }
}
