/*
 * Reads the user-entered "ModifiedRatedCurrent" and "ModifiedPeakCurrent" from the device and
 * treats its data as valid only when both are present. The single 1L interface goes to an article
 * chosen by product data. That is the first module allowed for device creation or, if there is
 * none, the first article of any kind allowed for device creation.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// DC24V network calculator that can be used for articles without installed base unit.
  /// </summary>
  internal class Dc24VoltDefaultCalculatorWithoutRack : Dc24VoltDefaultCalculator
  {
    public Dc24VoltDefaultCalculatorWithoutRack(IProductService productService) : base(productService)
    {
    }

    public override bool AreCurrentsDefinedByUser
    {
      get { return true; }
    }

    public override bool SupportsDetailedCalculation
    {
      get { return false; }
    }

    private bool AllowedForDeviceCreation(Article article)
    {
      // True unless the product property "ArticleNotForDeviceCreation" reads as true.
      return !ProductService.GetArticlePropertyValue(article.Mlfb, "ArticleNotForDeviceCreation").AsBool();
    }

    public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetDoubleFromPropertiesContainer(solutionGraph.GetDevice(networkInterface), "ModifiedRatedCurrent");
    }

    public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      return GetDoubleFromPropertiesContainer(solutionGraph.GetDevice(networkInterface), "ModifiedPeakCurrent");
    }

    public override bool IsDataValid(Device device)
    {
      return device.GetProperty("ModifiedRatedCurrent") != null && device.GetProperty("ModifiedPeakCurrent") != null;
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      var candidates = DeviceHelper.GetArticles<Module>(solutionGraph, device, false).Where(AllowedForDeviceCreation).ToList();
      // Modules take precedence, so an allowed article that is not a Module loses to an allowed
      // module even when it comes first in the device.
      if (candidates.Any())
      {
        return candidates.First() == article;
      }
      // First() throws InvalidOperationException when no article in the device is allowed for
      // device creation.
      var result = (DeviceHelper.GetArticles<Article>(solutionGraph, device, false)
        .Where(AllowedForDeviceCreation).First() == article);
      return result;
    }
  }
}
