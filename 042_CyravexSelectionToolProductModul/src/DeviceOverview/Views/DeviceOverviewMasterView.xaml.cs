namespace Cyravex.SelectionTool.Product.Modules.DeviceOverview.Views
{
  using System.Windows.Controls;

  public partial class DeviceOverviewMasterView : UserControl
  {
    /// <summary>
    /// Code-behind only loads the XAML; the view shows the presenter of its master view model.
    /// </summary>
    public DeviceOverviewMasterView()
    {
      InitializeComponent();
    }
  }
}
