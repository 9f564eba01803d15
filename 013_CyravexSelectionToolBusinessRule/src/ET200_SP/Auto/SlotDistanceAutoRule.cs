/*
 * Sets the SlotDistance property of each extension rack on ET200_SP devices to
 * DefaultSlotDistance. For each device graph, OnDeviceSelected finds the racks whose value is
 * missing, unparseable or different. It stores the graph, its device and that rack list as one
 * three-item constraint. Then reads each constraint back, sets the property on the listed racks
 * and rebuilds the device subgraph in the global solution graph when anything changed; it always
 * inserts this rule's passed fact, which AllAutoRulesCompletedRule requires.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class SlotDistanceAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Target value written to each extension rack; racks that already hold it are left out of
        /// the constraint.
        /// </summary>
        public const double DefaultSlotDistance = 50;

        /// <summary>
        /// Wird aufgerufen, wenn ein neuer Auswahlgraph gewählt wird.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph)
            {
                return;
            }

            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            //Alle Racks als Liste nehmen
            var racks = deviceGraph.GetRacks(device, false).ToList();

            bool check(Rack item)
            {
                // Only racks whose RackType is exactly "Extension" are checked; other racks keep
                // their slot distance.
                return "Extension" == item.RackType;
            }

            //Alle aktuellen Extension-Racks
            var racksGroup = racks.Where(check).ToList();

            //Alle Extension-Racks, deren Abstand geändert werden muss.
            var changedSlotDistance = new System.Collections.Generic.List<Rack>();
            //Es müssen alle Racks, deren Slotdistance nicht der Vorgabe entsprechen oder die Property ist nicht vorhanden sind, aufgenommen
            foreach (var item in racksGroup)
            {
                var slotDistanceObj = item.GetProperty("SlotDistance");
                if (null == slotDistanceObj)
                {
                    changedSlotDistance.Add(item);
                    continue;
                }

                // A stored value that does not parse as a double, such as "abc", is treated like a
                // missing one and queued for reset.
                if (!double.TryParse(slotDistanceObj.ToString(), out double slotDistanceDouble))
                {
                    changedSlotDistance.Add(item);
                    continue;
                }

                // Comparing with double.Epsilon amounts to exact equality: 50 is skipped, while
                // 50.5 (difference 0.5) or 49 is queued.
                if (Math.Abs(slotDistanceDouble - (DefaultSlotDistance)) > double.Epsilon)
                {
                    changedSlotDistance.Add(item);
                    continue;
                }
            }

            // No constraint is added when every extension rack already matches, so Then changes
            // nothing for this graph.
            if (!changedSlotDistance.Any())
            {
                return;
            }

            // The array order (graph, device, racks) must match the length and type checks in
            // Then; the List<Rack> matches its IList<Rack> pattern.
            base.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, changedSlotDistance }, this));
        }

        /// <summary>
        /// Wird aufgerufen, wenn das Ereignis, auf welches diese Regel reagiert, eingetreten ist.
        /// </summary>
        public override void Then()
        {
            base.Then();
            ISolutionGraph solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (object[] whenResult in GetWhenResultObjects<object[]>())
            {
                if (whenResult.Length == 3)
                {
                    //Graph auswählen, welche sich seit Auswahlbeginn verändert hat
                    if (whenResult[0] is ISolutionGraph deviceGraph && (whenResult[1] is Device device && whenResult[2] is IList<Rack> extensionRacks))
                    {
                        var changed = false;

                        foreach (var extensionRack in extensionRacks)
                        {
                            if (null == extensionRack)
                            {
                                continue;
                            }

                            //Extension-Rack anpassen
                            extensionRack.SetProperty("SlotDistance", DefaultSlotDistance, true);
                            // Set for each non-null rack without checking its current value again.
                            changed = true;
                        }

                        if (changed)
                        {
                            // Called once per device after all its racks are updated, not once per
                            // rack.
                            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
                        }
                    }
                }
            }

            // Inserted even when no constraint matched, so devices that needed no change do not
            // block AllAutoRulesCompletedRule.
            this.FactLocator.Insert(new RulePassedFact<SlotDistanceAutoRule>(), this);
        }

        /// <summary>
        /// Wird aufgerufen, bevor die Regel ausgeführt wird.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
