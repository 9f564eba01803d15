namespace Cyravex.SelectionTool.Product.Modules.ArticleSelector.Views
{
  using System.Windows.Controls;

  public partial class ArticleSelectorMasterView : UserControl
  {
    /// <summary>
    /// Code-behind only loads the XAML; the view shows the presenter of its master view model.
    /// </summary>
    public ArticleSelectorMasterView()
    {
      InitializeComponent();
    }
  }
}
