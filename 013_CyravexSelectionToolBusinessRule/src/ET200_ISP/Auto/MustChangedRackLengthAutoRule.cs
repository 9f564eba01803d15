/*
 * Adjusts the racks of each selected ET200_ISP device. A rack whose RackLength property is "Auto"
 * is set to the shortest possible rack for the width the calculation service computes for the
 * modules. A housing accessory can narrow the candidates to a single rack. An empty RackLength is
 * filled from the rack article's width in millimetres. Any other value is treated as a width in
 * millimetres and used to look up a matching rack article. The rule runs once a rack exists or
 * AdaptDoRelayModuleAutoRule has passed, and it inserts its own passed fact at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    /// <summary>
    /// Checks may the association between rack and chosen device has false and
    /// perform auto correction (e.g. switch rack or not assuming the chosen 
    /// rack fits).
    /// </summary>
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Returns the candidate map unchanged when there is no housing accessory or no rack is
        /// tied to it. Otherwise it returns a one-entry map for the housing's rack, and the indexer
        /// throws KeyNotFoundException if that rack is not among the candidates.
        /// </summary>
        private Dictionary<string, double> FilterRacksForHousing(Device device, ISolutionGraph deviceGraph,
            Dictionary<string, double> rackMlfbs)
        {
            var housingAccessory =
                deviceGraph.GetArticles<Accessory>(device, true)
                    .FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "Housing"));
            if (null == housingAccessory)
            {
                return rackMlfbs;
            }

            var rackForHousing = GetNeededRackBasedOnHousing(housingAccessory, device);
            if (string.IsNullOrEmpty(rackForHousing))
            {
                return rackMlfbs;
            }

            return new Dictionary<string, double> {{rackForHousing, rackMlfbs[rackForHousing]}};
        }

        private string GetNeededRackBasedOnHousing(Accessory housing, Device device)
        {
            // The rack is chosen by the character at index 10 of the upper-cased housing article
            // number, so a shorter number throws IndexOutOfRangeException.
            var housingMlfb = housing.Mlfb.ToUpper();
            var hasHeating = false;
            var rackMlfb = "";
            // A missing or unparsable WithHeating property counts as no heating.
            if (!bool.TryParse(housing.GetProperty("WithHeating")?.ToString(), out hasHeating))
            {
                hasHeating = false;
            }
            // For D/F and E/G, the result depends on heating; for K/M and V/U, it is fixed. Any
            // other character leaves the empty string, which tells FilterRacksForHousing to keep
            // all candidates.
            switch (housingMlfb[10])
            {
                case 'D':
                case 'F':
                    rackMlfb = hasHeating ? "6ES7390-1AF30-0AA0" : "6ES7390-1AF85-0AA0";
                    break;

                case 'E':
                case 'G':
                    rackMlfb = hasHeating ? "6ES7390-1AJ30-0AA0" : "6ES7390-1AJ85-0AA0";
                    break;
                case 'K':
                case 'M':
                    rackMlfb = "6ES7390-1AJ30-0AA0";
                    break;

                case 'V':
                case 'U':
                    rackMlfb = $"6ES7390-1AJ85-0AA0";
                    break;
            }
            return rackMlfb;
        }

        /// <summary>
        /// This rule will be executed when a Device was selected.
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            foreach (var result in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = result.Item1;
                var deviceGraph = result.Item2;

                var deviceFamily = ProductService.GetDeviceFamily(device.DeviceTypeId);
                var deviceType = SolutionFactory.CreateDeviceType(device.DeviceTypeId, deviceFamily);
                // A missing calculation service aborts the whole rule, not just this device.
                var calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);
                if (null == calculationService)
                {
                    throw new RuleException(this, "calculation service is null.");
                }

                foreach (var rack in deviceGraph.GetRacks(device))
                {
                    if ("Auto" == rack.Properties.GetKeyValue("RackLength") as string)
                    {
                        // search shortest possible rack
                        var rackLength =
                            calculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device,
                                deviceGraph);
                        var rackMlfbs = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType);
                        rackMlfbs = FilterRacksForHousing(device, deviceGraph, rackMlfbs);
                        // The computed width is converted to metres before the candidates are
                        // compared.
                        RuleHelper.SetToShortestPossibleRack(rack, rackMlfbs,
                            rackLength.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rack.Properties.GetKeyValue("RackLength") as string))
                    {
                        // Stores the article's width as a millimetre string, which a later run
                        // reads back through the else branch.
                        rack.Properties.Add("RackLength",
                            ProductService.GetArticlePropertyValue(rack.Mlfb, "Width")
                                .AsUnit(Unit.MilliMeter)
                                .AsString()
                            );
                    }
                    else
                    {
                        //SP-228 set specific rack to device
                        var rackLength = ValueWithUnit.Create(
                            rack.Properties.GetKeyValue("RackLength") as string,
                            Unit.MilliMeter);
                        var rackMlfb =
                            ProductService.GetArticlesByProperties(deviceType.Name, "Rack", EditionsFilterMode.ExactUnlimited,
                                new Dictionary<string, ValueWithUnit>() {{"Width", rackLength}}).FirstOrDefault();

                        // The rack is switched only when an article with exactly that width exists
                        // and differs from the current one; otherwise it is kept.
                        if (!string.IsNullOrEmpty(rackMlfb) && rackMlfb != rack.Mlfb)
                        {
                            rack.Mlfb = rackMlfb;
                        }
                    }
                }
            }

            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        /// <summary>
        /// This rule is calculably, when a RackExistsFact or a RulePassedFact for AdaptDoRelayModuleAutoRule exists.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Either fact is enough to allow the rule to run.
            if (!FactLocator.Resolve<IRackExistsFact>(this).Any() &&
                 !FactLocator.Resolve<IRulePassedFact<AdaptDoRelayModuleAutoRule>>(this).Any())
            {
                return false;
            }

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
