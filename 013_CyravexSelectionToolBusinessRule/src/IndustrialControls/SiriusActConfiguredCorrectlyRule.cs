/*
 * Raises a warning for each selected SiriusActConfigurator device whose IsDtCompleted property
 * does not resolve to true, and passes the device name along as the involved object of the
 * violation.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    public class SiriusActConfiguredCorrectlyRule : PureBaseDeviceRule
    {
        public SiriusActConfiguredCorrectlyRule()
        {
              RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // Stays false when the property is missing, has another type, or is a string that
            // bool.TryParse rejects, so such devices get the warning as well.
            var isDtCompleted = false;
            var isDtCompletedValue = device.GetProperty("IsDtCompleted");

            if (isDtCompletedValue is string)
            {
             bool.TryParse((isDtCompletedValue as string), out isDtCompleted);
            }
            else if(isDtCompletedValue is bool)
            {

                isDtCompleted = (bool)isDtCompletedValue;
            }

            // --> When we don´t have published the department
            if (!isDtCompleted)
            {
                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { device.Name }
                });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only devices whose DeviceTypeId is exactly SiriusActConfigurator reach
            // OnDeviceSelected, and only after the base check passes.
            return IterateDevices(d => "SiriusActConfigurator" == d.DeviceTypeId);
        }
    }
}
