namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System.Linq;

    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    /// <summary>
    ///     Shows a hint for customer decision if a rack has no power module plugged
    /// </summary>
    public class NoPowerModuleRule : BaseDeviceRuleEt200Mp, IAcknowledgebalRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoPowerModuleRule"/> class.
        /// </summary>
        public NoPowerModuleRule()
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
                // The slots are materialized because the same list feeds both the check and the
                // involved objects.
                var slots = RackHelper.GetSlots(deviceGraph, rack).ToList();

                // Check if any slot is pluggde with Power
                if (slots.Any(slot => SlotHelper.GetArticles(deviceGraph, slot).Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Powermodule"))))
                {
                    // power module found, check the next rack
                    continue;
                }
                
                // Only the first rack without a power module is reported; the return stops the
                // scan of the remaining racks.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = slots.OfType<object>().ToArray() });
                // Returning here caps the hint at one per device.
                return;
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
