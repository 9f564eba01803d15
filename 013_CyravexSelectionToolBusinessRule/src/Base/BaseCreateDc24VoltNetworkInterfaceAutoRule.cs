/*
 * Keeps 24 V DC network interfaces created by this rule on a device's articles in step with what
 * the DC 24 V calculation service says each article needs, for the two interface types
 * "Dc24Volt1L" and "Dc24Volt2L". When a device is selected, three abstract predicates supplied by
 * derived rules decide which articles are checked. For each article and type, an interface is
 * created when it is needed and none from this rule exists, or every one this rule created is
 * removed when it is no longer needed. If any article changed, the device's subgraph is replaced
 * in the solution graph.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using SelectionToolModel = Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
  public abstract class BaseCreateDc24VoltNetworkInterfaceAutoRule : BaseDeviceAutoRule
  {
    protected abstract bool IsDeviceWithNormalRacks(SelectionToolModel.ISolutionGraph solutionGraph, SelectionToolModel.Device device);

    protected abstract bool IsDeviceWithoutRacks(SelectionToolModel.ISolutionGraph solutionGraph, SelectionToolModel.Device device);

    protected abstract bool IsDeviceWithSwitchRacks(SelectionToolModel.ISolutionGraph solutionGraph, SelectionToolModel.Device device);

    /// <summary>
    /// Looked up through the locator with the current ProductService on every access rather than
    /// held in a field.
    /// </summary>
    private IDc24VoltCalculationService Dc24VoltCalculationService
    {
      get { return CalculationServiceLocator.GetDc24VoltCalculationService(ProductService); }
    }

    private bool AllowedForDeviceCreation(SelectionToolModel.Article article)
    {
      return !ProductService.GetArticlePropertyValue(article.Mlfb, "ArticleNotForDeviceCreation").AsBool();
    }

    /// <summary>
    /// Only interfaces of network type "Dc24Volt" whose stored interface type matches and that
    /// carry the CreatedByAutoRule flag count, so interfaces made any other way are never removed
    /// here.
    /// </summary>
    private static bool CreatedInThisRule(SelectionToolModel.Network.NetworkInterface networkInterface, string interfaceType)
    {
      if (networkInterface.NetworkType != "Dc24Volt")
      {
        return false;
      }

      if ((networkInterface.GetProperty("Dc24VoltInterfaceType") as string) != interfaceType)
      {
        return false;
      }

      return GraphPropertiesHelper.GetBooleanPropery(networkInterface, "CreatedByAutoRule");
    }

    /// <summary>
    /// Returns true only when the graph changed. Example: needed with none present creates one; not
    /// needed with two present removes both; needed with one present does nothing.
    /// </summary>
    private bool CreateOrRemoveNetworkInterface(SelectionToolModel.Article article, string interfaceType)
    {
      var needsEthernetInterface = NeedsNetworkInterface(article, interfaceType);
      var createdNetworkInterfaces = SelectionToolModel.ArticleHelper.GetDirectNetworkInterfaces(SolutionGraph, article)
                                               .Where(ni => CreatedInThisRule(ni, interfaceType)).ToList();
      var hasCreatedNetworkInterfaces = createdNetworkInterfaces.Any();
      
      if (hasCreatedNetworkInterfaces == needsEthernetInterface)
      {
        return false;
      }

      if (hasCreatedNetworkInterfaces)
      {        
        Dc24VoltCalculationService.RemoveNetworkInterfaces(SolutionGraph, createdNetworkInterfaces);
      }
      else
      {
        Dc24VoltCalculationService.CreateAndGetNetworkInterface(SolutionGraph, article, interfaceType);
      }

      return true;
    }

    private bool CreateOrRemoveNetworkInterfaces(SelectionToolModel.Article article)
    {
      var firstNetworkInterfaceHasChanged = CreateOrRemoveNetworkInterface(article, "Dc24Volt1L");

      // Both results are taken before the OR so the 2L call runs even when 1L changed; a
      // short-circuit || on the calls themselves would skip it.
      var secondNetworkInterfaceHasChanged = CreateOrRemoveNetworkInterface(article, "Dc24Volt2L");      

      return firstNetworkInterfaceHasChanged || secondNetworkInterfaceHasChanged;
    }

    /// <summary>
    /// Predicates are tried in order and the first match picks the article set; a device matching
    /// none yields nothing, so no interface changes.
    /// </summary>
    private IEnumerable<SelectionToolModel.Article> GetArticlesToCheck(SelectionToolModel.ISolutionGraph deviceGraph, SelectionToolModel.Device device)
    {
      if (IsDeviceWithNormalRacks(deviceGraph, device))
      {
        return SelectionToolModel.DeviceHelper.GetPluggedModulesRecursively(deviceGraph, device).OfType<SelectionToolModel.Article>()
                            .Concat(SelectionToolModel.DeviceHelper.GetRacks(deviceGraph, device, false));
      }

      if (IsDeviceWithoutRacks(deviceGraph, device))
      {
        // Modules allowed for device creation are preferred; only when none remain are all allowed
        // articles of the device checked.
        var modulesWithAnEthernetPort = SelectionToolModel.DeviceHelper.GetArticles<SelectionToolModel.Module>(deviceGraph, device, false)
                                                  .Where(AllowedForDeviceCreation).ToList();
        if (modulesWithAnEthernetPort.Any())
        {
          return modulesWithAnEthernetPort;
        }
        return SelectionToolModel.DeviceHelper.GetArticles<SelectionToolModel.Article>(deviceGraph, device, false).Where(AllowedForDeviceCreation);
      }

      if (IsDeviceWithSwitchRacks(deviceGraph, device))
      {
        return SelectionToolModel.DeviceHelper.GetRacks(deviceGraph, device, true).Where(r => r.RackType == "Central");
      }

      return Enumerable.Empty<SelectionToolModel.Module>();
    }

    /// <summary>
    /// Any type other than the two known ones is treated as not needed.
    /// </summary>
    private bool NeedsNetworkInterface(SelectionToolModel.Article article, string interfaceType)
    {
      if (interfaceType == "Dc24Volt1L")
        return Dc24VoltCalculationService.NeedsNetworkInterface1L(SolutionGraph, article);

      if (interfaceType == "Dc24Volt2L")
        return Dc24VoltCalculationService.NeedsNetworkInterface2L(SolutionGraph, article);

      return false;
    }

    protected override void OnDeviceSelected(SelectionToolModel.ISolutionGraph deviceGraph)
    {
      base.OnDeviceSelected(deviceGraph);
      var device = GetDevice(deviceGraph);
      if (null == device)
      {
        return;
      }
      var modulesWithAnEthernetPort = GetArticlesToCheck(deviceGraph, device);
      // The non-short-circuit | keeps calling CreateOrRemoveNetworkInterfaces for every article
      // after the first change, and the seed false means an empty set changes nothing.
      var add = modulesWithAnEthernetPort.Aggregate(false,
                                                    (current, module) => current | CreateOrRemoveNetworkInterfaces(module));
      if (add)
      {
        RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
      }
    }    
  }
}
