/*
 * Binds the Step 7 option group of the composition. It covers whether the software is already in
 * use, the current edition, software and version, the delivery type and the license count. Each
 * property is tied by attribute to an option ID and a display type. IsUpToDate and the
 * ShowDescription flag come from SoftwareGroupViewModelBase.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  public class Step7ViewModel : SoftwareGroupViewModelBase
  {
    #region Public properties

    [UserSelectionBoolOption("Step7AlreadyInUse")]
    public YesNoOptionViewModel AlreadyInUseOption { get; set; }

    /// <summary>
    /// The edition, software and version are each chosen from a static drop-down list.
    /// </summary>
    [UserSelectionTextOption("Step7CurrentEdition", displayType: OptionStringDisplayTypes.StaticDropDownList)]
    public TextOptionViewModel CurrentEditionOption { get; set; }

    [UserSelectionTextOption("Step7CurrentSoftware", displayType: OptionStringDisplayTypes.StaticDropDownList)]
    public TextOptionViewModel CurrentSoftwareOption { get; set; }

    [UserSelectionTextOption("Step7CurrentVersion", displayType: OptionStringDisplayTypes.StaticDropDownList)]
    public TextOptionViewModel CurrentVersionOption { get; set; }

    /// <summary>
    /// Unlike the current-state lists above, the delivery type drop-down also offers a search
    /// field.
    /// </summary>
    [UserSelectionTextOption("Step7DeliveryType", displayType: OptionStringDisplayTypes.StaticDropDownListAndSearchField)]
    public TextOptionViewModel DeliveryTypeOption { get; set; }

    /// <summary>
    /// Integer license count, entered through a slider and a text box.
    /// </summary>
    [UserSelectionIntegerOption("Step7LicenseCount", displayType: NumberOptionDisplayTypes.SlideAndTextbox)]
    public NumberOptionViewModel LicenseCountOption { get; set; }

    #endregion

    #region Constructors and destructors

    public Step7ViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
      : base(core, compositionModel)
    {
    }

    #endregion
  }
}
