/*
 * Warns when an S7-300 device has no CPU in its racks, unless every rack holds just a single
 * standalone module. CountMembers counts the modules in an article group. IsNotStandaloneRack
 * decides, rack by rack, whether the missing CPU matters.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class NoCpuRule : BaseDeviceRuleS7300
    {
        public NoCpuRule()
        {
            RuleType = "Warning";
        }

        private int CountMembers(IEnumerable<Module> modules, string articleGroup)
        {
            return modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, articleGroup));
        }

        private bool IsNotStandaloneRack(ISolutionGraph deviceGraph, Rack rack)
        {
            var modules = RackHelper.GetPluggedModules(deviceGraph, rack).ToList();
            var countStandaloneModules = CountMembers(modules, "StandaloneModule");

            // False only for a rack with exactly one module that is in the standalone group; an
            // empty rack gives 0 == 1, which is false, so it counts as not standalone.
            return !(countStandaloneModules == 1 && modules.Count == 1);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
            var countCpuModules = CountMembers(modules, "Cpu");

            if (countCpuModules >= 1)
                return;

            
            // With no CPU, one rack that is not standalone is enough for the warning; a device
            // with no racks gets none.
            if (DeviceHelper.GetRacks(deviceGraph, device, false).Any(rack => IsNotStandaloneRack(deviceGraph, rack)))
            {
                ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });
            }
        }


        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
