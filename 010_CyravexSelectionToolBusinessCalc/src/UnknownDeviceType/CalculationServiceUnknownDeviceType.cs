/*
 * Answers every calculation request for an unrecognised device type with empty results instead of
 * exceptions.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.UnknownDeviceType
{
    internal class CalculationServiceUnknownDeviceType : CalculationServiceBase
    {
        public CalculationServiceUnknownDeviceType(IProductService productService)
      : base(productService)
        {
        }

        public override CalculationResult CalculateAsResult(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Any value name gets a null value in the String unit.
            return new CalculationResult(Cyravex.Units.ValueWithUnit.CreateNull(Cyravex.Units.Unit.String));
        }

        public override CurrentConsumptionInfo CalculateCurrentConsumption(Article article, ISolutionGraph solutionGraph)
        {
            // Both consumption figures are NaN and both flags false.
            return new CurrentConsumptionInfo(Double.NaN, false, Double.NaN, false);
        }

        public override System.Data.DataTable CalculateDetails(string valueName, Device device, ISolutionGraph solutionGraph)
        {
            // Detail requests get a new empty table.
            return new System.Data.DataTable();
        }
    }
}
