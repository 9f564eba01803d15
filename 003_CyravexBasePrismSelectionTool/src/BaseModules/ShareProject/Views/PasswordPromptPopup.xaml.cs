/*
 * Code-behind of the password prompt popup; InitializeComponent loads its XAML-defined content.
 */
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Views
{
  public partial class PasswordPromptPopup : PopupControl
  {
    public PasswordPromptPopup()
    {
      InitializeComponent();
    }
  }
}
