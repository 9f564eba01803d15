/*
 * Raises an Error when a ScalanceXM400 device has more port extender racks than its central rack
 * permits. The limit is read from the central rack's MaxExtensionRacks article property. The count
 * takes Extension racks that are not FunctionExtender members and that IsRackPortExtender accepts.
 * On a violation, both the device and its graph are retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
    public class ReachedMaxPortExtenderRule : BaseDeviceRuleScalanceXm400
    {
        public ReachedMaxPortExtenderRule()
        {
            RuleType = "Error";
        }

        private bool IsRackPortExtender(Rack rack)
        {
            return ProductService.IsMemberOfArticleGroup(rack.Mlfb, "ExtenderModule") &&
                   !ProductService.IsMemberOfArticleGroup(rack.Mlfb, "PowerSupply");
        }


        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null) { return; }

            Device device = GetDevice(deviceGraph);
            if (null == device) { return; }

            Rack centralRack =
                DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault(rack => rack.RackType == "Central");
            
            // Devices without a Central rack have no limit to read, so they are not checked.
            if (null == centralRack) { return; }

            int maxExtensionRacks = ProductService.GetArticlePropertyValue(centralRack.Mlfb, "MaxExtensionRacks").AsInt();

            int portExtenderRacksCount = DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Extension")
                                                        .Where(rack => !ProductService.IsMemberOfArticleGroup(rack.Mlfb, "FunctionExtender"))
                                                        .Where(IsRackPortExtender).Count();
            // Example: with MaxExtensionRacks 2, three qualifying racks give 3 > 2 and a
            // violation; two racks pass.
            if (portExtenderRacksCount <= maxExtensionRacks) return;
            // The central rack and the limit go into InvolvedObjects, so the violation carries
            // both the rack and the number it exceeded.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                                         Object = device,
                                         Rule = this,
                                         InvolvedObjects = new object[]
                                         {
                                             centralRack, maxExtensionRacks
                                         }
                                     });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => d.DeviceTypeId == "ScalanceXM400");
        }
    }
}
