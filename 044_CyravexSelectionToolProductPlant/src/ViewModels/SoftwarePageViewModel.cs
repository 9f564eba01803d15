/*
 * Builds the software page from three option groups of the composition, looked up as "Step7",
 * "Step7Safety" and "WinCc" and each wrapped in its own group view model. Setting ShowDescription,
 * Refresh and Reset are each forwarded to all three groups after the base class has handled them.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  public class SoftwarePageViewModel : PageViewModel
  {
    #region Public properties

    public Step7ViewModel Step7Group { get; }

    public Step7SafetyViewModel Step7SafetyGroup { get; }

    public WinCcViewModel WinCcGroup { get; }

    public override bool ShowDescription
    {
      get { return base.ShowDescription; }

      set
      {
        base.ShowDescription = value;

        // Each group receives the value read back through the getter, which is what the base class
        // stored.
        Step7Group.ShowDescription = ShowDescription;
        Step7SafetyGroup.ShowDescription = ShowDescription;
        WinCcGroup.ShowDescription = ShowDescription;

        RaisePropertyChanged(() => ShowDescription);
      }
    }

    public override string Description
    {
      // Returning null leaves the page without its own description text.
      get { return null; }
    }

    public override bool DisableIfInvisible
    {
      // The page is kept enabled even when it is not visible.
      get { return false; }
    }

    #endregion

    #region Constructors and destructors

    public SoftwarePageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel) : base(core, compositionModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
    {
      // GetOptionGroup comes from the base class; all three groups share this page's Core.
      Step7Group = new Step7ViewModel(Core, GetOptionGroup("Step7"));
      Step7SafetyGroup = new Step7SafetyViewModel(Core, GetOptionGroup("Step7Safety"));
      WinCcGroup = new WinCcViewModel(Core, GetOptionGroup("WinCc"));
    }

    #endregion

    #region Public methods

    public override void Refresh()
    {
      base.Refresh();

      // The base refresh runs first, then the groups in the order they are declared.
      Step7Group.Refresh();
      Step7SafetyGroup.Refresh();
      WinCcGroup.Refresh();
    }

    public override void Reset()
    {
      base.Reset();

      Step7Group.Reset();
      Step7SafetyGroup.Reset();
      WinCcGroup.Reset();
    }
    #endregion
  }
}
