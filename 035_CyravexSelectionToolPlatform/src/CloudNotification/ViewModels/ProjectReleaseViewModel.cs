using Cyravex.SelectionTool.Platform.CloudNotification.Models;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Platform.CloudNotification.ViewModels
{
    /// <summary>
    /// Popup model asking the user to release a cloud project another user wants to open; Ok closes
    /// it here.
    /// </summary>
    public class ProjectReleaseViewModel : BasePopupViewModel
    {
        private readonly CloudProjectPush _push;

        public ProjectReleaseViewModel(CloudProjectPush push)
        {
            _push = push;
        }

        /// <summary>
        /// Gets the name of the project asked for.
        /// </summary>
        public string ProjectName => _push.BusinessObject?.Name;
    }
}
