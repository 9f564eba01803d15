using System.Windows.Controls;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.View
{
  /// <summary>
  /// Shows and edits the properties of the selected project or device and offers the modules
  /// that open it.
  /// </summary>
  public partial class ProjectDevicePropertiesView : UserControl
  {
    public ProjectDevicePropertiesView()
    {
      InitializeComponent();
    }
  }
}
