using System;
using System.Collections.ObjectModel;
using System.Linq;

using Cyravex.Business.Model;
using Cyravex.Base.Services;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Collections;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Filters
{
  /// <summary>
  /// Viewmodel to the groups of the wizard. This viewmodel is recursive.
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("Group: Text={Text}, IsActiv={IsActiv}, IsActiv={IsVisible}")]
  class WizardGroupViewModel : ViewModelBase
  {
    /// <summary>
    /// Shared by the whole tree; every nested group receives the same core.
    /// </summary>
    private readonly ConfigurationWizardCore _core;
    private readonly WizardGroupViewModel _parent;
    
    internal readonly IBusinessObject Group;
    
    private ObservableCollection<WizardOptionViewModel> _options;
    private ObservableCollection<WizardGroupViewModel> _groups;
    private ObservableCollection<WizardGroupViewModel> _subGroups;
    private const string GroupStateIncomplete = "ConfigurationWizard_Group_State_Incomplete";
    private const string GroupStateComplete = "ConfigurationWizard_Group_State_Complete";

    /// <summary>
    /// display visible
    /// </summary>
    public bool DisplayVisible { get; set; } = true;

        /// <summary>
    /// Constructor for this class.
    /// </summary>
    /// <param name="group">The current group on implementation level.</param>
    /// <param name="core">The ConfigurationWizardCore</param>
    /// <param name="parent">The parent wizard group view model or if not set the configuration wizard.</param>
    public WizardGroupViewModel(IBusinessObject group, ConfigurationWizardCore core, WizardGroupViewModel parent)
    {
      Group = group;
      _core = core;
      _parent = parent;

      // Loading in the constructor builds the whole subtree recursively, so creating the root
      // loads every group below it.
      LoadStructure();
    }

    /// <summary>
    /// All options of this group.
    /// </summary>
    public ObservableCollection<WizardOptionViewModel> Options
    {
      get { return _options ?? (_options = new ObservableCollection<WizardOptionViewModel>()); }
    }

    /// <summary>
    /// All sub groups of this group.
    /// </summary>
    public ObservableCollection<WizardGroupViewModel> Groups
    {
      get { return _groups ?? (_groups = new ObservableCollection<WizardGroupViewModel>()); }
    }

    /// <summary>
    /// The children of the group.
    /// </summary>
    public ObservableCollection<WizardGroupViewModel> SubGroups
    {
      get { return _subGroups ?? (_subGroups = new ObservableCollection<WizardGroupViewModel>()); }
    }

    /// <summary>
    /// The description text of the group if exists.
    /// </summary>
    public string Description
    {
      get
      {
        return _core.GetText(Group, TextTypes.LongText);
      }
    }

    /// <summary>
    /// The text of the group if exists.
    /// </summary>
    public string Text
    {
      get
      {
        return _core.GetText(Group, TextTypes.ShortText);
      }
    }

    /// <summary>
    /// Boolean property to see if user has selected this group.
    /// </summary>
    public bool IsActiv
    {
      get { return ConfigurationWizardHelper.GetActivStatus(Group); }
    }

    /// <summary>
    /// Tells if the group is a product type.
    /// </summary>
    public bool IsProductType
    {
      // A group flagged as product type only counts as one when it has no options of its own.
      get { return ConfigurationWizardHelper.PropertyBoolValue(Group, "ProductType") && (!Options.Any()); }
    }

    /// <summary>
    /// If true the group and all options will be shown.
    /// </summary>
    public bool IsVisible
    {
      // DisplayVisible lets the view hide a group even when the configuration marks it visible.
      get { return DisplayVisible && ConfigurationWizardHelper.GetVisibleStatus(Group); }
    }

    /// <summary>
    /// If true the group is no sub group.
    /// </summary>
    public bool IsMainGroup
    {
      get { return !ConfigurationWizardHelper.PropertyBoolValue(Group, "IsSubGroup"); }
    }
    /// <summary>
    /// The state of the group. Is according to the configuration status.
    /// </summary>
    public string State
    {
      get
      {
        if (Group == null)
        {
          // A missing group is treated as incomplete so it never appears finished.
          return "incomplete";
        }

        var status = ConfigurationWizardHelper.GetStatus(Group);
        if (status == "incomplete")
        {
          return status;
        }

        // A group that is itself complete is still shown incomplete when any sub group, checked
        // recursively, is incomplete; ordinary child Groups do not affect it.
        foreach (var subGroup in SubGroups)
        {
          if (subGroup.State == "incomplete")
          {
            status = subGroup.State;
            break;
          }
        }

        return status;
      }
    }
    /// <summary>
    /// The state text of the group. Is according to the configuration status.
    /// </summary>
    public string StateText
    {
      get 
      {
        // Any state other than "incomplete" maps to the complete text.
        return _core.GetText(this.State == "incomplete" ? GroupStateIncomplete : GroupStateComplete, TextTypes.ToolTip);
      }
    }

    /// <summary>
    /// This function loads the structure from the business layer wizard.
    /// </summary>
    private void LoadStructure()
    {
      // Existing children are disposed before clearing so reloading does not leave stale view
      // models alive; the getters create the collections, so the fields are non-null by the time
      // they are cleared.
      SubGroups.ForEach(subGroup => subGroup.Dispose());
      _subGroups.Clear();

      Groups.ForEach(group => group.Dispose());
      _groups.Clear();

      Options.ForEach(option => option.Dispose());
      _options.Clear();
      
      // Load all groups from wizard
      foreach (var group in _core.GetGroups(Group, ReturnGroupTypes.All).ToList())
      {
        // Children flagged IsSubGroup go to SubGroups, which feed into State; all others go to
        // Groups.
        if (ConfigurationWizardHelper.PropertyBoolValue(group, "IsSubGroup"))
        {
          SubGroups.Add(new WizardGroupViewModel(group, _core, this));
        }
        else
        {
          Groups.Add(new WizardGroupViewModel(group, _core, this));
        }
      }

      // Load all options from wizard
      foreach (var option in _core.GetOptions(Group))
      {
        Options.Add(new WizardOptionViewModel(option, _core));
      }
    }
  }
}
