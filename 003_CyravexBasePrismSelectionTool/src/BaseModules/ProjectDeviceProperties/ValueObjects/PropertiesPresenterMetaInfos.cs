using System;
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.PropertyGrid;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects
{
  /// <summary>
  /// Settings, services and callbacks for the <see cref="IPropertiesPresenter"/>.
  /// </summary>
  public class PropertiesPresenterMetaInfos
  {
    public PropertiesPresenterMetaInfos(ILogger logger)
    {
      Logger = logger;
      DeviceInformations = new List<DeviceInformations>();
    }

    public ICommercialService CommercialService { get; set; }

    /// <summary>
    /// Gets or sets the details given per device; empty unless the caller adds some.
    /// </summary>
    public IList<DeviceInformations> DeviceInformations { get; set; }

    public bool DisableAdditionalActions { get; set; }

    /// <summary>
    /// Gets or sets the callback that yields the property grid items of the current device.
    /// </summary>
    public Func<IList<PropertyGridItem>> GetFilteredPropertyItems { get; set; }

    public ILocaleAppComponent LocaleAppComponent { get; set; }

    public ILogger Logger { get; private set; }

    public bool ShowGoToArticleSelector { get; set; }

    public bool ShowGoToConfigurator { get; set; }

    public bool ShowGoToDc24VoltConfigurator { get; set; }

    public bool ShowGoToIpcConfigurator { get; set; }

    public IStateMachineClientApplication StateMachineClientApplication { get; set; }

    public IStateMachineClientBusiness StateMachineClientBusiness { get; set; }
  }
}
