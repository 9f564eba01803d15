/*
 * Code-behind for the start page, which only loads its XAML.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.Views
{
  using System.Windows;
  using System.Windows.Controls;

  public partial class StartPageView : UserControl
  {
    public StartPageView()
    {
      this.InitializeComponent();
    }
  }
}
