/*
 * Reports whether any power segment of a device draws more load power than its maximum. The check
 * uses a table calculated by the calculation service. In each row, column 1 is read as the current
 * load and column 2 as the maximum; both are CalculationResult values converted to double.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
	static class PlantConfiguratorCalculationHelper
	{
		public static bool LoadPowerExceededS71500Et200Mp(ICalculationService calculationService, ISolutionGraph solutionGraph, Device device)
		{
			var table = calculationService.CalculateDataTable("Limist.PowerSegments", device, solutionGraph);

			// The comparison is strict, so a load equal to the maximum passes, and an empty table
			// gives false.
			return table.Rows
					.OfType<DataRow>()
					.Select(row => row.ItemArray)
					.Any(array => GetCurrentLoadPower(array) > GetMaxLoadPower(array));
		}

		private static double GetMaxLoadPower(IList<object> powerSegmentArray)
		{
			return ((CalculationResult)powerSegmentArray[2]).ValueWithUnit.AsDouble();
		}

		private static double GetCurrentLoadPower(IList<object> powerSegmentArray)
		{
			return ((CalculationResult)powerSegmentArray[1]).ValueWithUnit.AsDouble();
		}
	}
}
