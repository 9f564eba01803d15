/*
 * Shows the properties of the selected project or device. Refresh reads the business state
 * machine's selection to pick the current item and hands it to the model as the summary item. It
 * then builds either a project sub view model or a property grid container with an optional device
 * details area. The bindable name, editor, notes and time properties read that summary item
 * directly, so RefreshProperties re-raises their notifications after every change. While an item
 * is shown, the view model observes the change-tracking manager: NotificationFilter keeps only
 * changes to the current item, and ObserverSubjectUpdated rebuilds the grid and details while this
 * module is the selected application module. DefineGoToConfigurator decides the navigation buttons
 * from the meta infos and the application state, and Reset and Dispose undo what Refresh set up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications;
using Cyravex.Base.SelectionTool.Printing.ValueObjects;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ComponentModel;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.Windows.Controls.PropertyGrid;
using Cyravex.Windows.Prism;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.State;
using System.Diagnostics.CodeAnalysis;
using Cyravex.PropertyGrid;
using Cyravex.Text;
using Cyravex.Units;
using JetBrains.Annotations;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ViewModel
{
  /// <summary>
  /// View model class for the ProjectDeviceProperties module
  /// </summary>
  public class ProjectDevicePropertiesViewModel : ModuleViewModelBase, IObserver, IPropertiesPresenter
  {
    #region constants

    /// <summary>
    /// Passed to the base constructor and compared with the selected application module in
    /// ObserverSubjectUpdated, so change notifications are only applied while this module is the
    /// active one.
    /// </summary>
    public const string ApplikationModuleName = nameof(ProjectDeviceProperties);

    #endregion constants

    #region fields

    /// <summary>
    /// Supplies the application state machine, the delegate for filtered property items and the
    /// flags that decide which navigation buttons DefineGoToConfigurator may show.
    /// </summary>
    [NotNull]
    private readonly PropertiesPresenterMetaInfos _metaInfos;

    /// <summary>
    /// Created by the constructor and owned here. It holds the summary item that every item-bound
    /// property reads and writes, plus the locale text, product service, solution graph and change
    /// tracking used throughout.
    /// </summary>
    [NotNull]
    private readonly ProjectDevicePropertiesModel _projectDevicePropertiesModel;

    private bool _additionalActionsVisible;

    /// <summary>
    /// Set by Refresh from the business selection to a Device or Project, or left null when no
    /// device can be found. It drives IsDevice, IsLocked, migration, the navigation buttons and the
    /// notification filter.
    /// </summary>
    [CanBeNull]
    private Identifiable _currentItem;

    [CanBeNull]
    private PropertyGridKeyValueContainerNotificationObject _currentPropertyGridKeyValueContainer;

    private ViewModelBase _deviceDetailsArea;
    private DelegateCommand _goToDc24VoltConfiguratorCommand;
    private ViewModelBase _itemViewModel;
    private Visibility _propertyGridVisibility;
    private bool _showDeviceDetails;
    private bool _showGoToArticleSelector;
    private bool _showGoToConfigurator;
    private bool _showGoToDc24VoltConfigurator;
    private bool _showGoToIpcConfigurator;
    /// <summary>
    /// Starts true, so the order list button is visible before the first Refresh; Reset and
    /// DefineGoToConfigurator turn it off before it may be enabled again.
    /// </summary>
    private bool _showGoToOrderList = true;
    private ISoftwareForHardwareArea _softwareForHardwareArea;

    #endregion fields

    #region events

    /// <summary>
    /// Each of these events is raised by its matching go-to command; with no subscriber the command
    /// does nothing.
    /// </summary>
    public event Action OpenArticleSelector;

    public event Action OpenConfigurator;

    public event Action OpenDc24VoltConfigurator;

    public event Action OpenIpcConfigurator;

    public event Action OpenOrderList;

    #endregion events

    #region constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public ProjectDevicePropertiesViewModel([NotNull] PropertiesPresenterMetaInfos metaInfos) : base(ApplikationModuleName)
    {
      _metaInfos = metaInfos;
      _projectDevicePropertiesModel = new ProjectDevicePropertiesModel();
      // Registered here so bindings have commands before the first Refresh; Reset clears them and
      // Refresh registers them again at its end.
      RegistCommands();
    }

    #endregion constructors

    #region properties

    public bool AdditionalActionsVisible
    {
      get
      {
        return _additionalActionsVisible;
      }

      set
      {
        _additionalActionsVisible = value;
        RaisePropertyChanged(() => AdditionalActionsVisible);
      }
    }

    public string AdditionalPropertyText => _projectDevicePropertiesModel.LocaleText.GetText("PDO.ODV.1");

    public string ArticleSelectorDescription => GetPropertyText("ArticleSelectorDescription");

    public string ArticleSelectorDescriptionCaption => GetPropertyText("ArticleSelectorDescriptionCaption");

    public bool CanEditSummaryItemName
    {
      get
      {
        // A solution's name is read-only in the view; projects and devices can be renamed through
        // SummaryItemName.
        return !(_projectDevicePropertiesModel.SummaryItem is Solution);
      }
    }

    public string CreateTimeText => _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.CreateTime");

    public string CreationTime
    {
      get
      {
        // Empty without a summary item; a project or device time is formatted with the localized
        // culture's date format; any other summary item type, such as a Solution, throws.
        if (null == _projectDevicePropertiesModel.SummaryItem)
          return String.Empty;

        DateTime creationTime;

        switch (_projectDevicePropertiesModel.SummaryItem)
        {
          case Project project:
            creationTime = project.CreationTime;
            break;
          case Device device:
            creationTime = device.CreationTime;
            break;
          default:
            throw new Exception("_projectDevicePropertiesModel.SummaryItem is no Project and no Device");
        }

        return creationTime.ToString(_projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture.DateTimeFormat);
      }
    }

    public PropertyGridKeyValueContainerNotificationObject CurrentPropertyGridKeyValueContainer
    {
      get
      {
        return _currentPropertyGridKeyValueContainer;
      }

      set
      {
        // A non-null container makes the grid visible and raises its change notification; null
        // only collapses the grid.
        _currentPropertyGridKeyValueContainer = value;

        if (value != null)
        {
          PropertyGridVisibility = Visibility.Visible;
          RaisePropertyChanged(() => CurrentPropertyGridKeyValueContainer);
        }
        else

          PropertyGridVisibility = Visibility.Collapsed;
      }
    }

    public ViewModelBase DeviceDetailsArea
    {
      get
      {
        return _deviceDetailsArea;
      }

      set
      {
        _deviceDetailsArea = value;
        RaisePropertyChanged(() => DeviceDetailsArea);
      }
    }

    public string EditorName
    {
      get
      {
        // Reads the "Editor" entry of the summary item's property bag; the as-cast yields null
        // when the stored value is not a string. The setter writes that entry directly and
        // requires a summary item.
        return null == _projectDevicePropertiesModel.SummaryItem
         ? String.Empty
         : _projectDevicePropertiesModel.SummaryItem.Properties.GetKeyValue("Editor") as string;
      }

      set
      {
        _projectDevicePropertiesModel.SummaryItem.Properties.SetKeyValue("Editor", value);
      }
    }

    public DelegateCommand GoToArticleSelectorCommand { get; private set; }

    public DelegateCommand GoToConfiguratorCommand { get; private set; }

    public DelegateCommand GoToDc24VoltConfiguratorCommand
    {
      get
      {
        return _goToDc24VoltConfiguratorCommand;
      }

      private set
      {
        // Raises the notification only when a different command instance is assigned.
        if (Equals(value, _goToDc24VoltConfiguratorCommand))
          return;
        _goToDc24VoltConfiguratorCommand = value;
        RaisePropertyChanged(() => GoToDc24VoltConfiguratorCommand);
      }
    }

    public DelegateCommand GoToIpcConfiguratorCommand { get; private set; }

    public DelegateCommand GoToOrderListCommand { get; private set; }

    public bool IsDevice => _currentItem is Device;

    public bool IsLocked
    {
      get
      {
        return IdentifiableHelper.IsCurrentItemLocked(_currentItem);
      }
    }

    public bool IsMigratable
    {
      get
      {
        // Only devices qualify. A fresh migration wizard command is asked whether it could run for
        // the current item; OnMigrateProjectCommandExecute executes the same kind of command.
        if (!(_currentItem is Device))
          return false;

        return new ShowMigrationWizardCommand { Identifiable = _currentItem }.CanExecute(null);
      }
    }

    public string ItemNotes
    {
      get
      {
        return null == _projectDevicePropertiesModel.SummaryItem
         ? String.Empty
         : _projectDevicePropertiesModel.SummaryItem.Properties.GetKeyValue("ItemNotes") as string;
      }

      set
      {
        _projectDevicePropertiesModel.SummaryItem.Properties.SetKeyValue("ItemNotes", value);
      }
    }

    public string ItemPropertyName
    {
      get
      {
        // Picks the caption text key by summary item type: solution, then project; anything else,
        // including a device or no item, gets the third key.
        if (_projectDevicePropertiesModel.SummaryItem is Solution)
          return _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.3");

        if (_projectDevicePropertiesModel.SummaryItem is Project)
          return _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.1");

        return _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.2");
      }
    }

    public ViewModelBase ItemViewModel
    {
      get
      {
        return _itemViewModel;
      }

      set
      {
        _itemViewModel = value;
        RaisePropertyChanged(() => ItemViewModel);
      }
    }

    public string LastChangeTimeText => _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.LastChangeTime");

    public string LastWriteTime
    {
      get
      {
        if (null == _projectDevicePropertiesModel.SummaryItem)
          return String.Empty;

        DateTime writeTime;

        switch (_projectDevicePropertiesModel.SummaryItem)
        {
          case Project project:
            writeTime = project.LastWriteTime;
            break;
          case Device device:
            writeTime = device.LastWriteTime;
            break;
          default:
            throw new Exception("_projectDevicePropertiesModel.SummaryItem is no Project and no Device");
        }

        return writeTime.ToString(_projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture.DateTimeFormat);
      }
    }

    public DelegateCommand MigrateProjectCommand { get; set; }

    public DelegateCommand<string> NewSoftwareCommand { get; private set; }

    /// <summary>
    /// True only when the application is in the portal state and the business selection yields no
    /// device. A device is found either among the selected objects or as the solution-graph parent
    /// of the first selected object, so selecting a child of a device gives false. Throws when the
    /// application state is null or the business state is not a SelectionState.
    /// </summary>
    public bool NoDeviceSelectedAndPortalView
    {
      get
      {
        var currentApplicationState = _metaInfos.StateMachineClientApplication.GetCurrentState();

        if (null == currentApplicationState)
          throw new Exception("ProjectDeviceProperties: CurrentApplicationState is NULL");

        if (!(currentApplicationState is ModuleInPortalSelectedState))
          return false;

        var selectedState = _projectDevicePropertiesModel.StateMachineClientBusiness.GetCurrentState() as SelectionState;

        if (null == selectedState)
        {
          var currentState = _projectDevicePropertiesModel.StateMachineClientBusiness.GetCurrentState();
          throw new ProjectDevicePropertiesPresenterException($"ProjectDeviceProperties: Unexpected state (SelectionState expected) - {currentState}");
        }

        var selectedDevice = selectedState.SelectedObjects.OfType<Device>().FirstOrDefault()
         ?? _projectDevicePropertiesModel.SolutionGraph.GetParent<Device>(selectedState.SelectedObjects.First());

        return null == selectedDevice;
      }
    }

    public string NoteText => _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.Note");

    public Visibility PropertyGridVisibility
    {
      get
      {
        return _propertyGridVisibility;
      }

      set
      {
        _propertyGridVisibility = value;
        RaisePropertyChanged(() => PropertyGridVisibility);
      }
    }

    public bool ShowDeviceDetails
    {
      get
      {
        return _showDeviceDetails;
      }

      set
      {
        _showDeviceDetails = value;
        RaisePropertyChanged(() => ShowDeviceDetails);
      }
    }

    public bool ShowGoToArticleSelector
    {
      get
      {
        return _showGoToArticleSelector;
      }

      set
      {
        _showGoToArticleSelector = value;
        RaisePropertyChanged(() => ShowGoToArticleSelector);
      }
    }

    public bool ShowGoToConfigurator
    {
      get
      {
        return _showGoToConfigurator;
      }

      set
      {
        _showGoToConfigurator = value;
        RaisePropertyChanged(() => ShowGoToConfigurator);
      }
    }

    public bool ShowGoToDc24VoltConfigurator
    {
      get
      {
        return _showGoToDc24VoltConfigurator;
      }

      private set
      {
        // The change notification is raised only when the visibility actually changes.
        if (value.Equals(_showGoToDc24VoltConfigurator))
          return;
        _showGoToDc24VoltConfigurator = value;
        RaisePropertyChanged(() => ShowGoToDc24VoltConfigurator);
      }
    }

    public bool ShowGoToIpcConfigurator
    {
      get
      {
        return _showGoToIpcConfigurator;
      }

      private set
      {
        if (value.Equals(_showGoToIpcConfigurator))
          return;
        _showGoToIpcConfigurator = value;
        RaisePropertyChanged(() => ShowGoToIpcConfigurator);
      }
    }

    public bool ShowGoToOrderList
    {
      get
      {
        return _showGoToOrderList;
      }

      set
      {
        _showGoToOrderList = value;
        RaisePropertyChanged(() => ShowGoToOrderList);
      }
    }

    public ISoftwareForHardwareArea SoftwareForHardwareArea
    {
      get
      {
        return _softwareForHardwareArea;
      }

      private set
      {
        _softwareForHardwareArea = value;
        RaisePropertyChanged(() => SoftwareForHardwareArea);
      }
    }

    public string SummaryItemName
    {
      get
      {
        return null == _projectDevicePropertiesModel.SummaryItem
         ? String.Empty
         : _projectDevicePropertiesModel.SummaryItem.Name;
      }

      set
      {
        if (String.IsNullOrEmpty(value))
          return;

        var newName = value.Trim();

        if (String.IsNullOrEmpty(newName))
          return;

        if (1 > newName.Length)
          return;

        if (_projectDevicePropertiesModel.SummaryItem.Name != newName)
          _projectDevicePropertiesModel.SummaryItem.Name = newName;
      }
    }

    public string UserText => _projectDevicePropertiesModel.LocaleText.GetText("PDO.OV.User");

    #endregion properties

    #region methods

    /// <summary>
    /// Can-execute predicate shared by all navigation commands, so they stay enabled whenever their
    /// button is shown.
    /// </summary>
    private static bool CanExecuteAlways()
    {
      return true;
    }

    private void CheckAdditionalActionsAvailable()
    {
      // The additional actions area currently depends only on whether the device can be migrated.
      AdditionalActionsVisible = IsMigratable;
    }

    private void DefineGoToConfigurator()
    {
      // All buttons are hidden first, so nothing from the previous item survives an early return
      // for no item, a project or a non-device.
      ShowGoToOrderList = false;
      ShowGoToArticleSelector = false;
      ShowGoToConfigurator = false;
      ShowGoToDc24VoltConfigurator = false;
      ShowGoToIpcConfigurator = false;

      if (null == _projectDevicePropertiesModel || null == _currentItem || _currentItem is Project)
        return;

      if (!(_currentItem is Device currentDevice))
        return;

      // The DC 24 V button is independent of the others. It appears when the flag is set and the
      // device type's name, built from its id and family, is among all power supply names.
      if (_metaInfos.ShowGoToDc24VoltConfigurator)
      {
        var deviceFamily = _projectDevicePropertiesModel.ProductService.GetDeviceFamily(currentDevice.DeviceTypeId);
        var type = new DeviceType(currentDevice.DeviceTypeId, deviceFamily);

        var allPowerSupplies = DeviceTypes.PowerSupplies.GetAll();

        if (allPowerSupplies.Contains(type.Name))
        {
          ShowGoToDc24VoltConfigurator = true;
          GoToDc24VoltConfiguratorCommand = new DelegateCommand(OnGotoDc24VoltConfiguratorCommandExecute, CanExecuteAlways);
        }
      }

      // The IPC button ends the decision, so the configurator, article selector and order list are
      // then never shown.
      if (_metaInfos.ShowGoToIpcConfigurator)
      {
        ShowGoToIpcConfigurator = _metaInfos.ShowGoToIpcConfigurator;
        GoToIpcConfiguratorCommand = new DelegateCommand(OnGoToIpcConfiguratorCommandExecute, CanExecuteAlways);
        return;
      }

      // The remaining buttons exist only in the portal state. Otherwise all of them stay hidden,
      // including the order list.
      if (!(_metaInfos.StateMachineClientApplication.GetCurrentState() is ModuleInPortalSelectedState))
        return;

      // Order of precedence: configurator, then article selector, then order list as the fallback.
      // For example, with the configurator flag false and the article selector flag true, only the
      // article selector button, plus possibly the DC 24 V button, appears.
      if (_metaInfos.ShowGoToConfigurator)
      {
        ShowGoToConfigurator = _metaInfos.ShowGoToConfigurator;
        GoToConfiguratorCommand = new DelegateCommand(OnGoToConfiguratorCommandExecute, CanExecuteAlways);
        return;
      }

      if (_metaInfos.ShowGoToArticleSelector)
      {
        ShowGoToArticleSelector = _metaInfos.ShowGoToArticleSelector;
        GoToArticleSelectorCommand = new DelegateCommand(OnGoToArticleSelectorCommandExecute, CanExecuteAlways);
        return;
      }

      ShowGoToOrderList = true;
      GoToOrderListCommand = new DelegateCommand(OnGoToOrderListCommandExecute, CanExecuteAlways);
    }

    public override void Dispose()
    {
      // The base is disposed first, then the view-specific cleanup follows.
      base.Dispose();

      // Remove focus from TextBoxes
      // Without this it happens that after another project was selected,
      // the focus is still inside an TextBox of the SoftwareForHardware-Area.
      // This TextBox is then filled with new values of the next selected project
      if (Keyboard.FocusedElement is TextBox)
      {
        Keyboard.ClearFocus();
        Keyboard.Focus(Application.Current.MainWindow);
      }

      if (SoftwareForHardwareArea != null)
      {
        // The close handler is removed before disposing, so closing the popup cannot call back
        // into Refresh on a disposed view model.
        SoftwareForHardwareArea.PopupClosed -= OnSoftwareForHardwareAreaClosed;
        SoftwareForHardwareArea.Dispose();
      }

      // Detaching stops ObserverSubjectUpdated calls; Reset clears everything else that Refresh
      // built.
      _projectDevicePropertiesModel.ChangeTracking.Manager.Detach(this);

      Reset();
    }

    private IEnumerable<DevicePropertiesPrintObject> GetBasisDeviceOptions()
    {
      // Builds a single print section of four label/value rows from the same localized captions
      // and values the view shows; Repeat with a count of 1 yields a one-element sequence.
      var propertyString = _projectDevicePropertiesModel.LocaleText.GetText("DeviceOverview.Properties");

      return Enumerable.Repeat(new DevicePropertiesPrintObject
      {
        Title = propertyString,

        DevicePropertiesObjects =
        {
          new DevicePropertiesObject(UserText, EditorName),
          new DevicePropertiesObject(NoteText, ItemNotes),
          new DevicePropertiesObject(CreateTimeText, CreationTime),
          new DevicePropertiesObject(LastChangeTimeText, LastWriteTime)
        }
      }, 1);
    }

    /// <summary>
    /// Returns the device family of the selected device
    /// </summary>
    /// <returns>DeviceFamily</returns>
    [CanBeNull]
    private DeviceFamily GetDeviceFamily()
    {
      // Returns null for no item, for projects and for any item that is not a device; otherwise
      // the family is looked up by the device type id.
      if (_projectDevicePropertiesModel == null || null == _currentItem || _currentItem is Project)
        return null;

      if (!(_currentItem is Device currentDevice))
        return null;

      return _projectDevicePropertiesModel.ProductService.GetDeviceFamily(currentDevice.DeviceTypeId);
    }

    /// <summary>
    /// Two-step lookup: the device family's property under propertyKey holds a text id, and that id
    /// is then localized. For example, "ArticleSelectorDescription" yields the localized text the
    /// family names. The result is empty when there is no device family or the property is missing.
    /// </summary>
    private string GetPropertyText([NotNull] string propertyKey)
    {
      var deviceFamily = GetDeviceFamily();
      if (null == deviceFamily)
        return string.Empty;

      var articleSelectorDescriptionTextID = _projectDevicePropertiesModel.ProductService.GetPropertyValueById(deviceFamily.Name, propertyKey);
      if (articleSelectorDescriptionTextID.IsNull)
        return string.Empty;

      var text = articleSelectorDescriptionTextID.AsString();
      return _projectDevicePropertiesModel.LocaleText.GetText(text);
    }

    private void InvestigatePossibleDeviceDetails()
    {
      // For anything but a device summary item, the details are hidden and the previous details
      // area is reset and dropped.
      if (!(_projectDevicePropertiesModel?.SummaryItem is Device device))
      {
        ShowDeviceDetails = false;
        DeviceDetailsArea?.Reset();
        DeviceDetailsArea = null;
        return;
      }

      CheckAdditionalActionsAvailable();

      var productService = _projectDevicePropertiesModel.ProductService;
      // Only the presence of the "ShowDeviceDetails" product property is checked, not its value.
      var property = productService.GetPropertyValueById(device.DeviceTypeId, "ShowDeviceDetails");

      if (property.IsNull)
      {
        ShowDeviceDetails = false;
        DeviceDetailsArea?.Reset();
        DeviceDetailsArea = null;
        return;
      }

      ShowDeviceDetails = true;
      // The previous area is reset before a new one replaces it.
      DeviceDetailsArea?.Reset();

      var detailsType = productService.GetPropertyValueById(device.DeviceTypeId, "DeviceDetailsType");

      // "Ident" as the device details type selects the ident-specific details view model; any
      // other value or a missing one selects the general view model.
      if (detailsType.AsString() == "Ident")
      {
        DeviceDetailsArea = new IdentDeviceDetailsViewModel(_projectDevicePropertiesModel, device, _metaInfos);
        return;
      }

      DeviceDetailsArea = new DeviceDetailsViewModel(_projectDevicePropertiesModel, device, _metaInfos);
    }

    public IEnumerable<IEnumerable<object>> NotificationFilter(object subject, object args)
    {
      if (null == _currentItem)
        return null;

      // Each notification is a sequence whose first element is the changed object. The first
      // notification whose object has the current item's Id is kept and returned as a one-element
      // list. The result is null when there is no current item, the subject has another shape or
      // nothing matches.
      if (!(subject is IEnumerable<IEnumerable<object>> notificationObjects))
        return null;

      var result = new List<IEnumerable<object>>();
      foreach (var notificationObject in notificationObjects)
      {
        var list = notificationObject.ToList();
        if (list[0] is Identifiable changedItem && changedItem.Id == _currentItem.Id)
        {
          result.Add(list);
          break;
        }
      }
      if (0 < result.Count)
        return new List<IEnumerable<object>>(result);

      return null;
    }

    public void ObserverSubjectUpdated(object sender, object arg)
    {
      // Ignored unless the application state is a module selection for this module. Then the grid
      // and device details are rebuilt and all properties re-raised, which also refreshes
      // ItemViewModel.
      if (!(_metaInfos.StateMachineClientApplication?.GetCurrentState() is ApplicationModuleSelectedState currentState))
        return;

      if (ApplikationModuleName != currentState.AppModule)
        return;

      SetCurrentPropertyGridKeyValueContainer();
      InvestigatePossibleDeviceDetails();

      RefreshProperties();
    }

    private void OnGoToArticleSelectorCommandExecute()
    {
      OpenArticleSelector?.Invoke();
    }

    private void OnGoToConfiguratorCommandExecute()
    {
      var device = _currentItem as Device;

      // Without a device or a subscriber, the button is hidden instead of navigating.
      if (null == device || OpenConfigurator == null)
      {
        ShowGoToConfigurator = false;
        return;
      }

      OpenConfigurator();
    }

    private void OnGotoDc24VoltConfiguratorCommandExecute()
    {
      OpenDc24VoltConfigurator?.Invoke();
    }

    private void OnGoToIpcConfiguratorCommandExecute()
    {
      OpenIpcConfigurator?.Invoke();
    }

    private void OnGoToOrderListCommandExecute()
    {
      OpenOrderList?.Invoke();
    }

    private void OnLocaleTextChanged(CultureInfo newCultureInfo)
    {
      // A culture change re-raises captions and values, so the date formats in CreationTime and
      // LastWriteTime follow the new culture too.
      RefreshProperties();
    }

    private void OnMigrateProjectCommandExecute()
    {
      // Runs the same migration wizard command that IsMigratable checks, and only for devices.
      if (!(_currentItem is Device))
        return;

      var command = new ShowMigrationWizardCommand { Identifiable = _currentItem };
      command.Execute(_currentItem);
    }

    private void OnNewSoftwareCommandExecute(string commandParameter)
    {
      // The parameter selects the content area from the factory, and empty parameters are ignored.
      // The close handler is subscribed so the area is torn down when its popup closes.
      if (string.IsNullOrEmpty(commandParameter))
        return;

      SoftwareForHardwareArea = SoftwareForHardwareFactory.GetSoftwareContentArea(commandParameter);
      SoftwareForHardwareArea.PopupClosed += OnSoftwareForHardwareAreaClosed;
    }

    private void OnSoftwareForHardwareAreaClosed(PopupCloseStates state, object result)
    {
      // After the popup closes, the area is disposed and a full Refresh rebuilds the view so it
      // reflects whatever the popup changed.
      SoftwareForHardwareArea.Dispose();
      SoftwareForHardwareArea = null;
      Refresh();
    }

    /// <summary>
    /// Raises only the localized captions; the item values are raised by RefreshProperties.
    /// </summary>
    private void RaisePropertyChangedText()
    {
      RaisePropertyChanged(() => ItemPropertyName);
      RaisePropertyChanged(() => UserText);
      RaisePropertyChanged(() => CreateTimeText);
      RaisePropertyChanged(() => LastChangeTimeText);
      RaisePropertyChanged(() => NoteText);

      RaisePropertyChanged(() => AdditionalPropertyText);
    }

    public override void Refresh()
    {
      // Reset runs first so nothing from the previous item remains; a business state that is not a
      // selection leaves the view empty.
      Reset();

      var businessState = _projectDevicePropertiesModel.StateMachineClientBusiness.GetCurrentState() as SelectionState;

      if (null == businessState)
        return;

      switch (businessState)
      {
        // Device and project selection states give the item directly. Other selection states use
        // the first selected device or the device parent of the first selected object, and return
        // before any subscription when none is found.
        case DevicesSelectedState selectedState:
          _currentItem = selectedState.Device;
          break;
        case ProjectsSelectedState projectSelectedState:
          _currentItem = projectSelectedState.Project;
          break;
        default:
          _currentItem = businessState.SelectedObjects.OfType<Device>().FirstOrDefault()
            ?? _projectDevicePropertiesModel.SolutionGraph.GetParent<Device>(businessState.SelectedObjects.First());
          if (null == _currentItem)
            return;
          break;
      }

      // Subscribed after Reset has removed the handler, so one Refresh leaves one subscription.
      _projectDevicePropertiesModel.LocaleText.TextChanged += OnLocaleTextChanged;

      _projectDevicePropertiesModel.SummaryItem = _currentItem;

      switch (_projectDevicePropertiesModel.SummaryItem)
      {
        // Projects get their own sub view model and no property grid; devices and other items get
        // the grid and the possible device details.
        case Project _:
          CurrentPropertyGridKeyValueContainer = null;
          ItemViewModel = new ProjectDevicePropertiesProjectViewModel(_projectDevicePropertiesModel, _currentItem);
          break;

        default:
          SetCurrentPropertyGridKeyValueContainer();
          InvestigatePossibleDeviceDetails();
          break;
      }

      RefreshProperties();

      // Attached only after the properties are raised, so change notifications arrive for a fully
      // built view.
      _projectDevicePropertiesModel.ChangeTracking.Manager.Attach(this);

      DefineGoToConfigurator();

      // Registered again because the Reset at the start cleared them.
      RegistCommands();
    }

    private void RefreshProperties()
    {
      // Every value property reads the model directly and has no notification of its own, so all
      // of them are re-raised here after any change.
      RaisePropertyChanged(() => NoDeviceSelectedAndPortalView);

      ItemViewModel?.Refresh();
      RaisePropertyChanged(() => ItemViewModel);

      RaisePropertyChanged(() => SummaryItemName);
      RaisePropertyChanged(() => EditorName);
      RaisePropertyChanged(() => CreationTime);
      RaisePropertyChanged(() => LastWriteTime);
      RaisePropertyChanged(() => ItemNotes);
      RaisePropertyChanged(() => CanEditSummaryItemName);

      RaisePropertyChangedText();
    }

    private void RegistCommands()
    {
      // Creates the two commands that don't depend on the selected item; UnregistCommands, called
      // by Reset, clears them again.
      NewSoftwareCommand = new DelegateCommand<string>(OnNewSoftwareCommandExecute);
      MigrateProjectCommand = new DelegateCommand(OnMigrateProjectCommandExecute);
    }

    public override void Reset()
    {
      // Called by Refresh and Dispose. It removes handlers, disposes or resets the sub view models
      // and areas, clears the navigation commands and hides their buttons.
      UnregistCommands();

      CurrentPropertyGridKeyValueContainer = null;

      // Removing a handler that was never added has no effect on a C# event, so Reset can run
      // before any Refresh.
      if (_projectDevicePropertiesModel != null)
        _projectDevicePropertiesModel.LocaleText.TextChanged -= OnLocaleTextChanged;

      ItemViewModel?.Dispose();
      ItemViewModel = null;

      _deviceDetailsArea?.Reset();
      DeviceDetailsArea = null;

      if (SoftwareForHardwareArea != null)
      {
        SoftwareForHardwareArea.PopupClosed -= OnSoftwareForHardwareAreaClosed;
        SoftwareForHardwareArea.Dispose();
      }
      SoftwareForHardwareArea = null;

      GoToConfiguratorCommand = null;
      GoToOrderListCommand = null;
      GoToArticleSelectorCommand = null;
      GoToDc24VoltConfiguratorCommand = null;

      ShowGoToConfigurator = false;
      ShowGoToOrderList = false;
      ShowGoToArticleSelector = false;
      ShowGoToDc24VoltConfigurator = false;
    }

    private void SetCurrentPropertyGridKeyValueContainer()
    {
      // The grid is collapsed when no filter delegate is supplied or it returns no items.
      if (_metaInfos.GetFilteredPropertyItems == null)
      {
        PropertyGridVisibility = Visibility.Collapsed;
        return;
      }

      var propertyGridItems = _metaInfos.GetFilteredPropertyItems();
      if (propertyGridItems == null || !propertyGridItems.Any())
      {
        PropertyGridVisibility = Visibility.Collapsed;
        return;
      }

      // Select is deferred, so the factory creates the grid items when the sequence is enumerated,
      // not here. The summary item serves as the key-value container the grid edits.
      CurrentPropertyGridKeyValueContainer = new PropertyGridKeyValueContainerNotificationObject
      {
        PropertyGridItems = propertyGridItems.Select(PropertyGridItemNotificationObjectFactory.CreatePropertyGridItem),

        KeyValueContainer = _projectDevicePropertiesModel.SummaryItem
      };

      PropertyGridVisibility = Visibility.Visible;
    }

    private void UnregistCommands()
    {
      // Clears the commands created by RegistCommands; called from Reset.
      NewSoftwareCommand = null;
      MigrateProjectCommand = null;
    }

    #endregion methods
  }
}
