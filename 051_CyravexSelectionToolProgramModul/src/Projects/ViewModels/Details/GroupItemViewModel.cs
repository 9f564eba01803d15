namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details
{
  using Base.Locale;
  using Base.Prism.SelectionTool;
  using Base.SelectionTool.Services;
  using Base.Text;
  using Business.SelectionTool.Model;
  using Business.SelectionTool.Services;
  using Collections.Generic;
  using DesignPatterns;
  using Helper;
  using Logging;
  using Messaging;
  using Microsoft.Practices.Prism.Commands;
  using ServiceLocation;
  using State;
  using Text;
  using ValueObjects;
  using ViewModels.Popups;
  using Windows.Prism;
  using Windows.Prism.Popup;

  /// <summary>
  ///   View model for group details item
  /// </summary>
  /// <remarks>
  ///   Supports group properties details and related commands.
  /// </remarks>
  internal class GroupItemViewModel : ProjectItemViewModelBase
  {
    /// <summary>
    ///   Assign the identifiable to be used
    /// </summary>
    private readonly Identifiable _identifiable;

    /// <summary>
    ///   Constructor.
    /// </summary>
    public GroupItemViewModel(Identifiable identifiable)
      : base(identifiable)
    {
      // The base keeps its own private copy of the identifiable, so this class stores the same
      // reference again for its Project casts.
      _identifiable = identifiable;

      CreateCommands();
    }

    #region Properties

    /// <summary>
    ///   Gets or sets the editing group details command.
    /// </summary>
    public DelegateCommand EditGroupCommand { get; set; }

    /// <summary>
    ///   Gets or sets the details to group
    /// </summary>
    public string GroupItemDetails
    {
      get
      {
        // Only a Project has subgroups and devices; any other identifiable yields null, so no
        // details line is shown.
        var project = _identifiable as Project;
        if (null == project)
        {
          return null;
        }

        // Both counts walk the whole subtree, so this getter does a full recursive pass on every
        // read.
        var groupsCount = ProjectsHelper.GetSubProjectsCount(SolutionGraph, project);
        var deviceCount = ProjectsHelper.GetSubDevicesCount(SolutionGraph, project);

        string groupsText = GetSubGroupsText(groupsCount);
        string devicesText = GetSubDevicesText(deviceCount);

        // The separator is added only when both parts are present; when one is zero its text is
        // null and string.Format renders it as empty, so "2 groups" or "3 devices" appears alone.
        if (groupsCount > 0 && deviceCount > 0)
        {
          return string.Format("{0} / {1}", groupsText, devicesText);
        }

        // With both counts zero this returns an empty string, not null.
        return string.Format("{0}{1}", groupsText, devicesText);
      }
    }

    /// <summary>
    ///   Gets the date and time at which the last write occurred.
    /// </summary>
    public string LastWriteTime
    {
      // Null when the identifiable is not a Project or has no last write time; otherwise formatted
      // with the current culture's date pattern.
      get { return (_identifiable as Project)?.LastWriteTime.ToString(LocaleAppComponent.CurrentCulture.DateTimeFormat); }
    }

    /// <summary>
    ///   Gets or sets the opening group command.
    /// </summary>
    public DelegateCommand OpenGroupCommand { get; set; }

    /// <summary>
    ///   Gets or sets the opening group settings command.
    /// </summary>
    public DelegateCommand OpenSettingsCommand { get; set; }
    #endregion

    #region Methods

    /// <summary>
    ///   Changes the group name
    /// </summary>
    private void ChangeGroup(string groupName, string groupEditor, string groupNotice)
    {
      // An empty name is refused, and in that case the editor and notes are not written either.
      if (string.IsNullOrEmpty(groupName))
      {
        return;
      }

      var project = _identifiable as Project;
      if (null == project)
      {
        return;
      }

      // The name is written before the properties, and the bindings are refreshed only after all
      // three changes.
      project.Name = groupName;

      project.Properties.SetKeyValue("Editor", groupEditor);
      project.Properties.SetKeyValue("ItemNotes", groupNotice);

      // Name, LastWriteTime and GroupItemDetails are raised so the bound view picks up the edited
      // values.
      RefreshProperties();
    }

    /// <summary>
    ///   Initializes commands and their execution.
    /// </summary>
    private void CreateCommands()
    {
      OpenGroupCommand = new DelegateCommand(OnOpenGroupCommandExecute, OnOpenGroupCommandCanExecute);
      EditGroupCommand = new DelegateCommand(OnEditGroupCommandExecute, OnEditGroupCommandCanExecute);
      OpenSettingsCommand = new DelegateCommand(OnOpenSettingsCommandExecute, OnOpenSettingsCommandCanExecute);
    }

    /// <summary>
    ///   Builds details text of devices
    /// </summary>
    private string GetSubDevicesText(int subDevicesCount)
    {
      // Zero returns null so that GroupItemDetails can leave this part out.
      if (subDevicesCount == 0)
      {
        return null;
      }

      // devices
      if (subDevicesCount == 1)
      {
        // device
        return string.Format("{0} {1}", subDevicesCount, TextAppComponent.GetText("PortView.Solutions.Device"));
      }

      // devices
      return string.Format("{0} {1}", subDevicesCount, TextAppComponent.GetText("PortView.Solutions.Devices"));
    }

    /// <summary>
    ///   Builds details text of subgroups
    /// </summary>
    private string GetSubGroupsText(int subGroupsCount)
    {
      // Zero returns null so that GroupItemDetails can leave this part out.
      if (subGroupsCount == 0)
      {
        return null;
      }

      // groups
      if (subGroupsCount == 1)
      {
        // group
        return string.Format("{0} {1}", subGroupsCount, TextAppComponent.GetText("PortView.Group.Group"));
      }

      // groups
      return string.Format("{0} {1}", subGroupsCount, TextAppComponent.GetText("PortView.Group.Groups"));
    }

    /// <summary>
    ///   Indicates whether the edit group command can execute
    /// </summary>
    private static bool OnEditGroupCommandCanExecute()
    {
      return true;
    }

    /// <summary>
    ///   Editing the group name
    /// </summary>
    private void OnEditGroupCommandExecute()
    {
      var project = _identifiable as Project;
      if (null == project)
      {
        return;
      }

      var groupViewModel = new EditGroupViewModel(project);

      var popupCloseState = PopupService.ShowModal<Views.Popups.EditGroupView>(groupViewModel, null);
      // Anything other than a positive close, such as cancel, discards the edits made in the
      // popup.
      if (popupCloseState.ResultState != PopupCloseStates.Positive)
      {
        return;
      }

      ChangeGroup(groupViewModel.GroupName, groupViewModel.GroupEditor, groupViewModel.GroupNotice);
    }

    /// <summary>
    ///   Indicates whether the open group command can execute
    /// </summary>
    private static bool OnOpenGroupCommandCanExecute()
    {
      return true;
    }

    /// <summary>
    ///   Selects the project group and opens the projects module.
    /// </summary>
    private void OnOpenGroupCommandExecute()
    {
      // The group is selected in the business state first, so the projects module opens on this
      // group.
      SelectIdentifiable();
      GotoProjects();
    }

    /// <summary>
    ///   Indicates whether the open group settings command can execute
    /// </summary>
    private static bool OnOpenSettingsCommandCanExecute()
    {
      return true;
    }

    /// <summary>
    ///   Open the context settings
    /// </summary>
    private void OnOpenSettingsCommandExecute()
    {
      // The flag is set before publishing, because the receiver clears any previous selection, and
      // that may reset this item.
      ShowContextMenuBar = true;
      Messenger.Publish(new ContextBarMessage(this));
    }

    /// <summary>
    ///   Refreshes all properties
    /// </summary>
    private void RefreshProperties()
    {
      RaisePropertyChanged(() => Name);
      RaisePropertyChanged(() => LastWriteTime);
      RaisePropertyChanged(() => GroupItemDetails);
    }
    #endregion
  }
}
