/*
 * Extends the engine's text option view model with a unit label. The constructor passes core,
 * composition, option name, display type and default value to the base with a fixed false flag,
 * then stores the unit through the notifying property so bound views receive it.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;


namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Controls
{
  #region Class Definitions

  public class TextOptionWithUnitControlViewModel : TextOptionViewModel
  {

    #region Fields

    private string _unitString;

    #endregion

    #region Constructors

    public TextOptionWithUnitControlViewModel(IUserSelectionConfiguratorCore core,
      UserSelectionConfiguratorComposition compositionModel, string optionName, string unitString, OptionStringDisplayTypes displayType,
      string nullableDefaultValue = "")
      : base(core, compositionModel, optionName, displayType, nullableDefaultValue, false)
    {
      UnitString = unitString;
    }

    #endregion

    #region Properties

    public string UnitString
    {
      get { return _unitString; }
      set
      {
        _unitString = value;
        // The notification is raised on every assignment, even for an unchanged value, so a view
        // bound to the unit label re-reads it each time it is set.
        RaisePropertyChanged(() => UnitString);
      }
    }

    #endregion

  }

  #endregion

}
