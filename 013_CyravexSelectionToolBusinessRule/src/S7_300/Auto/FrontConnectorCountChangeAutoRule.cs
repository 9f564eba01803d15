using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Ergänzt fehlende Frontstecker entsprechend der benötigten Anzahl der Baugruppe.
    /// </summary>
    public class FrontConnectorCountChangeAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FrontConnectorCountChangeAutoRule()
            : base()
        {
            this.RuleType = Cyravex.Business.Rules.RuleTypes.Auto;
        }

        /// <summary>
        /// On-Device
        /// </summary>
        /// <param name="deviceGraph">zugehöriger Graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            ISolutionGraph graph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            Device device = this.GetDevice(deviceGraph);

            bool anyChangesHappend = false;

            foreach (var module in DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device))
            {
                // Only modules that already carry at least one front connector get more. Modules
                // without any connector are left as they are.
                var front = ArticleHelper.GetDirectArticles(deviceGraph, module).Where(art => ProductService.IsMemberOfArticleGroup(art.Mlfb, ArticleGroups.FrontConnector)).ToList();

                if (front.Any())
                {
                    // Howmany Frontconnectors are necessary
                    int count = ProductService.GetArticlePropertyValue(module.Mlfb, ArticleProperties.Keys.FrontConnectorCount).ReplaceNullValue(1).AsInt() - front.Count;

                    // Add Frontconnector to plugged Modules
                    if (count >= 1)
                    {
                        // Added connectors copy the article number of the first existing
                        // connector, so the contact type stays the same.
                        string frontMlfb = front.First().Mlfb;
                        while (count > 0)
                        {
                            Accessory frontConnector = SolutionFactory.CreateAccessory(frontMlfb);

                            // Adding property for later use if rule is executed again
                            frontConnector.Properties.Add("CreatedByAutoRule", bool.TrueString);

                            // The frontconnector selected for said module
                            ArticleHelper.AddAccessory(graph, module, frontConnector);
                            count--;
                        }

                        anyChangesHappend = true;
                    }
                }
            }

            // if any FrontConnector was plugged to the device remove all subgraph routing due to
            // new routes for FrontConnectors
            if (anyChangesHappend)
            {
                // Adding connectors changes the routing, so the device subgraph is replaced only
                // when something was actually added.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, graph, this.FactLocator);
            }
        }
        /// <summary>
        /// Then-Part vor den Bauteiländerungen
        /// </summary>
        public override void Then()
        {
            base.Then();

            this.FactLocator.Insert(new RulePassedFact<FrontConnectorCountChangeAutoRule>(), this);
        }

        /// <summary>
        /// When-Part
        /// </summary>
        /// <returns>When-Part-Ergebnis</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
    }
}
