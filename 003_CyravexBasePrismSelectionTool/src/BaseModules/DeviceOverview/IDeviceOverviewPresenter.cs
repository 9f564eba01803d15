/*
 * Disposable device overview contract with refresh and reset, and events asking for the
 * configuration or properties view.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.DeviceOverview
{
  public interface IDeviceOverviewPresenter : IDisposable
  {
    void Refresh();
    void Reset();
    event Action ShowConfigurationView;
    event Action ShowPropertiesView;
  }
}
