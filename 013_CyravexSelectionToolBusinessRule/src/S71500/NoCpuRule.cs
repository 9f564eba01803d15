/*
 * Warns when no article in any slot of the device's racks belongs to the Cpu article group. The
 * nested search returns as soon as one CPU is found. The violation is therefore added only after
 * every rack, slot and article has been checked without a match.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// Rule E-S-009
    /// </summary>
    public class NoCpuRule : BaseDeviceRuleS71500
    {
        public NoCpuRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                foreach (Slot slot in deviceGraph.GetSlots(rack))
                {
                    // Articles of each slot are fetched through SlotHelper with both flags false,
                    // and any one of them being a CPU satisfies the rule.
                    foreach (Article article in SlotHelper.GetArticles(deviceGraph, slot, false, false))
                    {
                        if (ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"))
                        {
                            return;
                        }
                    }
                }
            }

            // A device without racks or slots also reaches this point and gets the warning.
            ConstraintViolations.Add(new RuleConstraintViolation
                                         {
                                             Object = device,
                                             Rule = this
                                         }
                );
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
