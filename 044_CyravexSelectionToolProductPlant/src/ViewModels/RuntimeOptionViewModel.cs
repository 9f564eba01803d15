/*
 * Exposes the runtime options of a plant configurator composition as bindable option view models.
 * These are yes/no switches for EnergySuite, OPC UA and ProDiag, slider-and-textbox integer inputs
 * for energy objects and tags, a static drop-down for the delivery form, and a warning-style text
 * for tag notifications. Each attribute names the option ID and its display type.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  public class RuntimeOptionViewModel : CompositionViewModel
  {
    #region Private fields

    private bool _showDescription;

    #endregion

    #region Public properties

    [UserSelectionBoolOption("EnergySuiteOption")]
    public YesNoOptionViewModel EnergySuiteOption { get; set; }

    [UserSelectionIntegerOption("NumberEnergyObjects", displayType: NumberOptionDisplayTypes.SlideAndTextbox)]
    public NumberOptionViewModel NumberEnergyObjects { get; set; }

    [UserSelectionIntegerOption("NumberTags", displayType: NumberOptionDisplayTypes.SlideAndTextbox)]
    public NumberOptionViewModel NumberTags { get; set; }

    [UserSelectionBoolOption("OpcUaOption")]
    public YesNoOptionViewModel OpcUaOption { get; set; }

    [UserSelectionBoolOption("ProDiagOption")]
    public YesNoOptionViewModel ProDiagOption { get; set; }

    [UserSelectionTextOption("SelectedDeliveryForm", OptionStringDisplayTypes.StaticDropDownList)]
    public TextOptionViewModel SelectedDeliveryForm { get; set; }

    /// <summary>
    /// Plain flag with no forwarding; it raises PropertyChanged on every set, even when the value
    /// is unchanged.
    /// </summary>
    public bool ShowDescription
    {
      get { return _showDescription; }

      set
      {
        _showDescription = value;
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    /// <summary>
    /// Uses the TextOnlyWarning display type, so the option is shown as warning text rather than as
    /// a drop-down.
    /// </summary>
    [UserSelectionTextOption("ShowTagsNotification", OptionStringDisplayTypes.TextOnlyWarning)]
    public TextOptionViewModel ShowTagsNotification { get; set; }

    #endregion

    #region Constructors and destructors

    /// <summary>
    /// The constructor adds nothing; this class never assigns the option properties, which stay
    /// settable from outside.
    /// </summary>
    public RuntimeOptionViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
      : base(core, compositionModel)
    {
    }

    #endregion
  }
}
