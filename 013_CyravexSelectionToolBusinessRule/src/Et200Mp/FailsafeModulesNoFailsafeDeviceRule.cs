namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections.Generic;
    using Cyravex.Rule;

    /// <summary>
    /// Standard-Devices are not allowed to have F-Modules plugged in
    /// </summary>
    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeModulesNoFailsafeDeviceRule"/> class.
        /// </summary>
        public FailsafeModulesNoFailsafeDeviceRule()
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

            if (null == device)
            {
                return;
            }

            // Only devices whose Failsafe property is exactly "Standard" are checked; a missing or
            // different value skips the rule.
            if (!(device.Properties.GetKeyValue("Failsafe") as string == "Standard"))
            {
                return;
            }

            // Get all plugged module that are failsafe
            var pluggedModulesInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, this.ProductService).ToList();

            // An empty list means no failsafe module sits in any rack, so a standard device is
            // fine.
            if (!pluggedModulesInRacks.Any())
            {
                return;
            }

            // The device and graph are retracted so later rules skip the now-invalid device.
            this.ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            this.FactLocator.Retract(device);
            this.FactLocator.Retract(deviceGraph);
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

            return this.IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
