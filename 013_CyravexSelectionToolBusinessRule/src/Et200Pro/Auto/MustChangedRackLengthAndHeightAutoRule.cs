using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    /// <summary>
    /// Picks the ET200_PRO rack article from the rack's "RackHeight" and "RackLength" properties:
    /// only racks of the chosen height ("Rack" + height article group, the current rack's group
    /// for "Auto") are taken, and for length "Auto" the shortest of them that fits the modules.
    /// </summary>
    public class MustChangedRackLengthAndHeightAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAndHeightAutoRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var deviceType = SolutionFactory.CreateDeviceType(device.DeviceTypeId, ProductService.GetDeviceFamily(device.DeviceTypeId));
                var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType);
                foreach (var rack in deviceGraph.GetRacks(device))
                {
                    var heightGroup = GetHeightGroup(rack);
                    var racksOfHeight = possibleRacks.Where(r => null == heightGroup || ProductService.IsMemberOfArticleGroup(r.Key, heightGroup)).ToList();
                    if (rack.Properties.GetKeyValue(ArticleProperties.Keys.RackLength) as string == ArticleProperties.Values.RackLength.Auto)
                    {
                        var width = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);
                        RuleHelper.SetToShortestPossibleRack(rack, racksOfHeight, width.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (null != heightGroup && !ProductService.IsMemberOfArticleGroup(rack.Mlfb, heightGroup))
                    {
                        // A fixed length keeps the rack's length and only changes its height.
                        var length = possibleRacks.Where(r => r.Key == rack.Mlfb).Select(r => r.Value).FirstOrDefault();
                        var newRack = racksOfHeight.Where(r => r.Value >= length).Select(r => r.Key).FirstOrDefault();
                        if (null != newRack)
                        {
                            rack.Mlfb = newRack;
                        }
                    }
                }
            }
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAndHeightAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// The article group of the rack's height: "Rack" + the RackHeight value, or for "Auto" and
        /// no value the height group of the current rack article (null if it has none).
        /// </summary>
        private string GetHeightGroup(Rack rack)
        {
            var height = rack.Properties.GetKeyValue(ArticleProperties.Keys.RackHeight) as string;
            if (!string.IsNullOrEmpty(height) && height != ArticleProperties.Values.RackHeight.Auto)
            {
                return "Rack" + height;
            }
            var heights = new[] { ArticleProperties.Values.RackHeight.Small, ArticleProperties.Values.RackHeight.Wide, ArticleProperties.Values.RackHeight.SmallCompact, ArticleProperties.Values.RackHeight.WideCompact };
            return heights.Select(h => "Rack" + h).FirstOrDefault(g => ProductService.IsMemberOfArticleGroup(rack.Mlfb, g));
        }
    }
}
