using Cyravex.Base.ValueObjects;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.ViewModels
{
  /// <summary>
  /// Popup model asking for the password of a password-protected share link.
  /// </summary>
  internal class PasswordPromptViewModel : BasePopupViewModel
  {
    private readonly ServerSharingInfo _sharingInfo;
    private string _password;

    public PasswordPromptViewModel(ServerSharingInfo sharingInfo)
    {
      _sharingInfo = sharingInfo;
    }

    /// <summary>
    /// Gets or sets the password the user entered.
    /// </summary>
    public string Password
    {
      get { return _password; }
      set
      {
        _password = value;
        RaisePropertyChanged(() => Password);
      }
    }

    /// <summary>
    /// Gets the name of the shared project the password is asked for.
    /// </summary>
    public string ProjectName => _sharingInfo.ProjectName;
  }
}
