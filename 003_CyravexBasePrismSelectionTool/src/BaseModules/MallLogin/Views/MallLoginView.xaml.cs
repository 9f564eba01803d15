/*
 * Code-behind whose constructor only loads the XAML-defined view.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.Views
{
  public partial class MallLoginView
  {
    public MallLoginView()
    {
      InitializeComponent();
    }
  }
}
