/*
 * Warns when the first CPU found in an S7-300 device's racks has no memory card accessory. A
 * device without a CPU raises nothing. Otherwise the CPU's accessories are looked up, and a
 * violation is added when there are none or when none belongs to the "MemoryCard" group.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class NoMemoryCardForCpuRule : BaseDeviceRuleS7300
    {
        public NoMemoryCardForCpuRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Only the first CPU in the rack enumeration order is checked; any further CPUs are
            // ignored.
            Module cpu = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList()
                        .FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));

            if (null != cpu)
            {
                var accessories = ModuleHelper.GetAccessories(deviceGraph, cpu);

                var hasMemoryCard = accessories.Any();

                // This branch needs at least one accessory; the else branch covers a CPU with no
                // accessories at all, which is warned about the same way.
                if (accessories != null && hasMemoryCard)
                {
                    var accs = accessories.Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "MemoryCard"));

                    if (!accs.Any()){
                        ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                            {
                                Object = device,
                                Rule = this
                            });
                        return;
                    }
                }
                else
                {
                    ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    }); 
                }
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
