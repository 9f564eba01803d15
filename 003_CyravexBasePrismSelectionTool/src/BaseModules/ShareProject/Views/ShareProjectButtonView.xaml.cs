using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ShareProject.Views
{
  /// <summary>
  /// Opens the share project popup of the share project presenter.
  /// </summary>
  public partial class ShareProjectButtonView : UserControl
  {
    public ShareProjectButtonView()
    {
      InitializeComponent();
    }
  }
}
