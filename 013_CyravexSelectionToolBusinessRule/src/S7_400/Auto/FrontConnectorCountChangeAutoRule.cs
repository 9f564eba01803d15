/*
 * For each S7_400 device, tops up the front connectors on every rack-plugged module that already
 * has at least one, until their number reaches the module's "FrontConnectorCount" property. New
 * accessories copy the first existing connector's Mlfb, are tagged "CreatedByAutoRule" and are
 * added to the global solution graph. The device subgraph is replaced once after all modules are
 * handled, and Then records a RulePassedFact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    public class FrontConnectorCountChangeAutoRule : BaseDeviceAutoRule
    {
        public FrontConnectorCountChangeAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = GetDevice(deviceGraph);
            var atLeastOneModuleChanged = false;

            foreach (var mod in DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device))
            {
                var directArticles =
                    ArticleHelper.GetDirectArticles(deviceGraph, mod).Where(art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "FrontConnector")).ToList();

                // Modules without any front connector are skipped, so the rule never chooses a
                // connector type by itself.
                if (!directArticles.Any())
                    continue;

                // A null property counts as 1. Example: a property of 2 with one direct connector
                // gives 1 to add; null with one connector gives 0.
                var addMissingAccessories = ProductService
                    .GetArticlePropertyValue(mod.Mlfb, "FrontConnectorCount").ReplaceNullValue(1d).AsInt() - directArticles.Count;

                // Zero or a negative value means enough or surplus connectors; surplus ones are
                // left in place.
                if (addMissingAccessories < 1)
                    continue;

                var frontConnectorMlfb = directArticles.First().Mlfb;

                for (; addMissingAccessories > 0; addMissingAccessories--)
                {
                    var FrontConnector = SolutionFactory.CreateAccessory(frontConnectorMlfb);
                    FrontConnector.Properties.Add("CreatedByAutoRule", bool.TrueString);
                    ArticleHelper.AddAccessory(solutionGraph, mod, FrontConnector);
                }

                atLeastOneModuleChanged = true;
            }

            // One replacement covers all changed modules of the device; nothing is replaced when
            // no connector was added.
            if (atLeastOneModuleChanged)
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<FrontConnectorCountChangeAutoRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
