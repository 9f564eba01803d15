namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    /// Is the maximum count of 3 power supply modules exceeded?
    /// </summary>
    public class MaxThreePowerSupplyModuleRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxThreePowerSupplyModuleRule"/> class.
        /// </summary>
        public MaxThreePowerSupplyModuleRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Evaluates the <see cref="Solution" />.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var powerCount = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerSupply"));
            // Two power supplies are always allowed; three are allowed only when slot 0 of the
            // first rack is occupied; four or more are always flagged.
            if (powerCount > 2)
            {
                // We have to check if any power supply module is plugged into slot zero, therefore we need an additional power supply module
                var rack = DeviceHelper.GetRacks(deviceGraph, device).First();
                var slot = RackHelper.GetSlot(deviceGraph, rack, slo => slo.Name == "0");
                // The occupant of slot 0 is not checked to be a power supply; any module there
                // allows a third supply.
                if (null != SlotHelper.GetModule(deviceGraph, slot) && 3 == powerCount)
                {
                    return;
                }
                    
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
            }
        }

        /// <summary>
        /// Executes the rule. 
        /// </summary>
        /// <returns>True, if the rule is executed successfully, otherwise false.</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
