/*
 * Page view model for choosing the CPU and interface modules. It binds text options, yes/no
 * options and two IM lists to engine names through attributes, and it owns a runtime option view
 * model. It also offers a technical compare command for the available CPU values. Every option
 * change raises SelectedCpuDeviceType and HasErrors again and re-evaluates the command's
 * CanExecute. Every list change raises HasErrors again. The compare request hands the available
 * CPU values to the core, together with a callback that writes the chosen value back into the CPU
 * option. Refresh and Reset pass through to the runtime option view model.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  using Cyravex.Collections;
  using Cyravex.Talnedor.Base.UserSelection.Engine;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
  using Microsoft.Practices.Prism.Commands;
  using System.ComponentModel;
  using System.Linq;

  public class CpuImPageViewModel : PageViewModel
  {
    #region Constructors (1) 

    public CpuImPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel) : base(core, compositionModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
    {
      // CanExecute is checked when the command is created and again each time OnOptionChanged
      // calls RaiseCanExecuteChanged.
      ShowCpuTechnicalCompareCommand = new DelegateCommand(OnShowCpuTechnicalCompareCommandExecute, OnShowCpuTechnicalCompareCommandCanExecute);

      // Built from the constructor's core argument and the composition model held by the base.
      RuntimeOptionViewModel = new RuntimeOptionViewModel(core, CompositionModel);
    }

    #endregion Constructors 

    #region Properties (16) 

    [UserSelectionTextOption("Connection", OptionStringDisplayTypes.ErrorWarningSummary, false)]
    public TextOptionViewModel ConnectionOption { get; set; }

    [UserSelectionTextOption("Cpu", OptionStringDisplayTypes.None, false)]
    public TextOptionViewModel CpuMlfbOption { get; set; }

    public override bool DisableIfInvisible => false;

    [UserSelectionBoolOption("EqualIms")]
    public YesNoOptionViewModel EqualImsOption { get; set; }

    [UserSelectionBoolOption("EqualOutsideIms")]
    public YesNoOptionViewModel EqualOutsideImsOption { get; set; }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this reads as Selectable &amp;&amp; ((cpu shown
    /// &amp;&amp; no values) || ims error || outside ims error). For example, with Selectable true,
    /// a shown CPU option and zero available values, the result is true whatever the IM lists hold.
    /// With Selectable false, the result is always false.
    /// </summary>
    public override bool HasErrors => base.Selectable && (CpuMlfbOption.ShowOption && !CpuMlfbOption.AvailableValues.Any()
                                                          || (Ims.ShowOption && Ims.Any(im => im.HasErrors))
                                                          || (OutsideIms.ShowOption && OutsideIms.Any(im => im.HasErrors))
      );

    /// <summary>
    /// Gets or sets the IM list.
    /// </summary>
    [UserSelectionList("Ims")]
    public ObservableUserSelectionList Ims { get; set; }

    [UserSelectionTextOption("IpcDesignType", OptionStringDisplayTypes.ErrorWarningSummary, false)]
    public TextOptionViewModel IpcDesignTypeOption { get; set; }

    /// <summary>
    /// Gets or sets the ipc option.
    /// </summary>
    /// <value>The ipc option.</value>
    [UserSelectionTextOption("Ipc", OptionStringDisplayTypes.ErrorWarning, false)]
    public TextOptionViewModel IpcMlfbOption { get; set; }

    /// <summary>
    /// Gets or sets the memory card option.
    /// </summary>
    [UserSelectionTextOption("MemoryCard", OptionStringDisplayTypes.ErrorWarningInfo, false)]
    public TextOptionViewModel MemoryCardMlfbOption { get; set; }

    [UserSelectionList("OutsideIms")]
    public ObservableUserSelectionList OutsideIms { get; set; }

    [UserSelectionTextOption("Panel", OptionStringDisplayTypes.ErrorWarning, false)]
    public TextOptionViewModel PanelOption { get; set; }

    [UserSelectionTextOption("CpuImPanelType", OptionStringDisplayTypes.ErrorWarningSummary, false)]
    public TextOptionViewModel PanelTypeOption { get; set; }

    [UserSelectionTextOption("Placement", OptionStringDisplayTypes.ErrorWarningSummary, false)]
    public TextOptionViewModel PlacementOption { get; set; }

    public RuntimeOptionViewModel RuntimeOptionViewModel { get; }

    /// <summary>
    /// Gets or sets the software controller option.
    /// </summary>
    /// <value>The software controller option.</value>
    [UserSelectionTextOption("SoftwareController", OptionStringDisplayTypes.None, false)]
    public TextOptionViewModel SoftwareControllerMlfbOption { get; set; }

    public string SelectedCpuDeviceType
    {
      get
      {
        object resultObject;
        // Returns null when the "DeviceType" key is missing or its value is not a string.
        if (CpuMlfbOption.Option.Properties.TryGetValue("DeviceType", out resultObject))
        {
          return resultObject as string;
        }
        else
        {
          return null;
        }
      }
    }

    public DelegateCommand ShowCpuTechnicalCompareCommand { get; }

    public override bool ShowDescription
    {
      get
      {
        return base.ShowDescription;
      }
      set
      {
        base.ShowDescription = value;
        RuntimeOptionViewModel.ShowDescription = base.ShowDescription;
        // Only ImViewModel elements in Ims receive the flag; the OutsideIms list is not updated
        // here.
        Ims.Where(im => im is ImViewModel).Cast<ImViewModel>().ForEach(im =>
        {
          im.ShowDescription = base.ShowDescription;
        });

        RaisePropertyChanged(() => ShowDescription);
      }
    }

    #endregion Properties 

    #region Methods (4) 

    private void ArticleSelectedAction(string selectedMlfb)
    {
      // A null or empty value from the compare callback leaves the current CPU selection
      // unchanged.
      if (!string.IsNullOrEmpty(selectedMlfb))
      {
        CpuMlfbOption.SelectedValue = selectedMlfb;
      }
    }

    protected override void OnListChanged(ObservableUserSelectionList sender)
    {
      base.OnListChanged(sender);
      // HasErrors depends on what the lists contain, so any list change raises it again.
      RaisePropertyChanged(() => HasErrors);
    }

    protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnOptionChanged(sender, e);
      RaisePropertyChanged(() => SelectedCpuDeviceType);
      RaisePropertyChanged(() => HasErrors);
      // CanExecute depends on the CPU option's available values, which can change along with other
      // options.
      ShowCpuTechnicalCompareCommand.RaiseCanExecuteChanged();
    }

    private bool OnShowCpuTechnicalCompareCommandCanExecute()
    {
      return CpuMlfbOption.AvailableValues.Any();
    }

    private void OnShowCpuTechnicalCompareCommandExecute()
    {
      // Passes the whole current set of available CPU values, with ArticleSelectedAction as the
      // callback for the chosen one.
      Core.RequestTechnicalCompare(CpuMlfbOption.AvailableValues, ArticleSelectedAction);
    }

    #endregion Methods 

    public override void Refresh()
    {
      // Refreshes the base first and then the runtime option view model; Reset does these steps in
      // the reverse order.
      base.Refresh();
      RuntimeOptionViewModel.Refresh();
    }

    public override void Reset()
    {
      // Resets the runtime option view model before the base, the mirror of Refresh.
      RuntimeOptionViewModel.Reset();
      base.Reset();
    }
  }
}
