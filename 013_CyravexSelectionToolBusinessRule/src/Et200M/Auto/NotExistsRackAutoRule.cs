/*
 * Ensures each ET200_M device has racks with slots. A device without racks gets a new rack in the
 * global solution graph, with RackLength set to "Auto" and a fixed set of slot names, while
 * existing racks without slots only get the slots. The device subgraph is replaced only when
 * something was added, and a rack-exists fact and a rule-passed fact are inserted at the end of
 * every run.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    /// Wenn kein Rack im Device existiert, dann ein neues einfügen.
    /// </summary>
    public class NotExistsRackAutoRule
        : BaseDeviceAutoRule
    {
        #region Constructors and Destructors
        public NotExistsRackAutoRule()
        {
            RuleType = "Auto";
        }
        #endregion

        #region Private Members
        /// <summary>
        /// "Auto" is the RackLength value that MustChangedRackLengthAutoRule answers by choosing
        /// the shortest rack for the calculated module width.
        /// </summary>
        private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device, bool activeBackplaneBus)
        {
            // Standard-Rack, die Länge wird automatisch ermittelt
            var referenceNumber = "6ES7390-1AB60-0AA0";

            // wird der aktive Rückwandbus genutzt, wird der spezielle Rack benötigt.
            if (activeBackplaneBus)
            {
                referenceNumber = "6ES7195-1GA00-0XA0";
            }

            var rack = solutionGraph.CreateRack(device, referenceNumber);
            rack.Properties.Add("RackLength", "Auto");

            CreateSlots(solutionGraph, rack);

            return rack;
        }

        /// <summary>
        /// Leaves any rack that already has slots alone; returns true only if new slots were
        /// created, which Then uses to decide whether to replace the subgraph.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            var rackSlots = solutionGraph.GetSlots(rack);
            if (rackSlots.Any())
            {
                return false;
            }

            var notPluggedSlotNames = Cyravex.Business.SelectionTool.Specific.IoSystems.M.Helper.CreateSlotNames(false, false, 12);
            return solutionGraph.CreateSlots(rack, notPluggedSlotNames).Any() ? true : false;
        }
        #endregion

        #region Protected Members

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }
        #endregion

        #region Public Members

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                throw new System.NullReferenceException("solutionGraph");
            }

            foreach (var whenResult in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(whenResult);

                var activeBackplaneBusStr = device.GetProperty("ActiveBackplaneBus") as string; 
                var activeBackplaneBus = false;
                if (!string.IsNullOrEmpty(activeBackplaneBusStr))
                {
                    // TryParse ignores case; missing or invalid values mean no active bus, so the
                    // standard rack article is used.
                    bool.TryParse(activeBackplaneBusStr, out activeBackplaneBus);
                }

                // Racks are read from the device graph but created and filled in the global
                // solution graph.
                var racks = whenResult.GetRacks(device).ToList();
                if (!racks.Any())
                {
                    CreateNewRack(solutionGraph, device, activeBackplaneBus);
                    RuleHelper.ReplaceDeviceSubGraph(whenResult, device, this, solutionGraph, FactLocator);
                }
                else
                {
                    // Set if any rack received slots, so a single subgraph replacement covers all
                    // racks of the device.
                    var modified = false;
                    foreach (var rack in racks)
                    {
                        if (CreateSlots(solutionGraph, rack))
                        {
                            modified = true;
                        }
                    }

                    if (modified)
                    {
                        RuleHelper.ReplaceDeviceSubGraph(whenResult, device, this, solutionGraph, FactLocator);
                    }
                }
            }

            // Inserted unconditionally, which lets ActionOnRedundantInterfaceModuleAutoRule, whose
            // When requires a rack-exists fact, run afterward.
            FactLocator.Insert(new RackExistsFact() , this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // No fact precondition here, unlike the other two rules: only the ET200_M device type
            // filter applies.
            return IterateDevices(d => d.DeviceTypeId == "ET200_M");
        }
        #endregion
    }
}
