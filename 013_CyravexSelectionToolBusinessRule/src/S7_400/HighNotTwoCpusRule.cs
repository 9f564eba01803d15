/*
 * Warns when an S7-400 device marked highly available does not have CPUs in its central racks as
 * expected. With one central rack, only a rack in the "RackUr2h" article group is checked, and it
 * needs at least two CPUs. With two central racks, each one needs at least one CPU. With no
 * central rack, or more than two, nothing is checked.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class HighNotTwoCpusRule : BaseDeviceRuleS7400
    {
        public HighNotTwoCpusRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            bool isHighlyAvailable;
            // If the property is missing, is not a string, or is not "true"/"false", TryParse
            // leaves the flag false and the rule passes.
            bool.TryParse(device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string, out isHighlyAvailable);
            

            if (!isHighlyAvailable)
                return;

            
            var central = DeviceHelper.GetRacks(deviceGraph, device, false).Where(ra => ra.RackType == "Central").ToList();
            if (central.Count<1 || central.Count > 2) 
                return; 

            if (central.Count == 1)
            {
                var rack = central.FirstOrDefault();
                if (rack == null || !ProductService.IsMemberOfArticleGroup(rack.Mlfb, "RackUr2h"))
                    return;

                else
                {
                    if (RackHelper.GetPluggedModules(deviceGraph, rack).Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).ToList().Count < 2) 
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this}); 
                    }
                }
            }
            else
            {
                // If every central rack holds at least one CPU, there is nothing to report.
                if (!central.Any(rack => RackHelper.GetPluggedModules(deviceGraph, rack).Count(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")) < 1))
                { 
                    return;
                }
                ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
