/*
 * Clears a device's I/O controller once the two no longer share a PROFINET network. Then resolves
 * the global solution graph and throws a rule exception without it. For each distinct device fact,
 * it compares the first PROFINET interface of the device with that of its current controller, and
 * sets the controller to null when the two aren't connected.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.IoController.Auto
{
    /// <summary>
    /// Auto rule that takes the I/O controller away from every matched device whose first PROFINET
    /// interface is no longer on the same network as its controller's.
    /// </summary>
    public class CheckIoControllerAutoRule : BaseRule
    {
        public CheckIoControllerAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new RuleException(this, "missing solution graph");
            }

            // Distinct and ToList fix the device list before SetIoController changes the graph.
            // Devices without a controller are skipped.
            foreach (var device in FactLocator.Resolve<Device>(this).Distinct().ToList())
            {
                var controller = IoControllerHelper.GetCurrentIoController(solutionGraph, ProductService, device);
                if (controller == null)
                {
                    continue;
                }

                var deviceInterface = IoControllerHelper.GetFirstProfinetNetworkInterface(solutionGraph, ProductService, device);
                var controllerInterface = IoControllerHelper.GetFirstProfinetNetworkInterface(solutionGraph, ProductService, controller);
                // A device whose controller is still reachable keeps it unchanged.
                if (!IoControllerHelper.AreConnected(solutionGraph, deviceInterface, controllerInterface))
                {
                    IoControllerHelper.SetIoController(solutionGraph, ProductService, device, null);
                }
            }

            // AllAutoRulesCompletedRule waits for this marker.
            MarkAsDone<CheckIoControllerAutoRule>();
        }
    }
}
