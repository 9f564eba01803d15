/*
 * Keeps the rack article numbers and RackLength properties of each selected ET200_SP device in
 * line with the device's settings. Then processes each device and graph pair stored by
 * OnDeviceSelected. When the InsertInto19InchCabinet property parses as true, every rack from
 * GetRacks(device, false) gets one fixed article number. Otherwise each non-ET200_AL rack is
 * handled by its RackLength: Auto fits the calculated module width, an empty value is filled from
 * the article's Width, and any other value selects a rack article of that width. RackExistsFact
 * and RulePassedFact are inserted afterwards.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;
using System;
using System.Linq;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";

        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
                return;

            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        public override void Then()
        {
            base.Then();

            foreach (var whenResult in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                Device device = whenResult.Item1;
                ISolutionGraph subGraph = whenResult.Item2;

                // A missing, empty or unparsable value leaves insertInto19inch false, so the
                // length-based branch runs.
                string insertInto19inchProp = device.Properties.GetKeyValue("InsertInto19InchCabinet") as string;
                bool insertInto19inch = false;
                if(!string.IsNullOrEmpty(insertInto19inchProp))
                    bool.TryParse(insertInto19inchProp, out insertInto19inch);

                if (insertInto19inch)
                {
                    foreach (Rack extension in subGraph.GetRacks(device, false))
                    {
                        if (extension.Mlfb != "6ES7590-1AE80-0AA0")
                            extension.Mlfb = "6ES7590-1AE80-0AA0";
                    }
                }
                else
                {
                    // The calculation service is looked up for a device type built from fixed
                    // family and type names rather than from the device itself. A missing service
                    // stops the rule with a RuleException.
                    DeviceFamily deviceFamily = SolutionFactory.CreateDeviceFamily("IoSystems");
                    DeviceType deviceType = SolutionFactory.CreateDeviceType("ET200_SP", deviceFamily);
                    ICalculationService calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);
                    if (null == calculationService)
                        throw new RuleException(this, "calculation service is null.");

                    // A rack is skipped if any device type of its article is named ET200_AL. An
                    // article with no device types passes the All check and is processed.
                    foreach (Rack extension in subGraph.GetRacks(device, false).Where(ra => ProductService.GetDeviceTypesForArticle(ra.Mlfb).All(dt => dt.Name != "ET200_AL")))
                    {
                        if (extension.Properties.GetKeyValue("RackLength") as string == "Auto")
                        {
                            // This is the width of the plugged modules. It is converted to metres
                            // and passed, together with the possible rack articles for the
                            // ET200_SP type, to SetToShortestPossibleRack.
                            ValueWithUnit moduleDimensions = calculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, subGraph);
                            var racks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, false);

                            RuleHelper.SetToShortestPossibleRack(extension, racks, moduleDimensions.AsUnit(Unit.Meter).AsDouble());
                        }
                        else if (string.IsNullOrEmpty(extension.Properties.GetKeyValue("RackLength") as string))
                        {
                            // The article's width is stored as a millimetre string. From then on
                            // the property is neither Auto nor empty, so later runs take the
                            // explicit-length branch.
                            extension.Properties.Add("RackLength", ProductService.GetArticlePropertyValue(extension.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString());
                        }
                        else
                        {
                            // The stored text is read as millimetres. The first rack article whose
                            // Width matches is used; if none matches, the current article number
                            // is kept.
                            ValueWithUnit rackLength = ValueWithUnit.Create(extension.Properties.GetKeyValue("RackLength") as string, Unit.MilliMeter);
                            string mlfb = ProductService.GetArticlesByProperties(deviceType.Name, "Rack", EditionsFilterMode.NoFilter, new System.Collections.Generic.Dictionary<string, ValueWithUnit> {{"Width", rackLength}}).FirstOrDefault();

                            if (!string.IsNullOrEmpty(mlfb) && mlfb != extension.Mlfb)
                            {
                                extension.Mlfb = mlfb;
                            }
                        }
                    }
                }

            }

            // This fact is inserted once per firing, however many racks were changed.
            FactLocator.Insert(new RackExistsFact(), this);

            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }

    
}
