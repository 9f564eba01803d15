/*
 * Adjusts the rack articles of SitopPsu8600 devices. When collects a (device, graph) pair for each
 * selected device, and Then works through every pair. If the device property
 * InsertInto19InchCabinet parses as true, every rack gets one fixed article number. Otherwise,
 * each rack whose article does not belong to the ET200_AL device type gets its length resolved
 * from RackLength: it is calculated and snapped to the shortest fitting rack when set to Auto,
 * filled from the article's Width when empty, or used to look up a rack article of that width. A
 * RackExistsFact and this rule's passed fact are inserted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;
using Cyravex.SelectionTool.Business.Filters;

namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto
{
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A graph without a resolvable device adds no when result, so Then never sees it.
            if (null == device) 
                return;

            // The tuple keeps each device together with its own graph, because Then reads both
            // back through GetWhenResultObjects.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        public override void Then()
        {
            base.Then();

            // Set the rack size to 19 zoll when the option is checked
            foreach (Tuple<Device, ISolutionGraph> whenResult in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = whenResult.Item1;
                var solutionGraph = whenResult.Item2;

                // 19 Zoll verbauen?
                string userChoice = device.Properties.GetKeyValue(
                    "InsertInto19InchCabinet")
                    as string;
                // Starts as false. An empty value, or one that bool.TryParse rejects (for example
                // "yes"), leaves it false and sends the device into the rack length branch.
                bool userInsertInto19Inchcabinet = false;
                if (!string.IsNullOrEmpty(userChoice))
                {
                    bool.TryParse(userChoice, out userInsertInto19Inchcabinet);
                }

                if (userInsertInto19Inchcabinet)
                {
                    foreach (var rack in solutionGraph.GetRacks(device, false))
                    {
                        // Assigns only when the article differs, so racks that already match are
                        // left untouched.
                        if (rack.Mlfb != "6ES7590-1AE80-0AA0")
                            rack.Mlfb = "6ES7590-1AE80-0AA0";
                    }
                }
                else
                {
                    // These family and type objects serve to locate the calculation service, to
                    // fetch the possible racks and to supply the device type name for the article
                    // lookup below.
                    var psu = SolutionFactory.CreateDeviceFamily("PowerSupplies");
                    var psu8600 = SolutionFactory.CreateDeviceType("SitopPsu8600", psu);
                    var calculationService = CalculationServiceLocator.GetCalculationService(psu8600, ProductService);
                    // This throws for every device that reaches this branch, even when none of its
                    // racks has RackLength set to Auto.
                    if (null == calculationService)
                        throw new RuleException(this, "calculation service is null.");

                    // exclude racks based on ET200AL
                    foreach (
                        var rack in solutionGraph.GetRacks(device, false).Where(
                            ra => ProductService.GetDeviceTypesForArticle(ra.Mlfb, EditionsFilterMode.None).All((DeviceType dt) => dt.Name != "ET200_AL")))
                    {

                        // RackLength = Auto? Then calculate the required length and take the shortest fitting rack
                        if (rack.Properties.GetKeyValue(ArticleProperties.Keys.RackLength) as string == ArticleProperties.Values.RackLength.Auto)
                        {
                            // Calculate rack length temporary
                            var rackLength = calculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width",
                                device, solutionGraph);
                            // Fetch all temporary possible racks, because one of them will be taken
                            var tempPossibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, psu8600, false, true);
                            // Get the shortest rack where the length is greater than the calculated one
                            RuleHelper.SetToShortestPossibleRack(rack,
                                tempPossibleRacks,
                                rackLength.AsUnit(Unit.Meter).AsDouble());
                        }
                        // RackLength undefined? Then take the width of the current rack as rack length
                        else if (string.IsNullOrEmpty(rack.Properties.GetKeyValue(ArticleProperties.Keys.RackLength) as string))
                        {
                            // Stores the article's Width in millimetres as a string, so a later
                            // pass over this rack finds a non-empty RackLength and takes the
                            // lookup branch.
                            rack.Properties.Add(ArticleProperties.Keys.RackLength,
                                ProductService.GetArticlePropertyValue(rack.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString());
                        }
                        else
                        {
                            // Look for rack with right rack length
                            var rackLength = ValueWithUnit.Create(
                                rack.Properties.GetKeyValue(ArticleProperties.Keys.RackLength) as string, Unit.MilliMeter);
                            // The stored length is read as millimetres (a stored "600" becomes 600
                            // mm) and matched against the Width property of the rack articles.
                            var filterCriteria = new Dictionary<string, ValueWithUnit>() { { "Width", rackLength } };
                            // Searches the rack articles of the SitopPsu8600 device type across
                            // all editions.
                            var racksWithCorrectLength = ProductService.GetArticlesByProperties(psu8600.Name, "Rack", EditionsFilterMode.All, filterCriteria);
                            var rackMlfb = racksWithCorrectLength.FirstOrDefault();
                            // The first match wins. When no article has that width, or the match
                            // is already the rack's article, the rack keeps its current article.
                            if (!string.IsNullOrEmpty(rackMlfb) && rackMlfb != rack.Mlfb)
                            {
                                rack.Mlfb = rackMlfb;
                            }
                        }
                    }
                }
            }

            // Both facts are inserted after the loop, whichever branch each rack took.
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            
            // The filter limits the rule to devices whose type id is SitopPsu8600.
            return IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId);
        }
    }
}
