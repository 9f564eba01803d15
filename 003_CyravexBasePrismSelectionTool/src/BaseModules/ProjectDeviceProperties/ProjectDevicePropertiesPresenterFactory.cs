using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ViewModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties
{
  /// <summary>
  /// Creates the presenter of the project and device properties.
  /// </summary>
  public class ProjectDevicePropertiesPresenterFactory
  {
    /// <summary>
    /// Returns a new properties presenter for the given meta infos.
    /// </summary>
    public static IPropertiesPresenter GetProjectDevicePropertiesPresenter(PropertiesPresenterMetaInfos metaInfos)
    {
      return new ProjectDevicePropertiesViewModel(metaInfos);
    }
  }
}
