/*
 * Reports an error for a ScalanceXR300 whose extension racks in the "Powermodule" article group
 * outnumber the central rack's "MaxPowerSupplyRacks" value. The device and its graph are then
 * retracted from the facts.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300
{
    public class ReachedMaxPowerSupplyRule : BaseDeviceRuleScalanceXR300
    {
        public ReachedMaxPowerSupplyRule()
        {
            RuleType = "Error";
        }

        private bool IsRackPowerSupply(Rack rack)
        {
            return ProductService.IsMemberOfArticleGroup(rack.Mlfb, "Powermodule");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Without a "Central" rack there is no limit to compare against, so the device is
            // skipped.
            var central = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault(rack => rack.RackType == "Central");
            if (null == central)
            {
                return;
            }

            var maxPwrSupply = ProductService.GetArticlePropertyValue(central.Mlfb, "MaxPowerSupplyRacks").AsInt();
            // Only extension racks are counted, and reaching the limit is allowed. For example, a
            // maximum of 2 with three power-module extension racks gives 3 > 2, which is an error.
            if (DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Extension").Count(IsRackPowerSupply) <= maxPwrSupply)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { central, maxPwrSupply }
            });

            // Retraction happens only after the violation is recorded for this device.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ScalanceXR300" == d.DeviceTypeId);
        }
    }
}
