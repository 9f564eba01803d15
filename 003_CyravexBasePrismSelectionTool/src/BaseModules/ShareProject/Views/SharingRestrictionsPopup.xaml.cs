/*
 * Code-behind of the sharing restrictions popup; InitializeComponent loads its XAML-defined
 * content.
 */
using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Views
{
  public partial class SharingRestrictionsPopup : PopupControl
  {
    public SharingRestrictionsPopup()
    {
      InitializeComponent();
    }
  }
}
