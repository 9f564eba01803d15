/*
 * Auto rule that takes unspecified power supplies off the order list. For each unspecified power
 * supply device, OnDeviceSelected clears IsOrder on the accessories whose article maps to the
 * unspecified power supply type, then calls ReplaceDeviceSubGraph with the global solution graph.
 * When returns true whether or not the base check passes, and Then inserts a RulePassedFact for
 * this rule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto
{
    public class RemovePowerSupplyFromOrderListAutoRule : BaseDeviceAutoRule
    {
        private bool IsUnspecifiedPowerSupply(Accessory accessory)
        {
            return ProductService.GetDeviceTypesForArticle(accessory.Mlfb, EditionsFilterMode.ExactEditions)
                .Select(dt => dt.Name)
                .Contains(DeviceTypes.PowerSupplies.UnspecifiedPowerSupply);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var tempSolutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == tempSolutionGraph)
            {
                return;
            }

            // Only accessories still on order are changed, and the flags are cleared on the
            // objects read from deviceGraph, not on the global graph.
            foreach (var powerSupply in deviceGraph.GetAccessories(device).Where(IsUnspecifiedPowerSupply).Where(powerSupply => powerSupply.IsOrder))
            {
                powerSupply.IsOrder = false;
            }

            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, tempSolutionGraph, FactLocator);
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<RemovePowerSupplyFromOrderListAutoRule>(), this);
        }

        public override bool When()
        {
            if (base.When())
            {
                IterateDevices(d => d.DeviceTypeId == DeviceTypes.PowerSupplies.UnspecifiedPowerSupply);
            }

            return true;
        }
    }
}
