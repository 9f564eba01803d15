/*
 * Auto rule that adds or removes one accessory per module, identified by the Mlfb constant,
 * following the device's ReferenceLabel property. Then() reads each queued device's modules from
 * the global solution graph. When the property's string form equals bool.TrueString, it adds the
 * accessory to modules lacking it; otherwise it removes the ones it created. Rule-created
 * accessories carry CreatedByAutoRule set to bool.TrueString, and both directions check this
 * marker, so accessories without it are neither counted nor removed. The device subgraph is
 * replaced only when something changed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Attributes;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

#endregion

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    [RuleEntry(Scope = RuleScope.Local, OrderInScope = 99)]
    public class ReferenceLabelAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Article number of the accessory this rule manages, compared by exact string equality.
        /// </summary>
        private const string Mlfb = "6ES7193-6LF30-0AW0";

        public ReferenceLabelAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Returns true if any module received a new accessory. A module is skipped only when
        /// deviceGraph already shows a marked accessory with this Mlfb on it. An unmarked accessory
        /// with the same Mlfb does not count, so one is still added.
        /// </summary>
        private bool AddReferenceLabels(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph,
            IEnumerable<Module> modules)
        {
            var itemsAdded = false;
            foreach (var module in modules)
            {
                var accessories = deviceGraph.GetAccessories(module);
                var accFound = false;
                // The loop only sets the flag, so one match or several has the same effect.
                foreach (var _ in accessories.Where(accessory => Mlfb == accessory.Mlfb &&
                                                              accessory.Properties.GetKeyValue("CreatedByAutoRule") as
                                                                  string ==
                                                              bool.TrueString))
                {
                    accFound = true;
                }
                if (accFound)
                {
                    continue;
                }

                // The accessory is created in the solution graph, while the check above read
                // deviceGraph.
                var referenceLabel = solutionGraph.CreateAccessory(module, Mlfb);
                referenceLabel.Properties.Add("CreatedByAutoRule", bool.TrueString);
                itemsAdded = true;
            }
            return itemsAdded;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// Removes from the solution graph every marked accessory with this Mlfb found on the
        /// modules in deviceGraph. It returns true if at least one was removed, and unmarked
        /// accessories remain.
        /// </summary>
        private bool RemoveReferenceLabels(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph,
            IEnumerable<Module> modules)
        {
            var itemsRemoved = false;
            foreach (var module in modules)
            {
                foreach (var accessory in deviceGraph.GetAccessories(module)
                    .Where(accessory => Mlfb == accessory.Mlfb &&
                                        accessory.Properties.GetKeyValue("CreatedByAutoRule") as string ==
                                        bool.TrueString))
                {
                    solutionGraph.Remove(accessory);
                    itemsRemoved = true;
                }
            }
            return itemsRemoved;
        }

        public override void Then()
        {
            base.Then();
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                if(null == device)
                {
                    throw new ArgumentException("missing device");
                }
                // Modules come from the global solution graph, not from deviceGraph.
                var modules = solutionGraph.GetModules(device, false);
                bool replaceDeviceSubGraph;
                var referenceLabelValue = device.GetProperty("ReferenceLabel");
                // A missing property, or any value other than bool.TrueString ("True"), leads to
                // removal.
                if (referenceLabelValue != null && referenceLabelValue.ToString() == bool.TrueString) {
                    replaceDeviceSubGraph = AddReferenceLabels(solutionGraph, deviceGraph, modules);
                }
                else {
                    replaceDeviceSubGraph = RemoveReferenceLabels(solutionGraph, deviceGraph, modules);
                }
                if (replaceDeviceSubGraph)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }
            FactLocator.Insert(new RulePassedFact<ReferenceLabelAutoRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
