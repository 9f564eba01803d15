/*
 * Provides the view model for the plant configurator's "StartPage". The attributed
 * IdentificationTypeOption is bound to the model option named "IdentificationType" and shown as a
 * string list.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.ViewModels
{
  using System.ComponentModel.DataAnnotations;

  using Talnedor.Base.UserSelection.Engine.Attributes;
  using Talnedor.Base.UserSelection.Engine.Core;
  using Talnedor.Base.UserSelection.Engine.ViewModels;
  using Talnedor.Product.IdentConfigurator.Core;

  public class StartPageViewModel : IdentPageViewModel
  {
    #region Constructors and Destructors

    public StartPageViewModel(IUserSelectionConfiguratorCore core)
      : base(core, core.GetPage("StartPage"), "IdentPlantConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The property name follows the option name "IdentificationType" with an "Option" suffix, and
    /// the attribute passes false as its third argument.
    /// </summary>
    [UserSelectionTextOption("IdentificationType", OptionStringDisplayTypes.StringList, false)]
    public TextOptionViewModel IdentificationTypeOption { get; set; }

    #endregion
  }
}
