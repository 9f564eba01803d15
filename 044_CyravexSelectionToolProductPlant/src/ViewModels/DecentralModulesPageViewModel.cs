/*
 * Page view model for units of decentral modules. It binds front plug, minimum load group and IRT
 * support options, plus the engine list "Units", through attributes, and offers a command that
 * appends a new unit. The page's description flag is pushed down to each UnitViewModel in the
 * list. ShowScrewContactsInfo is raised again on every option change. For the composition named
 * "DecentralModulesOutside" the page returns no description.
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

  public class DecentralModulesPageViewModel : PageViewModel
  {
    #region Constructors (1) 

    public DecentralModulesPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel)
      : base(core, pageModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
    {
      CreateNewUnitCommand = new DelegateCommand(OnCreateNewUnitCommandExecute);
    }

    #endregion Constructors 

    #region Properties (8) 

    public DelegateCommand CreateNewUnitCommand { get; private set; }

    public override string Description
    {
      get
      {
        // The name comparison is exact and case-sensitive; any other composition name uses the
        // base description.
        if (CompositionModel.Name == "DecentralModulesOutside")
        {
          return null;
        }
        else
        {
          return base.Description;
        }
      }
    }

    public override bool DisableIfInvisible => false;

    [UserSelectionTextOption("FrontPlug", OptionStringDisplayTypes.ErrorWarningHint, false)]
    public TextOptionViewModel FrontPlugOption { get; set; }

    [UserSelectionIntegerOption("MinLoadGroups", NumberOptionDisplayTypes.ErrorWarning)]
    public NumberOptionViewModel MinLoadGroupsOption { get; set; }

    [UserSelectionTextOption("NoProfinetIrtSupport", OptionStringDisplayTypes.ErrorWarningHintSummary, false)]
    public TextOptionViewModel NoProfinetIrtSupportOption { get; set; }

    public override bool ShowDescription
    {
      get
      {
        return base.ShowDescription;
      }
      set
      {
        base.ShowDescription = value;
        // Elements that are not UnitViewModel are skipped; each unit receives the value the base
        // setter stored.
        Units.Where(unit => unit is UnitViewModel).Cast<UnitViewModel>().ForEach(unit =>
        {
          unit.ShowDescription = base.ShowDescription;
        });
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    /// <summary>
    /// True only when the selected value is exactly "ScrewContacts"; a null selection gives false.
    /// </summary>
    public bool ShowScrewContactsInfo => FrontPlugOption.SelectedValue == "ScrewContacts";

    [UserSelectionList("Units")]
    public ObservableUserSelectionList Units { get; set; }

    #endregion Properties 

    #region Methods (2) 

    private void OnCreateNewUnitCommandExecute()
    {
      // Units has a public setter and is not assigned in this class, so it must be set before the
      // command runs.
      Units.CreateNewElement();
    }

    protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
    {
      // This override does not call the base handler, so an option change here only raises
      // ShowScrewContactsInfo again.
      RaisePropertyChanged(() => ShowScrewContactsInfo);
    }

    #endregion Methods 
  }
}
