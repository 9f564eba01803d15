/*
 * Clears the selected device when it is not offered in the newly chosen country. Execute finds the
 * device option through the device page and composition, and reads the country and ISO country
 * options. It then builds the candidate list from the ScalanceW members of the
 * IwlanSystemConfigurator article group. That list is filtered first by country value, then by
 * access-point country group using the ISO value and the radio licences held by ServiceWrapper.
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
  internal class CountryChanged : IwlanTriggeredActionBase
  {
    public CountryChanged(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
      : base(serviceWrapper, modelInitializer)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get { yield return "Country"; }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var devicePage = IwlanStructureHelper.GetDevicePage(model);
      var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);
      var deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);

      var countryOption = IwlanStructureHelper.GetCountryOption(model);
      var countryIsoOption = IwlanStructureHelper.GetCountryIsoOption(model);

      // Without an ISO country the country-group filter has no input, so the current device is
      // kept unchanged.
      if (!countryIsoOption.HasValue)
      {
        return;
      }

      var productService = ServiceLocator.Current.GetInstance<IProductService>();
      var possibleClients = IwlanFilterHelper.FilterByCountry(
        productService.GetArticleGroupMembers("IwlanSystemConfigurator", EditionsFilterMode.None, new[] {"ScalanceW"}),
        countryOption.Value)
        .AsEnumerable();
      possibleClients = IwlanFilterHelper.FilterByApCountryGroup(productService, possibleClients,
        countryIsoOption.Value, ServiceWrapper.RadioLicences);

      // All returns true on an empty sequence, so when no candidates remain, any chosen device is
      // cleared; with no device chosen, nothing changes.
      if (deviceOption.HasValue && possibleClients.All(client => client != deviceOption.Value))
      {
        deviceOption.ClearValue();
      }
    }
  }
}
