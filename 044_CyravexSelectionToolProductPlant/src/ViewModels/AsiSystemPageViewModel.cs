/*
 * Page view model for a list of ASI units, bound through its attribute to the engine list named
 * "AsiUnits". It gives the view a command that appends a new unit. It also pushes the page's
 * description flag down to every unit view model in that list. It returns no description of its
 * own, and it overrides DisableIfInvisible to return false.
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
  using System.Linq;

  public class AsiSystemPageViewModel : PageViewModel
  {
    #region Constructors (1) 

    public AsiSystemPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel) : base(core, compositionModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
    {
      CreateNewUnitCommand = new DelegateCommand(OnCreateNewUnitCommandExecute);
    }

    #endregion Constructors 

    #region Properties (5) 

    public DelegateCommand CreateNewUnitCommand { get; private set; }

    public override string Description
    {
      get
      {
        return null;
      }
    }

    public override bool DisableIfInvisible
    {
      get
      {
        return false;
      }
    }

    public override bool ShowDescription
    {
      get
      {
        return base.ShowDescription;
      }

      set
      {
        base.ShowDescription = value;
        // Only elements that are AsiUnitViewModel receive the flag; any other element type in the
        // list is skipped. Each unit gets base.ShowDescription, the value the base setter stored,
        // rather than the raw assigned value.
        Units.Where(unit => unit is AsiUnitViewModel).Cast<AsiUnitViewModel>().ForEach(unit =>
        {
          unit.ShowDescription = base.ShowDescription;
        });
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    [UserSelectionList("AsiUnits")]
    public ObservableUserSelectionList Units { get; set; }

    #endregion Properties 

    #region Methods (1) 

    private void OnCreateNewUnitCommandExecute()
    {
      // Units has a public setter and is not assigned in this class, so it must be set before the
      // command runs.
      Units.CreateNewElement();
    }

    #endregion Methods 
  }
}
