namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    ///     Shows a hint if a module of the article group InputSize is plugged.
    /// </summary>
    public class DeratingAnalogInputChannelRule : BaseDeviceRuleEt200Mp, IAcknowledgebalRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeratingAnalogInputChannelRule"/> class.
        /// </summary>
        public DeratingAnalogInputChannelRule()
        {
            RuleType = "Info";
        }

        /// <summary>
        /// Evaluates the <see cref="ISolution"/>.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The base handling runs first; unlike the error rules, this hint does not retract the
            // device, so other rules still see it.
            base.OnDeviceSelected(deviceGraph);

            var device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            // One module in the InputSize article group is enough for the hint; the violation
            // carries no involved objects.
            if (!DeviceHelper.GetModules(deviceGraph, device).Where(
                    module => this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "InputSize")).Any())
            {
                return;
            }

            this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
        }

        /// <summary>
        /// Executes the rule.
        /// </summary>
        /// <returns>
        /// True, if the rule is executed successfully, otherwise false.
        /// </returns>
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
