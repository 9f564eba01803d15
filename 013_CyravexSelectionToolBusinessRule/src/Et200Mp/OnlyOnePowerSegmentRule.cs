namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    /// The only one power segment rule.
    /// </summary>
    public class OnlyOnePowerSegmentRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnlyOnePowerSegmentRule"/> class.
        /// </summary>
        public OnlyOnePowerSegmentRule()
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

            // The single-segment limit applies only to Profibus interface modules.
            if (!ProductService.IsMemberOfArticleGroup(systemIntegration.Mlfb, "Profibus"))
            {
                return;
            }

            // Get calculation result for power segements
            var powerSegments = CalculationService.CalculateDataTable("Limist.PowerSegments", device, deviceGraph);
            if (null == powerSegments)
            {
                return;
            }

            // Check if there are more than one power segments
            if (powerSegments.Rows.Count <= 1)
            {
                return;
            }

            this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            // The device is retracted so later rules skip the invalid configuration.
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
