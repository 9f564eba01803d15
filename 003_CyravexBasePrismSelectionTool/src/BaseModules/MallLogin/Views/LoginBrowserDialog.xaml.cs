/*
 * Popup dialog code-behind whose constructor only builds its XAML-defined content.
 */
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.Views
{
  public partial class LoginBrowserDialog : PopupControl
  {
    public LoginBrowserDialog()
    {
      InitializeComponent();
    }
  }
}
