namespace Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Views
{
  using System.Windows.Controls;

  public partial class ProjectDevicePropertiesMasterView : UserControl
  {
    /// <summary>
    /// Code-behind only loads the XAML; the view shows the presenter of its master view model.
    /// </summary>
    public ProjectDevicePropertiesMasterView()
    {
      InitializeComponent();
    }
  }
}
