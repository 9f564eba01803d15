namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details
{
  using Business.SelectionTool.Model;
  using Business.SelectionTool.Services;
  using Collections.Generic;
  using Messaging;
  using Microsoft.Practices.Prism;
  using ServiceLocation;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using ValueObjects;
  using Windows.Prism;

  /// <summary>
  ///   View model for selected project.
  /// </summary>
  /// <remarks>
  ///   Supports the selected project details.
  /// </remarks>
  internal class SelectedProjectViewModel : ViewModelBase
  {
    /// <summary>
    ///   The messenger.
    /// </summary>
    private IMessenger _messenger;

    /// <summary>
    ///   The project items.
    /// </summary>
    private ObservableCollection<ProjectItemViewModelBase> _projectItems;

    /// <summary>
    ///   The item whose context menu is selected.
    /// </summary>
    private ProjectItemViewModelBase _selectedContextMenu;

    /// <summary>
    ///   The solution graph.
    /// </summary>
    private ISolutionGraph _solutionGraph;

    /// <summary>
    ///   The business state machine client.
    /// </summary>
    private IStateMachineClientBusiness _stateMachineClientBusiness;

    /// <summary>
    ///   Initializes a new instance of the <see cref="SelectedProjectViewModel"/> class.
    /// </summary>
    public SelectedProjectViewModel()
    {
      DefineServices();
    }

    #region Properties

    /// <summary>
    ///   Gets or sets the project items.
    /// </summary>
    public ObservableCollection<ProjectItemViewModelBase> ProjectItems
    {
      get { return _projectItems ?? (_projectItems = new ObservableCollection<ProjectItemViewModelBase>()); }

      set
      {
        _projectItems = value;
        RaisePropertyChanged(() => ProjectItems);
      }
    }

    /// <summary>
    ///   Gets or sets the selected context menu item
    /// </summary>
    public ProjectItemViewModelBase SelectedContextMenu
    {
      get { return _selectedContextMenu; }

      set
      {
        _selectedContextMenu = value;
        RaisePropertyChanged(() => SelectedContextMenu);
      }
    }
    #endregion

    #region Methods

    /// <summary>
    ///   Clears the selected context bar menu
    /// </summary>
    private void ClearSelectedContextMenu()
    {
      SelectedContextMenu?.Reset();
      SelectedContextMenu = null;
    }

    /// <summary>
    /// Defines the services.
    /// </summary>
    private void DefineServices()
    {
      IServiceLocator serviceLocator = ServiceLocator.Current;
      if (null == serviceLocator)
      {
        return;
      }

      _stateMachineClientBusiness = serviceLocator.GetInstance<IStateMachineClientBusiness>();
      _solutionGraph = serviceLocator.GetInstance<ISolutionGraph>();
      _messenger = serviceLocator.GetInstance<IMessenger>();

      // This subscription holds the view model until Reset unsubscribes it.
      _messenger.Subscribe<ContextBarMessage>(OnContextBarMessageExecute);
    }

    /// <summary>
    ///   Gets child devices for selected project
    /// </summary>
    private IEnumerable<DeviceItemViewModel> GetChildDevices()
    {
      var selectedProject = _stateMachineClientBusiness.GetSelectedProject();
      if (null == selectedProject)
      {
        // With no selected project an empty list is returned, so Init adds nothing.
        return new List<DeviceItemViewModel>();
      }

      // The sequence is lazy; a new DeviceItemViewModel is created each time it is enumerated.
      return ProjectHelper.GetDevices(_solutionGraph, selectedProject, false).Select(child => new DeviceItemViewModel(child));
    }

    /// <summary>
    ///   Gets child groups for selected project
    /// </summary>
    private IEnumerable<GroupItemViewModel> GetChildGroups()
    {
      var selectedProject = _stateMachineClientBusiness.GetSelectedProject();
      if (null == selectedProject)
      {
        return new List<GroupItemViewModel>();
      }

      return
        _solutionGraph
          .GetProjects(selectedProject)
          .Select(child => new GroupItemViewModel(child));
    }

    /// <summary>
    ///   Initializes the current view model details
    /// </summary>
    private void Init()
    {
      // Groups are added before devices, which fixes their order in the list.
      var groups = GetChildGroups();
      ProjectItems.AddRange(groups);

      var devices = GetChildDevices();
      ProjectItems.AddRange(devices);

      // A separate notification is raised because AddRange may not signal the collection change
      // itself.
      RaisePropertyChanged(() => ProjectItems);
    }

    /// <summary>
    ///   Executes when the context bar message arrived.
    /// </summary>
    private void OnContextBarMessageExecute(ContextBarMessage sender)
    {
      // first clear selection
      ClearSelectedContextMenu();

      // Senders of any other type leave SelectedContextMenu null after the clear.
      if (sender.Sender is GhostItemViewModel)
      {
        SelectedContextMenu = (GhostItemViewModel)sender.Sender;
      }
      else if (sender.Sender is GroupItemViewModel)
      {
        SelectedContextMenu = (GroupItemViewModel)sender.Sender;
      }
      else if (sender.Sender is DeviceItemViewModel)
      {
        SelectedContextMenu = (DeviceItemViewModel)sender.Sender;
      }
    }

    /// <summary>
    ///   Refreshes the current data
    /// </summary>
    public override void Refresh()
    {
      base.Refresh();

      // Restores the subscription removed by Reset without registering the handler twice.
      _messenger.Unsubscribe<ContextBarMessage>(OnContextBarMessageExecute);
      _messenger.Subscribe<ContextBarMessage>(OnContextBarMessageExecute);

      // Init appends to ProjectItems, so calling Refresh again without Reset adds duplicate items.
      Init();
    }

    /// <summary>
    ///   Resets the current data
    /// </summary>
    public override void Reset()
    {
      ProjectItems.Clear();
      // Setting the property to null makes the getter build a fresh empty collection on the next
      // read.
      ProjectItems = null;

      // After Reset this instance no longer reacts to context bar messages until a later Refresh
      // subscribes again.
      _messenger.Unsubscribe<ContextBarMessage>(OnContextBarMessageExecute);

      base.Reset();
    }
    #endregion
  }
}
