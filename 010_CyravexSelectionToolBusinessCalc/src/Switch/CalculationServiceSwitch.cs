/*
 * Computes size and weight figures for a switch device from product data. Each named value goes to
 * a private method that collects the device's racks, or its articles in the "Switch" article
 * group, from the solution graph. That method asks the product service for one property per item
 * and folds the values with a CalculationHelper routine. When racks are present they take
 * precedence over articles for width and height. When there is nothing to measure, the result is a
 * null value in the target unit rather than an exception. Current consumption is taken per
 * article, and no detail table is produced.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Switch
{
  internal class CalculationServiceSwitch : CalculationServiceBase
  {
    public CalculationServiceSwitch(IProductService productService)
      : base(productService)
    {
    }

    /// <summary>
    /// Dispatches on the exact value-name string, and both width names give the same result. Any
    /// other name throws CalculationServiceException, so a new value needs a case here.
    /// </summary>
    public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
    {
      switch (valueName)
      {
        case "Limits.DeviceDimension.Width":
        case "Limits.DeviceDimensionModules.Width":
          return CalculateDeviceDimensionWidth(device, solutionGraph);
        case "Limits.DeviceDimension.Height":
          return CalculateDeviceDimensionHeight(device, solutionGraph);
        case "Limits.DeviceDimension.Depth":
          return CalculateDeviceDimensionDepth(device, solutionGraph);
        case "Limits.Weight.Current":
          return CalculateDeviceWeight(device, solutionGraph);

        default:
          throw new CalculationServiceException("Calculation Panel for " + valueName + " not possible!");
      }
    }

    public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
    {
      // Looks up the single article's own maximum consumption and derives the normal figure from
      // it.
      return CalculationHelperDc24V.CalculateNormalFromMax(CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(ProductService, article));
    }

    public override System.Data.DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
    {
      // Switches have no detail breakdown, so callers get a new table with no columns or rows.
      return new System.Data.DataTable();
    }

    private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
    {
      // Materialised with ToList so the product-service group check per article runs once, even
      // though the list is first tested and then read.
      var articles = DeviceHelper.GetArticles<Article>(solutionGraph, device)
                       .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Switch")).ToList();

      if (!articles.Any())
      {
        // With no switch article, the result is a null length in meters instead of a number.
        return new CalculationResult(Cyravex.Units.ValueWithUnit.CreateNull(Cyravex.Units.Unit.Meter));
      }

      // Depth comes only from switch articles; racks are not consulted here, unlike for width and
      // height.
      return CalculationHelper.CalculateDimensionInDouble(articles.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Depth")));
    }

    private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var racks = DeviceHelper.GetRacks(solutionGraph, currentDevice).ToList();
      if (racks.Any())
      {
        // When any rack exists, the tallest rack's Height decides the result alone and switch
        // articles are ignored.
        return CalculationHelper.CalculateMaxFromPropertiesInDouble(racks.Select(rack => ProductService.GetArticlePropertyValue(rack.Mlfb, "Height")), Cyravex.Units.Unit.Meter);
      }
      
      var articles = DeviceHelper.GetArticles<Article>(solutionGraph, currentDevice)
                       .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Switch")).ToList();

      if (!articles.Any())
      {
        return new CalculationResult(Cyravex.Units.ValueWithUnit.CreateNull(Cyravex.Units.Unit.Meter));
      }

      return CalculationHelper.CalculateDimensionInDouble(articles.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Height")));
    }

    private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
    {
      var racks = DeviceHelper.GetRacks(solutionGraph, currentDevice).ToList();
      // Only the first rack in the vertical-orientation group is used. Its width stands for the
      // whole device even if horizontal racks are also present.
      var rackVertical = racks.FirstOrDefault(rack => ProductService.IsMemberOfArticleGroup(rack.Mlfb, "RacksOrientationVertical"));

      if (rackVertical != null)
      {
        var rackVerticalWidth = ProductService.GetArticlePropertyValue(rackVertical.Mlfb, "Width");
        // Wrapping the single width in a list and summing it returns that width unchanged.
        return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(new List<Cyravex.Units.ValueWithUnit> { rackVerticalWidth }, Cyravex.Units.Unit.Meter);
      }

      if (racks.Any())
      {
        // Without a vertical rack, rack widths add up: racks 0.12 m and 0.16 m wide give 0.28 m.
        return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(racks.Select(rack => ProductService.GetArticlePropertyValue(rack.Mlfb, "Width")), Cyravex.Units.Unit.Meter);
      }

      var articles = DeviceHelper.GetArticles<Article>(solutionGraph, currentDevice)
                       .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Switch")).ToList();

      if (!articles.Any())
      {
        return new CalculationResult(Cyravex.Units.ValueWithUnit.CreateNull(Cyravex.Units.Unit.Meter));
      }

      // With no racks at all, the widths of the switch articles are summed the same way.
      return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(articles.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")), Cyravex.Units.Unit.Meter);
    }

    private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
    {
      // Weight counts only switch-group articles, so racks add nothing to it.
      var articles = DeviceHelper.GetArticles<Article>(solutionGraph, device)
                       .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Switch")).ToList();

      if (!articles.Any())
      {
        return new CalculationResult(Cyravex.Units.ValueWithUnit.CreateNull(Cyravex.Units.Unit.Gram));
      }

      // Summed in grams: articles weighing 300 g and 450 g give 750 g.
      return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(articles.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Weight")), Cyravex.Units.Unit.Gram);
    }
  }
}
