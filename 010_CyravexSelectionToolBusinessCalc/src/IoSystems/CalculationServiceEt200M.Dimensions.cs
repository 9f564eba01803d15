/*
 * Computes the module width of an ET200M device by passing it to the shared CalculationHelper with
 * this service's product service.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

namespace Cyravex.SelectionTool.Business.Calculation.IoSystems
{
    internal partial class CalculationServiceEt200M
    {
        private CalculationResult CalculateDeviceDimensionModulesWidth(Device currentDevice, ISolutionGraph solutionGraph)
        {
            return CalculationHelper.CalculateDimensionModulesWidth(currentDevice, solutionGraph, ProductService);
        }
    }
}
