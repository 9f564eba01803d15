namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    /// The no power supply on slot 0 rule.
    /// </summary>
    /// <remarks>
    /// With a Profibus interface module, slot 0 of the first rack must not contain a module
    /// </remarks>
    public class NoPowerSupplyOnSlot0Rule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoPowerSupplyOnSlot0Rule"/> class.
        /// </summary>
        public NoPowerSupplyOnSlot0Rule()
            : base()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Evaluates the <see cref="ISolutionGraph"/>.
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

            // Get Systemintegration at the selected Engineering System 
            var systemIntegration = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
            if (null == systemIntegration)
            {
                return;
            }

            // Check if the System integration if Profibus, and not Profinet, cause no rack is possible here
            if (!ProductService.IsMemberOfArticleGroup(systemIntegration.Mlfb, "Profibus"))
            {
                return;
            }

            // Evaluate the power state on of the first rack
            var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();
            if (null == rack)
            {
                return;
            }

            // Get content of the first slot
            var slot = RackHelper.GetSlot(deviceGraph, rack, slo => slo.Name == "0");
            if (null == slot)
            {
                return;
            }

            // Check if anything is plugged here
            var module = SlotHelper.GetModule(deviceGraph, slot);

            // Only add a constraintviolation if slot 0 is occupied
            if (null != module)
            {
                // Any module in slot 0 is flagged, not only power supplies; the violation does not
                // retract the device.
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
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

            return this.IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
