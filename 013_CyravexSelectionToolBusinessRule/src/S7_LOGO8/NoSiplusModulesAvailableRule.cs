/*
 * Informs the user when a LOGO8 device has its SiplusCatalog flag set but the catalog holds no
 * Siplus CPU or expansion module. The rule collects LOGO8 members of the Cpu and ExpansionModule
 * groups and keeps those also in group Siplus. It adds one violation naming the device only if
 * that list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class NoSiplusModulesAvailableRule : BaseDeviceRuleS7Logo8, IAcknowledgebalRule
    {
        public NoSiplusModulesAvailableRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // Unflagged devices return here, so the catalog is queried only for flagged devices.
            if (!GraphPropertiesHelper.GetBooleanPropery(device, "SiplusCatalog")) return;

            var possibleArticles = ProductService.GetArticleGroupMembers("LOGO8", EditionsFilterMode.None, "Cpu", "ExpansionModule");
            var siplusArticles = new List<string>();
            foreach (var article in possibleArticles)
            {
                if (ProductService.IsMemberOfArticleGroup(article, "Siplus"))
                {
                    siplusArticles.Add(article);
                }
            }

            // A single Siplus article is enough to suppress the message.
            if (siplusArticles.Any()) return;

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] {device.Name} 
            });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }
    }
}
