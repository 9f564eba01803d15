/*
 * Gives modules that carry rack information their own slots on HCS4200 devices. For each recorded
 * device graph, Then asks the product service for each such module's Central slot types. It
 * creates slots in SlotPositionInRack order and adds them to the module. Then it replaces the
 * device subgraph and calls MarkAsDone.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200.Auto
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections;
    using Cyravex.Graph;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Rule;

    public class SetSlotToCimAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// Unlike the other rules here, Then does not call base.Then.
        /// </summary>
        public override void Then()
        {
            foreach (var deviceGraph in this.GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                foreach (var  module in DeviceHelper.GetModules(deviceGraph, device, false))
                {
                    // Slot types are always requested with rack type "Central", whichever rack the
                    // module sits in.
                    if (ProductService.HasRackInformation(module.Mlfb, device.DeviceTypeId))                    
                    {
                        ProductService.GetSlotTypes(module.Mlfb, device.DeviceTypeId, "Central")
                            .OrderBy(st => st.SlotPositionInRack)
                            .Select(SolutionFactory.CreateSlot)
                            .ForEach(slot => {ModuleHelper.AddSlot(SolutionGraph, module, slot); });
                    }
                }

                // The subgraph is replaced for every device, even when no module received slots.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);                                                    
            }

            this.MarkAsDone<SetSlotToCimAutoRule>();
        }

        public override bool When()
        {
            if(!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4200" == d.DeviceTypeId);
        }
    }
}
