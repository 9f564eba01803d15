/*
 * Reports an error when an S7_1500 device has motion enabled and a CPU plugged, and uses absolute
 * synchronization or cam discs, but no technology CPU is plugged. The device name is attached to
 * the violation. The device and its graph are then retracted from the fact store.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.Motion;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    public class MotionFeaturesOnlyForTCpuRule : BaseDeviceRuleS71500
    {
        public MotionFeaturesOnlyForTCpuRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (!MotionCalculationHelper.IsMotionEnabled(device))
            {
                return;
            }

            if (!MotionCalculationHelper.IsCpuPlugged(ProductService, SolutionGraph, device))
            {
                return;
            }

            // Both feature flags are computed before the technology-CPU check, which decides the
            // outcome together with them.
            var hasSyncFunctionality = MotionCalculationHelper.IsDeviceSynchronizationFunctionalityAbsolute(device);
            var usesCamDiscs = UseCamDiscs(device);

            var isTechnologyCpuPlugged = MotionCalculationHelper.IsTechnologyCpuPlugged(ProductService, SolutionGraph, device);
            // The rule returns without a violation when neither feature is used, or when a
            // technology CPU is present. For example, sync=false with cams=true and no technology
            // CPU raises the error, while the same inputs with a technology CPU do not.
            if (!(hasSyncFunctionality || usesCamDiscs) || isTechnologyCpuPlugged)
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name }
            });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// A null cam-disc count, or a count equal to 0 with unit Number, means no cam discs. Any
        /// other value, such as 4, counts as using them.
        /// </summary>
        private static bool UseCamDiscs(Device device)
        {
            var camDiscCount = MotionCalculationHelper.GetCamDiscNumber(device);
            if (camDiscCount.IsNull || camDiscCount == ValueWithUnit.Create(0, Unit.Number))
            {
                return false;
            }
            return true;
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
