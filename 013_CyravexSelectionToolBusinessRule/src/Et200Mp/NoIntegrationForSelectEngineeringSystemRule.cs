namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    /// The no integration for select engineering system rule.
    /// </summary>
    public class NoIntegrationForSelectEngineeringSystemRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoIntegrationForSelectEngineeringSystemRule"/> class.
        /// </summary>
        public NoIntegrationForSelectEngineeringSystemRule()
            : base()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Evaluates the <see cref="ISolutionGraph"/>.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Only the first interface module found is used as the reference for every integration
            // check.
            var interfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService).FirstOrDefault();
            if (null == interfaceModule)
            {
                return;
            }

            var engSystem = device.GetProperty("IntegrationToEngineeringSystem") as string;
            // An empty value or "NoChoice" means no engineering system was selected, so there is
            // nothing to check.
            if (string.IsNullOrEmpty(engSystem) || engSystem == "NoChoice")
            {
                return;
            }

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            // Each module that cannot be integrated gets its own violation naming that module, so
            // one device can produce several warnings.
            foreach (var mod in modules)
            {
                if (IntegrationToEngineeringSystemHelper.IsIntegrationPossible(mod.Mlfb, engSystem, interfaceModule.Mlfb, ProductService))
                {
                    continue;
                }

                // This is a warning without retraction, so evaluation of the device continues in
                // other rules.
                this.ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { mod }
                });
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
