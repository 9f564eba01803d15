using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Reports an error for each rack whose height ("Height") is smaller than the height of its
    /// highest module, the limit of the rack's height.
    /// </summary>
    public class RackHeightExceededRule : BaseDeviceRuleEt200Pro
    {
        public RackHeightExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Unnamed racks are reported by their 1-based position, e.g. "Rack 2".
            var index = 1;
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                var neededHeight = CalculationService.CalculateModulesHeight(rack, SolutionGraph);
                var height = ProductService.GetArticlePropertyValue(rack.Mlfb, "Height");
                if (!height.IsNull && !neededHeight.IsNull && height < neededHeight)
                {
                    var rackName = string.IsNullOrEmpty(rack.Name) ? "Rack " + index : rack.Name;
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { rackName, height, neededHeight }
                    });
                }

                index++;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
