namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    ///     This hint is always shown for all ET200MP
    /// </summary>
    public class PayLoadLengthRule : BaseDeviceRuleEt200Mp, IAcknowledgebalRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PayLoadLengthRule"/> class.
        /// </summary>
        public PayLoadLengthRule()
        {
            RuleType = "Info";
        }

        /// <summary>
        /// Evaluates the <see cref="Solution" />.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // There is no null check here, so the hint is added for every matching device, even
            // when GetDevice returns null.
            var device = this.GetDevice(deviceGraph);

            // This is an acknowledgeable hint without retraction, so it never stops other rules
            // from running.
            this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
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
