/*
 * Binds the Step 7 Safety option group of the composition. It covers whether the software is
 * already in use, its current version, the delivery type and the license count. Each property is
 * tied by attribute to an option ID and a display type. IsUpToDate and the ShowDescription flag
 * come from SoftwareGroupViewModelBase.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  public class Step7SafetyViewModel : SoftwareGroupViewModelBase
  {
    #region Public properties

    [UserSelectionBoolOption("Step7SafetyAlreadyInUse")]
    public YesNoOptionViewModel AlreadyInUseOption { get; set; }

    [UserSelectionTextOption("Step7SafetyCurrentVersion", displayType: OptionStringDisplayTypes.StaticDropDownList)]
    public TextOptionViewModel CurrentVersionOption { get; set; }

    /// <summary>
    /// Unlike the plain version list, the delivery type drop-down also offers a search field.
    /// </summary>
    [UserSelectionTextOption("Step7SafetyDeliveryType", displayType: OptionStringDisplayTypes.StaticDropDownListAndSearchField)]
    public TextOptionViewModel DeliveryTypeOption { get; set; }

    /// <summary>
    /// Integer license count, entered through a slider and a text box.
    /// </summary>
    [UserSelectionIntegerOption("Step7SafetyLicenseCount", displayType: NumberOptionDisplayTypes.SlideAndTextbox)]
    public NumberOptionViewModel LicenseCountOption { get; set; }

    #endregion

    #region Constructors and destructors

    public Step7SafetyViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
      : base(core, compositionModel)
    {
    }

    #endregion
  }
}
