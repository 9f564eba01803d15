namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections.Generic;
    using Cyravex.Rule;
    using Cyravex.ServiceLocation;

    using Units;

    /// <summary>
    ///     Shows a hint, if the SumCurrent property is not edited if it has a value with a half of the calculated value.
    /// </summary>
    public class DefaultSumCurrentNotChangedRule : BaseDeviceRuleEt200Mp, IAcknowledgebalRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSumCurrentNotChangedRule"/> class.
        /// </summary>
        public DefaultSumCurrentNotChangedRule()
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
            var isDefaultSumCurrent = false;
            var hasDigitalOutputs = false;

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var device = GetDevice(deviceGraph);

            foreach (var module in DeviceHelper.GetModules(deviceGraph, device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DigitalOutput")))
            {
                hasDigitalOutputs = true;
                var digOutCount = productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCount");
                var digOutCurrent = productService.GetArticlePropertyValue(module.Mlfb, "DigitalOutputCurrent");
                // The expected default is half of channel count times channel current, for example
                // 16 channels at 0.5 A gives 8 A, halved to 4 A.
                var defaultSumCurrent = digOutCount * digOutCurrent;
                defaultSumCurrent /= ValueWithUnit.Create("2", Unit.Number);
                // The stored SumCurrent text is read in the same unit as the computed default so
                // the two can be compared.
                var actSumCurrent = ValueWithUnit.Create(module.Properties.GetKeyValue("SumCurrent") as string, defaultSumCurrent.Unit);
                // One module with a set value that differs from its default marks the whole device
                // as edited and suppresses the hint.
                if (!actSumCurrent.IsNull && actSumCurrent != defaultSumCurrent)
                {
                    isDefaultSumCurrent = true;
                }
            }

            // The hint needs at least one digital output module and no module with an edited sum
            // current; a null stored value counts as unedited.
            if (!isDefaultSumCurrent && hasDigitalOutputs)
            {
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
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
