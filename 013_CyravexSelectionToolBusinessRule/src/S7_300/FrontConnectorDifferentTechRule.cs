using System.Collections.Generic;
using System.Linq;

using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    /// <summary>
    /// Prüft ob Frontstecker mit unterschiedlicher Kontakttechnologie verwendet werden
    /// </summary>
    public class FrontConnectorDifferentTechRule : BaseDeviceRuleS7300, IAcknowledgebalRule
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FrontConnectorDifferentTechRule()
        {
            this.RuleType = Cyravex.Business.Rules.RuleTypes.Info;
        }

        /// <summary>
        /// OnDeviceSelected is responsible for checks if any front connector is used with both
        /// different contact techniques
        /// </summary>
        /// <param name="deviceGraph">current graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = this.GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // The module accessories are fetched once and passed to both lookups, so both contact
            // types are searched in the same set.
            var modAccessories = DeviceHelper.GetAccessoriesInModules(deviceGraph, device);

            var screwFrontConnectors = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>() { ArticleGroups.FrontConnectorScrewContacts }, deviceGraph, this.ProductService, modAccessories);

            var springFrontConnectors = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>() { ArticleGroups.FrontConnectorSpringContacts }, deviceGraph, this.ProductService, modAccessories);

            // Only a mix of screw and spring front connectors in the same device is reported.
            // Using either kind alone is fine. This is an informational rule that can be
            // acknowledged.
            if (screwFrontConnectors.Any() && springFrontConnectors.Any())
            {
                // add new warning for gui feedback
                this.ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            }
        }

        /// <summary>
        /// When is called to check the preconditions for this rule.
        /// </summary>
        /// <returns>True, if rule is applicable, otherwise False.</returns>
        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }
            return base.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
    }
}
