/*
 * Keeps the failsafe-type property of S7_300 devices consistent with their failsafe setting. When
 * hands an S7_300 filter to IterateDevices. OnDeviceSelected records a per-device action in
 * WhenResults. Then reads those results back, applies the actions, and inserts a passed fact that
 * AllAutoRulesCompletedRule waits for.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Passt den Fehlersicher-Typ an, falls keiner gesetzt ist, aber Fehlersicher gesetzt wurde.
    /// </summary>
    public class AdaptFailsafeTypeAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// These are action markers stored as the third element of each when-result, and Then
        /// switches on them, so the values must match its case labels. Sil2 is also the value
        /// written to the property.
        /// </summary>
        private const string EmptyType = "EmptyType";
        private const string Sil2 = "Sil2";

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AdaptFailsafeTypeAutoRule()
        {
            this.RuleType = Cyravex.Business.Rules.RuleTypes.Auto;
        }

        /// <summary>
        /// OnDeviceSelected bestimmt die Devices für welche die Regel anwendbar ist.
        /// </summary>
        /// <param name="deviceGraph">aktueller Graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = this.GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // A device whose failsafe value is null, empty or not a string is left unchanged.
            var failsafe = device.Properties.GetKeyValue(DeviceProperties.Keys.Failsafe) as string;
            if (string.IsNullOrEmpty(failsafe))
            {
                return;
            }

            var failsafeType = device.Properties.GetKeyValue(DeviceProperties.Keys.FailsafeType) as string;

            // Only two combinations queue an action. "Standard" with a type set queues EmptyType
            // (removal), and "StandardAndFailsafe" with no type queues Sil2. Anything else, such
            // as "Standard" with no type, queues nothing.
            if (failsafe == "Standard" && !string.IsNullOrEmpty(failsafeType))
            {
                this.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, EmptyType }, this));
            }
            else if(failsafe == "StandardAndFailsafe" && string.IsNullOrEmpty(failsafeType))
            {
                this.WhenResults.Add(new RuleConstraint( new object[] {deviceGraph, device, Sil2}, this));
            }
        }

        /// <summary>
        /// Then-Part vor den Bauteiländerungen
        /// </summary>
        public override void Then()
        {
            base.Then();

            // Each queued result is the object array of graph, device and action built in
            // OnDeviceSelected; arrays of any other length are skipped.
            foreach (object[] whenResultObject in GetWhenResultObjects<object[]>())
            {
                if (whenResultObject.Length == 3)
                {
                    ISolutionGraph deviceGraph = whenResultObject[0] as ISolutionGraph;
                    var device = whenResultObject[1] as Device;
                    // This is a hard cast, so a non-string third element throws instead of being
                    // skipped.
                    var failSafeaction = (string)whenResultObject[2];
                    if (null == deviceGraph || null == device || string.IsNullOrEmpty(failSafeaction))
                    {
                        continue;
                    }

                    switch (failSafeaction)
                    {
                        case EmptyType:
                            device.Properties.Remove(DeviceProperties.Keys.FailsafeType);
                            break;
                        case Sil2:
                            device.Properties.SetKeyValue(DeviceProperties.Keys.FailsafeType, Sil2);
                            break;
                        default:
                            break;
                    }
                }
            }

            // The fact is inserted even when no action was queued, so completion does not depend
            // on any device changing.
            this.FactLocator.Insert(new RulePassedFact<AdaptFailsafeTypeAutoRule>(), this);
        }

        /// <summary>
        /// When-Part
        /// </summary>
        /// <returns>When-Part-Ergebnis</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }
    }
}
