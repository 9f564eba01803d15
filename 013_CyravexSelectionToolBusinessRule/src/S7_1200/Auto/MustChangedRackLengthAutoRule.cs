/*
 * Aligns each S7_1200 rack's article with its RackLength property. OnDeviceSelected queues a
 * device and device-graph tuple for each matched device. Then handles every rack by its RackLength
 * value. For Auto, it passes the calculated rack width in metres and the possible racks to
 * SetToShortestPossibleRack. For an empty value, it stores the current article's width in
 * millimetres. Any other value is read as millimetres and used to look up a rack article. Finally
 * it inserts a rack-exists fact and its passed fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
    public class MustChangedRackLengthAutoRule : BaseDeviceAutoRule
    {
        public MustChangedRackLengthAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            
            if(null == device)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device,deviceGraph), this));
        }

        public override void Then()
        {
            base.Then();

            foreach (Tuple <Device, ISolutionGraph> item in GetWhenResultObjects<Tuple<Device, ISolutionGraph>>())
            {
                var device = item.Item1;
                var deviceGraph = item.Item2;

                if (device == null)
                {
                    throw new RuleException(this,"Device ist null");
                }

                // A new Controller family and S7_1200 device type are built only to look up the
                // calculation service and the possible rack articles.
                var family = SolutionFactory.CreateDeviceFamily("Controller");

                var deviceType = SolutionFactory.CreateDeviceType("S7_1200", family);

                ICalculationService calculationService = CalculationServiceLocator.GetCalculationService(deviceType, ProductService);

                // A missing calculation service aborts the whole rule, including the facts
                // inserted at the end.
                if (null == calculationService)
                {
                    throw new RuleException(this, "calculation service is null.");
                }

                foreach (var rack in deviceGraph.GetRacks(device))
                {
                    // A missing or non-string property yields null here and takes the empty
                    // branch.
                    var rackLength = rack.Properties.GetKeyValue("RackLength") as string;
                    
                    if(rackLength == "Auto")
                    {
                        ValueWithUnit rackWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);
                        
                        Dictionary<string, double> possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, deviceType, false, true);
                        
                        RuleHelper.SetToShortestPossibleRack(rack, possibleRacks, rackWidth.AsUnit(Unit.Meter).AsDouble());
                    }
                    else if (string.IsNullOrEmpty(rackLength))
                    {
                        // Only records the current width as RackLength. The rack article itself is
                        // left unchanged.
                        rack.Properties.Add("RackLength", ProductService.GetArticlePropertyValue(rack.Mlfb, "Width").AsUnit(Unit.MilliMeter).AsString());
                    }
                    else
                    {
                        // E.g. a RackLength of 160 is read as 160 mm, and the first Rack article
                        // found for that Width becomes the candidate.
                        ValueWithUnit rackWidth = ValueWithUnit.Create(rackLength, Unit.MilliMeter);

                        var mlfb = ProductService.GetArticlesByProperties(deviceType.Name, "Rack", EditionsFilterMode.NoEditionsFilter,
                            new Dictionary<string, ValueWithUnit> { { "Width", rackWidth } })
                            .FirstOrDefault();

                        // If no article matches, or the match is already the current one, the rack
                        // keeps its article.
                        if (string.IsNullOrEmpty(mlfb) == false && mlfb != rack.Mlfb)
                        {
                            rack.Mlfb = mlfb;
                        }
                    }


                }
                
            }

            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<MustChangedRackLengthAutoRule>(), this);            
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }
            
            return IterateDevices(d => "S7_1200" == d.DeviceTypeId);
        }
    }
}
