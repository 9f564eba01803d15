/*
 * Flags sizer drive system projects whose SizerStatus property is false. When first lets the base
 * rule decide, then passes IterateDevices a filter on the SizerDriveSystemProject device type.
 * OnDeviceSelected adds at most one violation for each device graph it receives.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.DriveTechnology
{
    /// <summary>
    /// Warns about a sizer project device whose "SizerStatus" does not report the sizer
    /// configuration as completed.
    /// </summary>
    public class SizerCompletedRule : PureBaseDeviceRule
    {
        public SizerCompletedRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A missing device is skipped, and a true SizerStatus counts as completed.
            if (null == device || device.GetBooleanPropery(GraphProperties.Project.SizerStatus))
            {
                return;
            }

            // The device name is the only involved object.
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name }
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.DriveTechnology.SizerDriveSystemProject == d.DeviceTypeId);
        }
    }
}
