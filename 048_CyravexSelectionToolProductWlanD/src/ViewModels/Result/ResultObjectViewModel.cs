/*
 * Holds one entry of the WLAN distance result area. The constructor copies a display value, an
 * error status and a status text into plain properties and gives the base page view model a fixed
 * module name and icon path; the main view model joins Value and StatusText into print cells.
 */
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Result
{

  #region Class Definitions

  /// <summary>
  /// ViewModel für Einzelemente des Ergebnisbereichs des WLAN-Distanz-Konfigurators.
  /// </summary>
  public class ResultObjectViewModel : PageViewModel
  {

    #region Constructors

    public ResultObjectViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel,
      string valueText, ErrorStatus errorStatus,  string errorText)
      : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
    {
      Value = valueText;
      ErrorStatus = errorStatus;
      StatusText = errorText;
    }

    #endregion

    #region Properties

    /// <summary>
    /// These auto-properties raise no change notification, so a bound view only shows values set
    /// before binding.
    /// </summary>
    public ErrorStatus ErrorStatus { get; set; }

    public string StatusText { get; set; }

    public string Value { get; set; }

    #endregion

  }

  #endregion

}
