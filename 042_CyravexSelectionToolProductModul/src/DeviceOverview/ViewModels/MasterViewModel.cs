/*
 * Builds and tears down the device overview presenter for the DeviceOverview module. Services are
 * pulled from the global service locator once, at construction. Refresh packs them into a fresh
 * DeviceOverviewMetaInfos, gets a presenter from the factory, refreshes it and wires its two
 * navigation events. Reset reverses that wiring and drops both objects. Both operations are
 * skipped while the current metadata has CanUpdateFromOutside set to false.
 */
namespace Cyravex.SelectionTool.Product.Modules.DeviceOverview.ViewModels
{
  using System.Collections.Generic;
  using Base.AppComponents.Rules;
  using Base.Locale;
  using Base.Prism.SelectionTool;
  using Base.Prism.SelectionTool.BaseModules.DeviceOverview;
  using Base.Prism.SelectionTool.BaseModules.DeviceOverview.ValueObjects;
  using Base.Prism.SelectionTool.Messages;
  using Base.SelectionTool.Services;
  using Base.Text;
  using Base.Windows.Prism;
  using Cyravex.Business.SelectionTool.Model;
  using Cyravex.Business.SelectionTool.Services;
  using Logging;
  using Messaging;
  using ServiceLocation;

  public class MasterViewModel: ModuleViewModelBase
  {
    /// <summary>
    /// Used as the navigation registration key and as the subscription filter in the module class;
    /// the base constructor receives the same text as a literal.
    /// </summary>
    public const string ApplikationModuleName = "DeviceOverview";

    /// <summary>
    /// Starts true and is set to true again during every rebuild, so the view can tell when no
    /// presenter is ready.
    /// </summary>
    private bool _isAppModuleUndefine = true;
    private ILocaleAppComponent _localeAppComponent;
    private ILogger _logger;
    private DeviceOverviewMetaInfos _metaInfos;
    private IMessenger _messenger;
    private INavigationManager _navigationManager;
    private IProductService _productService;
    private ISolutionGraph _solutionGraph;
    private IStateMachineClientBusiness _stateMachineBusiness;
    private ITextAppComponent _textAppComponent;
    private IViolationReceiver _violationReceiver;

    public MasterViewModel() : base("DeviceOverview")
    {
      DefineServices();
    }

    public IDeviceOverviewPresenter DeviceOverview { get; private set; }

    public bool IsAppModuleUndefine
    {
      get { return _isAppModuleUndefine; }
      set
      {
        _isAppModuleUndefine = value;
        RaisePropertyChanged(() => IsAppModuleUndefine);
      }
    }

    private void DefineServices()
    {
      var serviceLocator = ServiceLocator.Current;
      // With no locator every service field stays null, and Refresh reads these fields, so the
      // locator must be set before this view model is constructed.
      if (null == serviceLocator)
      {
        return;
      }

      _stateMachineBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
      _logger = serviceLocator.GetInstance<ILogger>();
      _messenger = serviceLocator.GetInstance<IMessenger>();
      _productService = serviceLocator.GetInstance<IProductService>();
      _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();

      _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
      _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
      _violationReceiver = ServiceLocator.Current.GetInstance<IViolationReceiver>();
      _localeAppComponent = serviceLocator.GetInstance<ILocaleAppComponent>();
    }

    private void OnShowConfigurationView()
    {
      // Looks up the view model registered as ContainerModule and announces it as the next step,
      // with this view model as sender.
      _messenger.Publish(new GoNextTechMessage(this, _navigationManager.GetViewModelForModule("ContainerModule")));
    }

    private void OnShowPropertiesView()
    {
      _messenger.Publish(new GoNextTechMessage(this, _navigationManager.GetViewModelForModule("ProjectDeviceProperties")));
    }

    public override void Dispose()
    {
      base.Dispose();

      _stateMachineBusiness = null;
      DeviceOverview?.Dispose();
      DeviceOverview = null;
    }

    public override void Refresh()
    {
      // Once metadata exists, its CanUpdateFromOutside flag must be true for the rebuild to run;
      // with no metadata yet (the first call, or after Reset), the rebuild always proceeds.
      if (_metaInfos != null && !_metaInfos.CanUpdateFromOutside)
      {
        return;
      }

      base.Refresh();

      IsAppModuleUndefine = true;

      // New metadata is built on every refresh, so the current culture is picked up each time.
      // CanUpdateFromOutside starts true, so the next Refresh or Reset is allowed unless something
      // switches it off.
      _metaInfos = new DeviceOverviewMetaInfos(_logger, _solutionGraph)
                   {
                     ProductService = _productService,
                     StateMachineClientBusiness = _stateMachineBusiness,
                     TextAppComponent = _textAppComponent,
                     ViolationReceiver = _violationReceiver,
                     Messenger = _messenger,
                     Graphics = new Dictionary<string, string>(),
                     DeviceDescriptionIsDeviceTypeId = true,
                     CultureInfo = _localeAppComponent.CurrentCulture,
                     IsMigrationVisible = true,
                     CanUpdateFromOutside = true,
                     CanNavigate = true
                   };

      DeviceOverview = DeviceOverviewPresenterFactory.GetDeviceOverviewPresenter(_metaInfos);

      DeviceOverview.Refresh();
      // These handlers are attached here and detached only in Reset, which pairs each += with a
      // -=.
      DeviceOverview.ShowConfigurationView += OnShowConfigurationView;
      DeviceOverview.ShowPropertiesView += OnShowPropertiesView;

      RaisePropertyChanged(() => DeviceOverview);

      IsAppModuleUndefine = false;
    }

    public override void Reset()
    {
      if(_metaInfos != null && !_metaInfos.CanUpdateFromOutside)
      {
        return;
      }

      base.Reset();

      // There is nothing to undo when no presenter exists, for example when Reset comes before any
      // Refresh.
      if (null == DeviceOverview)
      {
        return;
      }

      DeviceOverview.Reset();
      DeviceOverview.ShowConfigurationView -= OnShowConfigurationView;
      DeviceOverview.ShowPropertiesView -= OnShowPropertiesView;
      DeviceOverview = null;
      // Clearing the metadata lets the next Refresh pass its guard, whatever flag the last
      // presenter had.
      _metaInfos = null;
    }
  }
}
