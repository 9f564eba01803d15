using Cyravex.SelectionTool.Platform.CloudNotification.Models;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Platform.CloudNotification.ViewModels
{
    /// <summary>
    /// Popup model telling that a cloud project was released by the user who held it; Ok opens it.
    /// </summary>
    public class ProjectRequestReleaseViewModel : BasePopupViewModel
    {
        private readonly CloudProjectPush _push;

        public ProjectRequestReleaseViewModel(CloudProjectPush push)
        {
            _push = push;
        }

        /// <summary>
        /// Gets the name of the released project.
        /// </summary>
        public string ProjectName => _push.BusinessObject?.Name;
    }
}
