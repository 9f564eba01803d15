using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.DriveTechnology
{
    /// <summary>
    /// Warns about a drive or motor device whose "IsDtCompleted" property says its configuration
    /// was not completed. Devices without the property are not checked, as in
    /// <see cref="Auto.SetOrderPropertyByDeviceAutoRule"/>.
    /// </summary>
    public class DeviceConfiguredCorrectlyRule : PureBaseDeviceRule
    {
        public DeviceConfiguredCorrectlyRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var isDtCompletedValue = null == device ? null : device.GetProperty("IsDtCompleted");
            if (null == isDtCompletedValue)
            {
                return;
            }

            bool isDtCompleted;
            // A value that does not parse counts as not completed.
            if (bool.TryParse(isDtCompletedValue.ToString(), out isDtCompleted) && isDtCompleted)
            {
                return;
            }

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

            return IterateDevices(d => d.DeviceTypeId == "Drives" || d.DeviceTypeId == "Motors");
        }
    }
}
