/*
 * Brings a device's FailsafeType property into line with its Failsafe property, in two phases.
 * When filters devices by DeviceTypeId through IterateDevices. OnDeviceSelected checks a device
 * and, if a change is needed, queues a three-element object array in WhenResults: device graph,
 * device and action marker. Then reads those arrays back, applies each marker and inserts a
 * RulePassedFact for this rule, which AllAutoRulesCompletedRule waits for.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    public class AdaptFailsafeTypeAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Action markers passed from OnDeviceSelected to Then. EmptyType is never stored on the
        /// device and only selects removal of FailsafeType, while ProfiSafe is both a marker and
        /// the value written.
        /// </summary>
        private const string EmptyType = "EmptyType";
        private const string ProfiSafe = "ProfiSafe";

        public AdaptFailsafeTypeAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var failsafeProperty = device.Properties.GetKeyValue("Failsafe") as string;
            // A missing or empty Failsafe leaves the device untouched and queues no constraint.
            if (string.IsNullOrEmpty(failsafeProperty))
            {
                return;
            }

            var failsafeTypeProperty = device.Properties.GetKeyValue("FailsafeType") as string;

            // Only two cases act. Standard with any FailsafeType set, such as ProfiSafe, queues
            // EmptyType so the property is removed. StandardAndFailsafe with no FailsafeType
            // queues ProfiSafe so it is added. Anything else, such as Standard with no type,
            // queues nothing.
            switch (failsafeProperty)
            {
                case "Standard":
                    if (!string.IsNullOrEmpty(failsafeTypeProperty))
                    {
                        WhenResults.Add(
                            new RuleConstraint(
                                new object[]
                                {
                                    deviceGraph,
                                    device,
                                    EmptyType
                                }, this));
                    }
                    break;
                case "StandardAndFailsafe":
                    if (string.IsNullOrEmpty(failsafeTypeProperty))
                    {
                        WhenResults.Add(
                            new RuleConstraint(
                                new object[]
                                {
                                    deviceGraph,
                                    device,
                                    ProfiSafe
                                }, this));
                    }
                    break;
                default:
                    break;
            }
        }

        public override void Then()
        {
            base.Then();

            foreach (var whenResultArray in GetWhenResultObjects<object[]>())
            {
                // Arrays of any other length are skipped silently. The indexes below depend on the
                // order graph, device, marker that OnDeviceSelected builds.
                if (3 == whenResultArray.Length)
                {
                    var deviceGraph = whenResultArray[0] as ISolutionGraph;
                    var device = whenResultArray[1] as Device;
                    // A direct cast rather than as, so a non-string third element throws here
                    // instead of being skipped.
                    var action = (string)whenResultArray[2];
                    if (null != deviceGraph && null != device && !string.IsNullOrEmpty(action))
                    {
                        switch (action)
                        {
                            case EmptyType:
                                device.Properties.Remove("FailsafeType");
                                break;
                            case ProfiSafe:
                                device.Properties.SetKeyValue("FailsafeType", ProfiSafe);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // Inserted even when nothing was queued, so the completion rule is unblocked whether
            // or not anything changed.
            FactLocator.Insert(new RulePassedFact<AdaptFailsafeTypeAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }

}
