/*
 * Checks, for an ET200_SP device, the plugged modules in the Module500V article group and reports
 * an error if one is neither fed by a base unit with 500V infeed nor part of a 500V load group.
 * Modules are checked in the order the helper returns them. The first failing module records a
 * single violation for the device and ends the check. Recording a violation also retracts the
 * device and its graph from the fact locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using SolutionFactory = Cyravex.Business.SelectionTool.Model.SolutionFactory;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FirstModule500VLoadgroupNoInfeedRule : BaseDeviceRuleEt200Sp
    {
        public FirstModule500VLoadgroupNoInfeedRule()
        {
            RuleType = "Error";
        }

        private IEnumerable<Module> Get500VModules(Device device, ISolutionGraph deviceGraph)
        {
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Module500V", deviceGraph, ProductService);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var modules500V = Get500VModules(device, deviceGraph);

            foreach (var module in modules500V)
            {
                // A module with no accessories at all has no base unit, so it fails at once.
                var accessories = deviceGraph.GetAccessories(module).ToList();

                if (!accessories.Any())
                {
                    ThrowContraintViolation(device, deviceGraph);
                    return;
                }

                // Only the first accessory in the BaseUnit group is judged; any further base units
                // on the module are ignored.
                var firstBu =
                    accessories.FirstOrDefault(
                        accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BaseUnit"));

                if (null == firstBu)
                {
                    ThrowContraintViolation(device, deviceGraph);
                    return;
                }

                var isBuWithInfeed = CalculationServiceEt200Sp.IsBuWithInfeed(ProductService, firstBu);
                var isBuWithInfeed500V = CalculationServiceEt200Sp.IsBuWithInfeed500V(ProductService, firstBu);

                if (isBuWithInfeed && isBuWithInfeed500V)
                {
                    continue;
                }

                // A base unit lacking either infeed kind falls back to this load-group test, which
                // alone decides the outcome for the module.
                if (
                    !CalculationServiceEt200Sp.IsMemberOf500VLoadGroup(module, device, deviceGraph, ProductService))
                {
                    ThrowContraintViolation(device, deviceGraph);
                    return;
                }
            }
        }

        /// <summary>
        /// Despite its name nothing is thrown: it adds a violation naming only the device, then
        /// retracts the device and the graph.
        /// </summary>
        private void ThrowContraintViolation(Device device, ISolutionGraph deviceGraph)
        {
            ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
