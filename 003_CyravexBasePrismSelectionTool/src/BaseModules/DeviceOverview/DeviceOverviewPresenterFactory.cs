using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview.ViewModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview
{
  /// <summary>
  /// Represents a device overview presenter factory to create according device overview presenter.
  /// </summary>
  public class DeviceOverviewPresenterFactory
  {
    /// <summary>
    /// Method to the according device overview presenter.
    /// </summary>
    /// <param name="metaInfos">The device overview meta informations.</param>
    /// <returns>The according device overview presenter.</returns>
    public static IDeviceOverviewPresenter GetDeviceOverviewPresenter(DeviceOverviewMetaInfos metaInfos)
    {
      // metaInfos is passed through without validation, and every caller gets the same view model
      // type.
      return new DeviceOverviewViewModel(metaInfos);
    }
  }
}
