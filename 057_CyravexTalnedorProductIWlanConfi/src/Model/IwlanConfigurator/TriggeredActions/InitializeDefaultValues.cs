/*
 * Sets up the country choice when the IwlanConfigurator trigger fires. The product service's
 * country list becomes the country option's available values, and the base helper then tries to
 * select a value from them.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
  internal class InitializeDefaultValues : IwlanTriggeredActionBase
  {
    public InitializeDefaultValues(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get { yield return "IwlanConfigurator"; }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      UserSelectionConfiguratorOptionalString countryOption = IwlanStructureHelper.GetCountryOption(model);
      // ToList reads the country list into memory once, before it is handed to the selection step.
      var countries = ServiceWrapper.ProductService.GetCountryList().ToList();

      // The same list serves as both the offered values and the pool from which a selection is
      // attempted.
      this.SetAvailableValuesAndTrySelectValue(countryOption, countries);
    }
  }
}
