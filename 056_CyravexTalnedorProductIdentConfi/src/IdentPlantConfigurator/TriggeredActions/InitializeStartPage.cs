/*
 * Fills the start page's identification type option when the "IdentPlant" trigger fires. The
 * option is looked up in the model, and IdentPlantConstantLists.IdentificationTypes is handed to
 * the base class helper that sets its available values and attempts a selection. changedOptions is
 * not read.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator.TriggeredActions
{
  using System.Collections.Generic;

  using Collections;

  using Graph;

  using Talnedor.Base.UserSelection.Engine.Core;
  using Talnedor.Base.UserSelection.Engine.Model;
  using Talnedor.Product.IdentConfigurator.Core;
  using Talnedor.Product.IdentConfigurator.Helper;

  internal class InitializeStartPage : IdentTriggeredActionBase
  {
    #region Constructors and Destructors

    public InitializeStartPage(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    #endregion

    #region Properties

    public override IEnumerable<string> Triggers
    {
      get
      {
        // Yield wraps the single trigger name in a sequence. This action therefore reacts only to
        // "IdentPlant".
        return "IdentPlant".Yield();
      }
    }

    #endregion

    #region Public Methods and Operators

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var identificationTypeOption = IdentPlantStructureHelper.GetIdentificationTypeOption(model);
      this.SetAvailableValuesAndTrySelectValue(identificationTypeOption, IdentPlantConstantLists.IdentificationTypes);
    }

    #endregion
  }
}
