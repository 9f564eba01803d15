/*
 * Computes nominal and maximum DC 24 V current consumption for articles and builds single values,
 * summary rows and detailed tables from it, reading product data by each article's Mlfb through
 * IProductService. Every consumption figure comes from GetCurrentConsumption, which falls back
 * between the nominal and the max value, and the per-article and per-rack figures add
 * CalculationHelper's sum current on top. The table builders create all columns first, add rows in
 * that same column order, and only afterwards drop the SumCurrent column when it is not wanted.
 * Missing data travels as NaN or null ampere values, which become false validity flags or empty
 * cells.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Calculation
{
	/// <summary>
	/// Helper class for DC24V calculations.
	/// </summary>
	public static class CalculationHelperDc24V
	{
		/// <summary>
		/// Adds one detail row whose cells must follow the table's column order: Mlfb, nominal,
		/// max, then SumCurrent plus EncoderCurrent converted to ampere.
		/// </summary>
		private static void AddCurrentConsumptionRow(IProductService productService, Article article, DataTable table)
		{
			var mlfbResult = new CalculationResult(ValueWithUnit.Create(article.Mlfb, Unit.String));
			var consumptionNominalResult = GetCurrentConsumptionResult(productService, article, "CurrentConsumtion");
			var consumptionMaxResult = GetCurrentConsumptionResult(productService, article, "CurrentConsumptionMax");
			var currentConsumptionResult = GetCalculationResultForOptionalProperty(article, "SumCurrent");
			var encoderCurrentResult = GetCalculationResultForOptionalProperty(article, "EncoderCurrent");
			var sumCurrentResult = new CalculationResult((currentConsumptionResult.ValueWithUnit + encoderCurrentResult.ValueWithUnit).AsUnit(Unit.Ampere));

			table.Rows.Add(mlfbResult, consumptionNominalResult, consumptionMaxResult, sumCurrentResult);
		}

		/// <summary>
		/// Adds CalculationHelper's sum current for the article to the consumption chosen by
		/// propertyKey, so a NaN consumption yields a NaN total.
		/// </summary>
		private static ValueWithUnit CalculateCurrentConsumptionForArticle(IProductService productService, IArticle article, string propertyKey)
		{
			var consumption = GetCurrentConsumption(productService, article, propertyKey);
			var sumCurrent = CalculationHelper.CalculateSumCurrent(article);
			return consumption + sumCurrent;
		}

		/// <summary>
		/// Calculates the current consumption for a single article.
		/// </summary>
		public static CurrentConsumptionInfo CalculateCurrentConsumptionForSingleArticle(IProductService productService, Article article)
		{
			var nominal = CalculateCurrentConsumptionForArticle(productService, article, "CurrentConsumtion");
			var max = CalculateCurrentConsumptionForArticle(productService, article, "CurrentConsumptionMax");
			// Each validity flag is false exactly when its value is NaN.
			return new CurrentConsumptionInfo(nominal.AsDouble(), !double.IsNaN(nominal.AsDouble()), max.AsDouble(), !double.IsNaN(max.AsDouble()));
		}

		/// <summary>
		/// Sums consumption over the DC24V group that CalculationHelper returns for the module's
		/// rack.
		/// </summary>
		private static ValueWithUnit CalculateCurrentConsumptionInRack(IProductService productService, ISolutionGraph solutionGraph, Article article, string propertyKey)
		{
			var device = solutionGraph.GetParent<Device>(article);
			var rack = solutionGraph.GetParent<Rack>(article);
			var module = article as Module;

			// The article needs a Device parent and a Rack parent in the graph, and must be a
			// Module; otherwise NaN ampere is returned, which the public overload reports as
			// invalid.
			if (device == null || rack == null || module == null)
			{
				return ValueWithUnit.Create(double.NaN.ToString(CultureInfo.InvariantCulture), Unit.Ampere);
			}

			// An empty group sums to a null ampere value rather than NaN.
			return CalculationHelper.GetDc24VoltGroup(solutionGraph, rack, module)
				.Select(m => CalculateCurrentConsumptionForArticle(productService, m, propertyKey))
				.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum();
		}

		/// <summary>
		/// Calculates the current consumption of all the racks in the device where the article belongs to.
		/// </summary>
		public static CurrentConsumptionInfo CalculateCurrentConsumptionInRack(IProductService productService, ISolutionGraph solutionGraph, Article article)
		{
			var nominal = CalculateCurrentConsumptionInRack(productService, solutionGraph, article, "CurrentConsumtion");
			var max = CalculateCurrentConsumptionInRack(productService, solutionGraph, article, "CurrentConsumptionMax");
			return new CurrentConsumptionInfo(nominal.AsDouble(), !double.IsNaN(nominal.AsDouble()), max.AsDouble(), !double.IsNaN(max.AsDouble()));
		}

		/// <summary>
		/// Calculates the summary for a set of modules.
		/// </summary>
		public static CalculationResult CalculateCurrentConsumptionSummary(IProductService productService, IEnumerable<Article> articles, bool withSumCurrent)
		{
			var columns = new[] { "Limits.ModuleDescription", "Limits.CurrentConsumptionNominal", "Limits.CurrentConsumptionMax", "Limits.SumCurrent" };
			var headerColumn = ValueWithUnit.Create("Limits.CurrentConsumptionSumColumn", Unit.String);
			var resultTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);

			var empty = new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
			// Materialized once because the list is enumerated several times below.
			var list = articles.ToList();
			// With no articles the table still gets exactly one row: the header text id and three
			// null ampere cells.
			if (!list.Any())
			{
				resultTable.Rows.Add(new CalculationResult(headerColumn) { IsTextId = true }, empty, empty, empty);
				return new CalculationResult(resultTable);
			}

			// NaN values are dropped, so the sum covers only articles with known data; if none
			// remain, the cell stays null instead of zero.
			var articleValuesCurrentConsumtion = GetProductDataValues(productService, list, "CurrentConsumtion").ToList();
			var sumCurrentConsumption = articleValuesCurrentConsumtion.Any()
				? new CalculationResult(articleValuesCurrentConsumtion.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum().AsUnit(Unit.Ampere))
				: empty;


			var articleValuesCurrentConsumptionMax = GetProductDataValues(productService, list, "CurrentConsumptionMax").ToList();
			var sumCurrentConsumptionMax = articleValuesCurrentConsumptionMax.Any()
				? new CalculationResult(articleValuesCurrentConsumptionMax.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum().AsUnit(Unit.Ampere))
				: empty;

			// SumCurrent values (ampere) and EncoderCurrent values (milliampere) go into one list,
			// each carrying its own unit, before they are summed and expressed in ampere.
			var articleValuesSumCurrent = list.GetOptionalDataValues("SumCurrent").ToList();
			articleValuesSumCurrent.AddRange(list.GetOptionalDataValues("EncoderCurrent"));
			var optionalCurrentSum = articleValuesSumCurrent.Any()
				? new CalculationResult(articleValuesSumCurrent.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum().AsUnit(Unit.Ampere))
				: empty;

			resultTable.Rows.Add(new CalculationResult(headerColumn) { IsTextId = true }, sumCurrentConsumption, sumCurrentConsumptionMax, optionalCurrentSum);
			// The column is removed after the row is added, so the row can always be built with
			// four cells.
			if (!withSumCurrent)
			{
				resultTable.Columns.Remove("Limits.SumCurrent");
			}

			return new CalculationResult(resultTable);
		}

		/// <summary>
		/// Calculates the current consumption summary for all modules in the rack a device.
		/// </summary>
		public static CalculationResult CalculateCurrentConsumptionSummaryForArticlesInRack(IProductService productService, ISolutionGraph solutionGraph, Device device)
		{
			var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
			// Summary over rack modules always includes the SumCurrent column.
			return CalculateCurrentConsumptionSummary(productService, modulesInRacks, true);
		}

		/// <summary>
		/// Builds one row per article through AddCurrentConsumptionRow; an empty sequence yields a
		/// table with columns but no rows.
		/// </summary>
		private static DataTable CalculateDetailedCurrentConsumption(IProductService productService, IEnumerable<Article> articles, bool withSumCurrent)
		{
			var columns = new[] { "Limits.OrderNumber", "Limits.CurrentConsumptionNominal", "Limits.CurrentConsumptionMax", "Limits.SumCurrent" };
			var resultTable = DetailedCalculationHelper.GetEmptyDataTableWithColumns(columns.Length, columns);

			foreach (var article in articles)
			{
				AddCurrentConsumptionRow(productService, article, resultTable);
			}

			if (!withSumCurrent)
			{
				resultTable.Columns.Remove("Limits.SumCurrent");
			}

			return resultTable;
		}

		/// <summary>
		/// Calculates a table containing all modules from the racks in the device and their calculated info about current consumption.
		/// </summary>
		public static DataTable CalculateDetailedCurrentConsumptionForArticlesInRack(IProductService productService, ISolutionGraph solutionGraph, Device device)
		{
			var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
			return CalculateDetailedCurrentConsumption(productService, modulesInRacks, true);
		}

		/// <summary>
		/// Calculates a table containing the modules which are plugged directly in the device and their calculated info about current consumption.
		/// </summary>
		public static DataTable CalculateDetailedCurrentConsumptionForModuleInDevice(ISolutionGraph solutionGraph, Device device, IProductService productService)
		{
			// Only Module articles directly in the device are taken, and their table omits the
			// SumCurrent column.
			var articlesDirectlyInDevice = DeviceHelper.GetArticlesDirectlyInDevice<Module>(solutionGraph, device, false);
			return CalculateDetailedCurrentConsumption(productService, articlesDirectlyInDevice, false);
		}

		/// <summary>
		/// Calculates the max value from the nominal value, if the max value is not valid.
		/// </summary>
		public static CurrentConsumptionInfo CalculateMaxFromNormal(CurrentConsumptionInfo consumption)
		{
			// Leaves the info untouched when max is already valid, even if nominal is invalid.
			if (consumption.CurrentConsumptionMaxValid)
			{
				return consumption;
			}

			var cc = consumption.CurrentConsumption;
			var valid = consumption.CurrentConsumptionValid;
			// Max becomes 1.5 times nominal and inherits nominal's validity; for example 0.4 A
			// nominal gives 0.6 A max.
			return new CurrentConsumptionInfo(cc, valid, cc * 1.5, valid);
		}

		/// <summary>
		/// Calculates the nominal value from the max value, if the nominal value is not valid.
		/// </summary>
		public static CurrentConsumptionInfo CalculateNormalFromMax(CurrentConsumptionInfo consumption)
		{
			// Leaves the info untouched when nominal is already valid.
			if (consumption.CurrentConsumptionValid)
			{
				return consumption;
			}

			var ccMax = consumption.CurrentConsumptionMax;
			var valid = consumption.CurrentConsumptionMaxValid;
			// Nominal is set to the max value, and max and its flag are kept as they were.
			return new CurrentConsumptionInfo(ccMax, valid, ccMax, valid);
		}

		/// <summary>
		/// Sums only max consumption, so articles without max data still count through the 1.5
		/// times nominal fallback in GetCurrentConsumption.
		/// </summary>
		private static CalculationResult CalculateSumCurrentConsumption(IProductService productService, IEnumerable<Article> articles)
		{
			// Reuses the sequence when it is already a list to avoid building a copy.
			var articlesList = articles as IList<Article> ?? articles.ToList();
			var result = new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
			var values = GetProductDataValues(productService, articlesList, "CurrentConsumptionMax").ToList();
			// No article with a known value gives a null ampere result rather than zero.
			if (!values.Any())
			{
				return result;
			}

			return new CalculationResult(values.DefaultIfEmpty(ValueWithUnit.CreateNull(Unit.Ampere)).Sum().AsUnit(Unit.Ampere));
		}

		/// <summary>
		/// Calculates the sum current consumption for all modules plugged into the device.
		/// </summary>
		public static CalculationResult CalculateSumCurrentConsumptionForArticlesInRack(IProductService productService, ISolutionGraph solutionGraph, Device device)
		{
			var modulesInRacks = DeviceHelper.GetModulesPluggedInRacks(solutionGraph, device);
			return CalculateSumCurrentConsumption(productService, modulesInRacks);
		}

		private static CalculationResult GetCalculationResultForOptionalProperty(Article article, string propertyKey)
		{
			bool hasProperty = article.Properties.ContainsKey(propertyKey);
			// EncoderCurrent is stored in milliampere and every other key in ampere; the result is
			// converted to ampere, so "250" mA becomes 0.25 A.
			Unit unit = Unit.Ampere;

			if (propertyKey == "EncoderCurrent")
			{
				unit = Unit.MilliAmpere;
			}
			else
			{
				unit = Unit.Ampere;
			}

			// A missing property yields a null ampere result whatever its source unit is.
			if (!hasProperty)
			{
				return new CalculationResult(ValueWithUnit.CreateNull(Unit.Ampere));
			}

			return new CalculationResult(ValueWithUnit.Create(article.GetProperty(propertyKey) as string, unit).AsUnit(Unit.Ampere));
		}

		/// <summary>
		/// Gets the current consumption for the given module, dependend on the propertyKey. If propertyKey is "CurrentConsumptionMax", the max current consumtion is returned.
		/// Otherwise the normal consumption is returned.
		/// </summary>
		private static ValueWithUnit GetCurrentConsumption(IProductService productService, IArticle article, string propertyKey)
		{
			// Both product values are read on every call, whatever propertyKey is, so each
			// fallback below has its counterpart ready.
			var maxCurrentConsumption = CalculationHelper.GetDoublePropertyValue(productService, article.Mlfb, "CurrentConsumptionMax");
			var currentConsumption = CalculationHelper.GetDoublePropertyValue(productService, article.Mlfb, "CurrentConsumtion");

			if (propertyKey == "CurrentConsumptionMax")
			{
				// Order for max: the stored max, else 1.5 times nominal, else the NaN max; for
				// example max NaN and nominal 0.2 A gives 0.3 A.
				if (!double.IsNaN(maxCurrentConsumption.AsDouble()))
				{
					return maxCurrentConsumption;
				}

				if (!double.IsNaN(currentConsumption.AsDouble()))
				{
					return ValueWithUnit.Create("1.5", Unit.Number) * currentConsumption;
				}

				return maxCurrentConsumption;
			}
			else if (propertyKey == "CurrentConsumtion")
			{
				// Nominal falls back to the max value when nominal is NaN; both NaN gives NaN.
				if (double.IsNaN(currentConsumption.AsDouble()))
				{
					return maxCurrentConsumption;
				}

				return currentConsumption;
			}

			// Only the two consumption keys are accepted; any other key throws.
			throw new CalculationServiceException("PropertyKey for CurrentConsumption not supported.");
		}

		private static CalculationResult GetCurrentConsumptionResult(IProductService productService, Article article, string propertyKey)
		{
			var result = GetCurrentConsumption(productService, article, propertyKey);
			
			// A NaN result becomes a null value that keeps the result's unit; otherwise the value
			// is converted to ampere.
			if (double.IsNaN(result.AsDouble()))
			{
				return new CalculationResult(ValueWithUnit.CreateNull(
					result.Unit));
			}

			return new CalculationResult(result.AsUnit(Unit.Ampere));
		}

		/// <summary>
		/// Lazily selects articles that have the property, reads its value in ampere, or in
		/// milliampere for EncoderCurrent, and drops values that evaluate to NaN.
		/// </summary>
		private static IEnumerable<ValueWithUnit> GetOptionalDataValues(this IEnumerable<Article> articles, string propertyKey)
		{
			var articlesWithProperty = articles.Where(article => article.Properties.ContainsKey(propertyKey));
			Unit unit;
			switch(propertyKey)
			{
				case "EncoderCurrent":
					unit = Unit.MilliAmpere;
					break;
				default:
					unit = Unit.Ampere;
					break;
			};
			
			return articlesWithProperty.Select(article => ValueWithUnit.Create(article.GetProperty(propertyKey) as string, unit))
				.Where(value => !double.IsNaN(value.AsDouble()));
		}
		/// <summary>
		/// Lazy: each enumeration queries the product service again per article, so callers
		/// materialize it with ToList; NaN values are filtered out.
		/// </summary>
		private static IEnumerable<ValueWithUnit> GetProductDataValues(IProductService productService, IEnumerable<Article> articles, string propertyKey)
		{
			return articles
				.Select(article => GetCurrentConsumption(productService, article, propertyKey))
				.Where(value => !double.IsNaN(value.AsDouble()));
		}
	}
}
