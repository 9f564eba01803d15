/*
 * Answers calculation requests for a device by reading catalog properties of each article in it
 * and aggregating them. CalculateAsResult maps a value name to one calculation and returns null
 * for any other name. Each per-device calculation first collects the device's articles from the
 * solution graph. An empty device yields a null value in the expected unit, and the aggregation
 * helpers are not called. Widths and weights are summed, while depth and height go through a
 * separate dimension helper. Current consumption and rack module sizes are delegated to shared
 * helpers, and details always come back as an empty table.
 */
using System.Data;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation.IndustrialCommunication
{
	internal class CalculationServiceIndustrialCommunication : CalculationServiceBase
	{
		public CalculationServiceIndustrialCommunication(IProductService productService) : base(productService)
		{
		}

		public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
		{
			switch (valueName)
			{
				case "Limits.DeviceDimension.Width":
				// Both width names lead to the same calculation, the sum of the article widths.
				case "Limits.DeviceDimensionModules.Width":
					return CalculateDeviceDimensionWidth(device, solutionGraph);
				case "Limits.DeviceDimension.Height":
					return CalculateDeviceDimensionHeight(device, solutionGraph);
				case "Limits.DeviceDimension.Depth":
					return CalculateDeviceDimensionDepth(device, solutionGraph);
				case "Limits.Weight.Current":
					return CalculateDeviceWeight(device, solutionGraph);
				default:
					return null;
			}
		}

		public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
		{
			// Uses only the given article: its consumption from the catalog is passed to
			// CalculateMaxFromNormal, whose result is returned.
			return CalculationHelperDc24V.CalculateMaxFromNormal(CalculationHelperDc24V.CalculateCurrentConsumptionForSingleArticle(ProductService, article));
		}

		public override DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
		{
			// No detail rows are produced for any value name.
			return new DataTable();
		}

		private CalculationResult CalculateDeviceDimensionDepth(Device device, ISolutionGraph solutionGraph)
		{
			var articles = DeviceHelper.GetArticles<Article>(solutionGraph, device).ToList();
			// An empty device gives a null Meter result, so the dimension helper never sees an
			// empty sequence.
			if (!articles.Any())
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
			}

			return CalculationHelper.CalculateDimensionInDouble(articles.Select(module =>
					ProductService.GetArticlePropertyValue(module.Mlfb, "Depth")));
		}

		private CalculationResult CalculateDeviceDimensionHeight(Device currentDevice, ISolutionGraph solutionGraph)
		{
			var articles = DeviceHelper.GetArticles<Article>(solutionGraph, currentDevice).ToList();
			if (!articles.Any())
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
			}

			return CalculationHelper.CalculateDimensionInDouble(articles.Select(module =>
					ProductService.GetArticlePropertyValue(module.Mlfb, "Height")));
		}

		private CalculationResult CalculateDeviceDimensionWidth(Device currentDevice, ISolutionGraph solutionGraph)
		{
			var articles = DeviceHelper.GetArticles<Article>(solutionGraph, currentDevice).ToList();
			if (!articles.Any())
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Meter));
			}

			// Widths are added: two articles 0.045 m and 0.07 m wide give 0.115 m.
			return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
				articles.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Width")),
				Unit.Meter);
		}

		private CalculationResult CalculateDeviceWeight(Device device, ISolutionGraph solutionGraph)
		{
			var articles = DeviceHelper.GetArticles<Article>(solutionGraph, device).ToList();
			if (!articles.Any())
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Gram));
			}

			// Weights are summed the same way and reported in grams.
			return CalculationHelper.CalculateTotalSumFromPropertiesInDouble(
				articles.Select(module => ProductService.GetArticlePropertyValue(module.Mlfb, "Weight")),
				Unit.Gram);
		}

		public override ValueWithUnit CalculateModulesHeight(Rack rack, ISolutionGraph solutionGraph)
		{
			// Uses the helper variant that leaves accessories out of the height.
			return CalculationHelper.CalculateModulesHeightWithoutAccessories(rack, solutionGraph, ProductService);
		}

		public override ValueWithUnit CalculateModulesWidth(Rack rack, ISolutionGraph solutionGraph)
		{
			return CalculationHelper.CalculateModulesWidth(rack, solutionGraph, ProductService);
		}
	}
}
