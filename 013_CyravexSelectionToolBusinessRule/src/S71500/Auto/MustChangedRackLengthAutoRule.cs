/*
 * Sets the rack article of each S7-1500 device to fit its rack length setting. OnDeviceSelected
 * records each matching device with its graph as a constraint. Then walks those pairs. If the
 * device goes into a 19 inch cabinet, it forces one fixed rack article. Otherwise it resolves each
 * rack from its RackLength property. At the end it inserts the passed fact that the S7-1500
 * AllAutoRulesCompletedRule requires.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    /// adjust the racks to the rack length
    /// </summary>
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// set a constraint for the selected device
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            // The device and its graph are stored together because Then needs both and only gets
            // back the When result objects.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        /// <summary>
        /// set the 19 inch rack if the device is installed in 19inch cabinet, otherwise adjust the racks to the rack length
        /// </summary>
        public override void Then()
        {
            base.Then();

            foreach (var deviceTuple in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = deviceTuple.Item1;
                var deviceGraph = deviceTuple.Item2;

                // A RuleException here leaves the loop before the passed fact is inserted.
                if (device == null)
                {
                    throw new RuleException(this, "Device ist null");
                }

                // The property is stored as a string; a missing, empty or non-boolean value leaves
                // the flag false, because TryParse outputs false on failure.
                var inInstallInto19InchCabinet = device.Properties.GetKeyValue(DeviceProperties.Keys.InsertInto19InchCabinet) as string;

                var insertInto19InchCabinet = false;

                if (!string.IsNullOrEmpty(inInstallInto19InchCabinet))
                {
                    bool.TryParse(inInstallInto19InchCabinet, out insertInto19InchCabinet);
                }

                // In the cabinet case the RackLength property is ignored, and every rack of the
                // device gets the same fixed article number.
                if (insertInto19InchCabinet)
                {
                    foreach (var rack in deviceGraph.GetRacks(device))
                    {
                        if (rack.Mlfb != "6ES7590-1AE80-0AA0")
                            rack.Mlfb = "6ES7590-1AE80-0AA0";
                    }
                }
                else
                {
                    // A fresh S1500 controller device type is built here to look up the
                    // calculation service and the rack articles for that type.
                    var deviceFamily = SolutionFactory.CreateDeviceFamily(DeviceFamilies.Controller);
                    var deviceType = SolutionFactory.CreateDeviceType(DeviceTypes.Controller.S1500, deviceFamily);
                    var calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);

                    if (calculationService == null)
                    {
                        throw new RuleException(this, "calculation service is null.");
                    }

                    var racksToWorkWith = deviceGraph.GetRacks(device);

                    foreach (var rack in racksToWorkWith)
                    {
                        var rackLengthProperty = rack.Properties.GetKeyValue(ArticleProperties.Keys.RackLength) as string;
                        // "Auto" means the length follows the content: the rack width is
                        // calculated, then converted to meters, and the shortest possible rack for
                        // that width is chosen.
                        if (rackLengthProperty == ArticleProperties.Values.RackLength.Auto)
                        {
                            var rackWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);
                            var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType); 

                            RuleHelper.SetToShortestPossibleRack(rack,possibleRacks, rackWidth.AsUnit(Unit.Meter).AsDouble());
                        }
                        else if (string.IsNullOrEmpty(rackLengthProperty))
                        {
                            // With no length set, the rack article is kept, and its catalogue
                            // width in millimeters is written back as the RackLength property.
                            rack.Properties.Add(ArticleProperties.Keys.RackLength, ProductService.GetArticlePropertyValue(rack.Mlfb, ArticleProperties.Keys.Width).AsUnit(Unit.MilliMeter).AsString());
                        }
                        else
                        {
                            // An explicit length is read as millimeters and compared with the
                            // Width of each rack article for the S1500 type. The first article
                            // whose width matches becomes the candidate.
                            var articles = ProductService.GetArticlesForDeviceType(deviceType.Name).ToList();
                            var rackArticlesForDeviceType = articles.Where(article => ProductService.IsMemberOfArticleGroup(article, "Rack"));

                            var rackLengthPropertyValueWithUnit = ValueWithUnit.Create(rackLengthProperty, Unit.MilliMeter);
                            var newMlfbForMaxSize = rackArticlesForDeviceType.FirstOrDefault(ra => ProductService.GetArticlePropertyValue(ra, ArticleProperties.Keys.Width) == rackLengthPropertyValueWithUnit);
                            // If no rack article has that width, or the match is the current
                            // article, the rack is left as it is.
                            if (!string.IsNullOrEmpty(newMlfbForMaxSize) && newMlfbForMaxSize != rack.Mlfb)
                            {
                                rack.Mlfb = newMlfbForMaxSize;
                            }
                        }
                    }
                }
            }

            // The fact is inserted even when no tuples were collected.
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        /// <summary> Is called after passing the WhenPart (before the Then) to check if the rule is applicable.</summary>
        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            return IterateDevices(d => DeviceTypes.Controller.S1500 == d.DeviceTypeId);
        }
    }
}
