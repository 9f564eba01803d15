/*
 * For each SIPLUS_HCS4300 device that has no rack, this rule creates one in the global solution
 * graph and fills it with named slots. OnDeviceSelected records every matching device graph
 * without filtering. Then creates a rack only for devices that have none, gives it slots through
 * CreateSlotNames, and passes the device to RuleHelper.ReplaceDeviceSubGraph. RackExistsFact and
 * the pass fact are inserted after the loop, even when no rack had to be created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class NotExistsRackAutoRule : PureBaseDeviceRule
    {
        /// <summary>
        /// This is the slot count used when the rack article has no SlotCount property value.
        /// </summary>
        private const int DefaultSlotQuantity = 26;
        
        private const string Cim = "CIM";
        private const string Pom = "POM";
        
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }

        private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            // The first rack article listed for the device type is used. The new rack is not
            // ordered: its proposed order quantity is 0 and IsOrder is false. It is tagged with
            // RackLength "Auto".
            var rackMlfb = Mlfbs.GetRacksForDeviceType(
                device.DeviceTypeId,
                ProductService).FirstOrDefault();
            
            var rack = solutionGraph.CreateRack(device, rackMlfb);

            rack.ProposedOrderQuantity = 0;
            rack.IsOrder = false;
            
            rack.Properties.Add("RackLength", "Auto");

            return rack;
        }

        /// <summary>
        /// The first two slots are CIM slots and the rest are POM slots numbered from 1. With the
        /// default of 26 slots, the names are CIM_0 and CIM_1, then POM_1 through POM_24, so index
        /// 2 becomes POM_1.
        /// </summary>
        private IEnumerable<string> CreateSlotNames(IArticle rack)
        {
            var slotCount = GetSlotCount(rack);

            for (var i = 0; i < slotCount; i++)
            {
                if (i == 0 || i == 1)
                {
                    yield return $"{Cim}_{i}";
                }
                else
                {
                    var powerBitNumber = i - 1;
                    yield return $"{Pom}_{powerBitNumber}";
                }
            }
        }

        private void CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            // If the rack already has slots, none are added, so existing slot assignments are not
            // overwritten.
            var hasOldSlots = solutionGraph.GetSlots(rack).ToList().Any();

            if (hasOldSlots)
            {
                return;
            }
            
            solutionGraph.CreateSlots(rack, CreateSlotNames(rack));
        }

        private int GetSlotCount(IArticle rack)
        {
            var value = ProductService.GetArticlePropertyValue(rack.Mlfb, "SlotCount");

            if (!value.IsNull)
            {
                return value.AsInt();
            }

            return DefaultSlotQuantity;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();
            
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            
            if (null == solutionGraph)
            {
                // Then cannot work without the global graph, so it stops here with an explicit
                // exception.
                throw new NullReferenceException("solutionGraph");
            }
            
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var racks = deviceGraph.GetRacks(device).ToList();

                // A device that already has at least one rack is left unchanged.
                if (racks.Any())
                {
                    continue;
                }
                
                var newRack = CreateNewRack(solutionGraph, device);
                CreateSlots(solutionGraph, newRack);
                
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
            
            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
