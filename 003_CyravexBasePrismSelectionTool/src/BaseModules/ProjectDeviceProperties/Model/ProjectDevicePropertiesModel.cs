using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.Model
{
  /// <summary>
  /// Holds the services the properties view models share, and the item whose properties are shown.
  /// </summary>
  public class ProjectDevicePropertiesModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectDevicePropertiesModel"/> class; the services
    /// come from the service locator.
    /// </summary>
    public ProjectDevicePropertiesModel()
    {
      var locator = ServiceLocator.Current;

      ChangeTracking = locator.GetInstance<IChangeTrackingService>();
      CommercialService = locator.GetInstance<ICommercialService>();
      LocaleAppComponent = locator.GetInstance<ILocaleAppComponent>();
      LocaleText = locator.GetInstance<ITextAppComponent>();
      Logger = locator.GetInstance<ILogger>();
      NonPersistentProductService = locator.GetInstance<INonPersistentProductService>();
      ProductService = locator.GetInstance<IProductService>();
      SolutionGraph = locator.GetInstance<ISolutionGraph>();
      StateMachineClientBusiness = locator.GetInstance<IStateMachineClientBusiness>();
    }

    public IChangeTrackingService ChangeTracking { get; private set; }

    public ICommercialService CommercialService { get; private set; }

    public ILocaleAppComponent LocaleAppComponent { get; private set; }

    public ITextAppComponent LocaleText { get; private set; }

    public ILogger Logger { get; private set; }

    public INonPersistentProductService NonPersistentProductService { get; private set; }

    public IProductService ProductService { get; private set; }

    public ISolutionGraph SolutionGraph { get; private set; }

    public IStateMachineClientBusiness StateMachineClientBusiness { get; private set; }

    /// <summary>
    /// Gets or sets the solution, project or device whose properties are shown.
    /// </summary>
    public Identifiable SummaryItem { get; set; }
  }
}
