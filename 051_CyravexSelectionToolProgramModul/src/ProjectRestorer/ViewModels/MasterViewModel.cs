/*
 * Exposes a project-restorer presenter from the restorer factory, and whether any auto-saved
 * documents exist. It gets the auto-save service from the service locator at construction and
 * re-announces RestoreProjectsEmpty whenever that service reports changed documents. Refresh
 * fetches a new presenter and attaches the change handler. Reset disposes the current presenter
 * and detaches the handler.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Program.Modules.ProjectRestorer.ViewModels
{
  public class MasterViewModel : ModuleViewModelBase
  {
    #region Constructors

    public MasterViewModel() : base(ApplikationModuleName)
    {
      DefineServices();
    }

    #endregion

    #region Properties

    public IProjectRestorerPresenter ProjectRestorerPresenter
    {
      get;
      private set;
    }

    public bool RestoreProjectsEmpty
    {
      get
      {
        // Without a service locator no auto-save service is set, and the list counts as empty.
        if (_autoSaveService == null)
          return true;

        return !_autoSaveService.GetAutoSaveDocuments().Any();
      }
    }

    #endregion

    #region Methods

    private void DefineServices()
    {
      var serviceLocator = ServiceLocator.Current;
      // If no locator is available, _autoSaveService stays null, and every later use of it is
      // guarded.
      if (null == serviceLocator)
        return;

      _autoSaveService = serviceLocator.GetInstance<IAutoSaveService>();
      _autoSaveService.AutoSaveDocumentsChanged += OnAutoSaveDocumentsChanged;
    }

    private void OnAutoSaveDocumentsChanged()
    {
      RaisePropertyChanged(() => RestoreProjectsEmpty);
    }

    public override void Refresh()
    {
      base.Refresh();

      // Each Refresh replaces the presenter with a new one from the factory.
      ProjectRestorerPresenter = ProjectRestorerFactory.GetProjectRestorerPresenter();
      if (null != _autoSaveService)
        _autoSaveService.AutoSaveDocumentsChanged += OnAutoSaveDocumentsChanged;


      RaisePropertyChanged(() => RestoreProjectsEmpty);
    }

    public override void Reset()
    {
      base.Reset();

      // The null-conditional covers a Reset that runs before any Refresh has set a presenter.
      ProjectRestorerPresenter?.Dispose();
      if (null != _autoSaveService)
        _autoSaveService.AutoSaveDocumentsChanged -= OnAutoSaveDocumentsChanged;
    }

    #endregion

    #region Constants

    /// <summary>
    /// The module uses this name to register with navigation and to filter states and messages.
    /// </summary>
    public const string ApplikationModuleName = "ProjectRestorer";

    #endregion

    #region Preallocations

    private IAutoSaveService _autoSaveService;

    #endregion
  }
}
