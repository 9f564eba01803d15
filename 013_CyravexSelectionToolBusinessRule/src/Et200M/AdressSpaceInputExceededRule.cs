/*
 * Raises an error when the input address space computed for an ET200_M device exceeds the computed
 * maximum. Both figures come from the ET200_M calculation service under the keys
 * "Limits.AdressSpaceIn.Current" and "Limits.AdressSpaceIn.Max". The check runs only when modules
 * are plugged in the racks and at least one of them is in the Interfacemodule group.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Et200M;
using Cyravex.Units;
using Cyravex.Business.SelectionTool.Services;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class AdressSpaceInputExceededRule : BaseDeviceRuleEt200M
    {
        public AdressSpaceInputExceededRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);
            if (!pluggedModules.Any())
            {
                return;
            }
            // Count() == 0 scans every plugged module. If there is no interface module, no limit
            // is calculated.
            if (pluggedModules.Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule")).Count() == 0)
            {
                return;
            }
            // Either calculation can return a null value, and in that case the rule returns
            // without comparing.
            ValueWithUnit currentAdressSpace = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph);
            if (currentAdressSpace.IsNull)
            {
                return;
            }
            ValueWithUnit maxAdressSpace = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph);
            if (maxAdressSpace.IsNull)
            {
                return;
            }
            if (currentAdressSpace > maxAdressSpace)
            {
                // Both values are stored as ints, current first and maximum second. For example, a
                // current of 300 against a maximum of 244 passes the > test and stores { 300, 244
                // }.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { currentAdressSpace.AsInt(), maxAdressSpace.AsInt() } });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }
    }
}
