/*
 * Adds an Info violation to an ET200_SP device listing every Interfacemodule article found in its
 * slots. The class implements IAcknowledgebalRule and retracts nothing, so other rules still see
 * the device.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class NoAddressSpaceReservedForStatusRule : BaseDeviceRuleEt200Sp, IAcknowledgebalRule
    {

        public NoAddressSpaceReservedForStatusRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Walks racks, then each rack's slots, then each slot's articles, passing the false
            // flags through as given, and keeps only Interfacemodule articles.
            var referenceModules = deviceGraph
                .GetRacks(device, false)
                .SelectMany(rack => deviceGraph.GetSlots(rack)).
                SelectMany(slot => deviceGraph.GetArticles(slot, false, false))
                .Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule"))
                .ToList();

            if (referenceModules.Any())
            {
                // All matching articles go into a single violation's InvolvedObjects; OfType turns
                // the list into an object array.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = referenceModules.OfType<object>().ToArray() });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
