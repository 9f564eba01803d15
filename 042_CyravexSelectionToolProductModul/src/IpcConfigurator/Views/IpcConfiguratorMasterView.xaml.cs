namespace Cyravex.SelectionTool.Product.Modules.IpcConfigurator.Views
{
  using System.Windows.Controls;

  public partial class IpcConfiguratorMasterView : UserControl
  {
    /// <summary>
    /// Code-behind only loads the XAML; the view shows the presenter of its master view model.
    /// </summary>
    public IpcConfiguratorMasterView()
    {
      InitializeComponent();
    }
  }
}
