namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    ///     Shows a hint for customer decision if a rack with a Profibus interface module has no power supply module plugged
    /// </summary>
    public class NoPowerSupplyRule : BaseDeviceRuleEt200Mp, IAcknowledgebalRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoPowerSupplyRule"/> class.
        /// </summary>
        public NoPowerSupplyRule()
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
            var device = GetDevice(deviceGraph);

            // Evaluate racks
            var racks = DeviceHelper.GetRacks(deviceGraph, device);
            foreach (var rack in racks)
            {
                // The slots are materialized once because they are scanned twice, once for power
                // supplies and once for interface modules.
                var slots = RackHelper.GetSlots(deviceGraph, rack).ToList();

                // Check if any slot is pluggde with Powersupply
                if (slots.Any(slot => SlotHelper.GetArticles(deviceGraph, slot).Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "PowerSupply"))))
                {
                    // a power supply is plugged, no hint needed for this rack
                    continue;
                }
                
                // Get interface modules
                var interfaceModules = slots.SelectMany(slot => SlotHelper.GetArticles(deviceGraph, slot).Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule")));

                // Check if a profibus device is plugged
                if (!interfaceModules.Any(im => ProductService.IsMemberOfArticleGroup(im.Mlfb, "Profibus")))
                {
                    // Racks without a Profibus interface module need no power supply hint.
                    continue;
                }

                // One hint is added per affected rack, so a device can collect several identical
                // hints.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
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
