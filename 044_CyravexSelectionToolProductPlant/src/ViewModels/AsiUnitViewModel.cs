/*
 * One element of the ASI unit list. It combines a name text option, an option that picks the unit
 * to connect to, and an ASI system group. The last two are built in the constructor from the core
 * and the composition model. Refresh and Reset pass through to these children in opposite orders.
 * Refresh runs the base first and then the children; Reset handles the children first and the base
 * last.
 */
namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.ViewModels;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

  public class AsiUnitViewModel : ListElementViewModel
  {
    #region Fields (1) 

    private bool _showDescription;

    #endregion Fields 

    #region Constructors (1) 

    public AsiUnitViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel) : base(core, listElementModel)
    {
      // Uses the Core and CompositionModel values supplied by the base class, so the base
      // constructor must already have set them.
      UnitToConnectToOption = new UnitNameListOptionViewModel(Core, CompositionModel, "AsiUnitToConnectTo");
      AsiSystemGroup = new AsiSystemViewModel(Core, CompositionModel);
    }

    #endregion Constructors 

    #region Properties (4) 

    public AsiSystemViewModel AsiSystemGroup { get; }

    public bool ShowDescription
    {
      get
      {
        return _showDescription;
      }
      set
      {
        _showDescription = value;
        // Forwards the flag to the system group, so its description display follows this unit.
        AsiSystemGroup.ShowDescription = _showDescription;
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    /// <summary>
    /// Unit names are limited to 30 characters.
    /// </summary>
    [UserSelectionTextOption("AsiUnitName", OptionStringDisplayTypes.AlignWithoutError, false, MaxLength = 30)]
    public TextOptionViewModel UnitNameOption { get; set; }

    public UnitNameListOptionViewModel UnitToConnectToOption { get; }

    #endregion Properties 

    #region Methods (2) 

    public override void Refresh()
    {
      base.Refresh();
      UnitToConnectToOption.Refresh();
      AsiSystemGroup.Refresh();
    }

    public override void Reset()
    {
      // Tears down in the reverse order of Refresh: the children are reset before the base.
      AsiSystemGroup.Reset();
      UnitToConnectToOption.Reset();
      base.Reset();
    }

    #endregion Methods 
  }
}
