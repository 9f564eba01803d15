/*
 * Gives each module of a SIPLUS_HCS4300 device the child slots that the product data defines for
 * it. For every recorded device graph, the rule checks each module that has rack information for
 * the device type. It creates that module's "Central" slot types in ascending SlotPositionInRack
 * order and adds them to the module in SolutionGraph. The device is then passed to
 * RuleHelper.ReplaceDeviceSubGraph, and MarkAsDone records completion for this rule type.
 */
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Facts;


namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class SetSlotToCimAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                // Modules without rack information for this device type get no slots.
                foreach (var module in deviceGraph.GetModules(device))
                {
                    if (ProductService.HasRackInformation(module.Mlfb, device.DeviceTypeId))
                    {
                        // Sorting by SlotPositionInRack makes the slots get added to the module in
                        // position order, whatever order GetSlotTypes returns them in.
                        ProductService.GetSlotTypes(module.Mlfb, device.DeviceTypeId, "Central")
                            .OrderBy(st => st.SlotPositionInRack)
                            .Select(SolutionFactory.CreateSlot)
                            .ForEach(slot => SolutionGraph.AddSlot(module, slot));
                    }
                }

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }
            
            MarkAsDone<SetSlotToCimAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
