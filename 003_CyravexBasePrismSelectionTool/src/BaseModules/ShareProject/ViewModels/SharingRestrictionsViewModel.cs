using Cyravex.Base.ValueObjects;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.ViewModels
{
  /// <summary>
  /// Popup model for the restrictions (password, expiry) of a share link. It edits a copy, so the
  /// caller's info stays as it was unless the caller takes <see cref="SharingInfo"/>.
  /// </summary>
  internal class SharingRestrictionsViewModel : BasePopupViewModel
  {
    public SharingRestrictionsViewModel(ServerSharingInfo sharingInfo)
    {
      SharingInfo = new ServerSharingInfo
      {
        CollaborativeWorking = sharingInfo.CollaborativeWorking,
        CreationTimeText = sharingInfo.CreationTimeText,
        ExpireDate = sharingInfo.ExpireDate,
        HasPassword = sharingInfo.HasPassword,
        MailToContent = sharingInfo.MailToContent,
        Password = sharingInfo.Password,
        ProjectName = sharingInfo.ProjectName,
        ReceivedError = sharingInfo.ReceivedError,
        SharedId = sharingInfo.SharedId,
        ShareUrl = sharingInfo.ShareUrl
      };
    }

    /// <summary>
    /// Gets the edited copy of the sharing info.
    /// </summary>
    public ServerSharingInfo SharingInfo { get; private set; }
  }
}
