/*
 * Warns when an ET200_ISP device has more digital output modules than its watchdog modules can
 * cover at 16 each. OnDeviceSelected counts the plugged "Watchdog" and "DigitalOutput" modules in
 * the device's racks. It reports the digital output count in the violation, without retracting the
 * device.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    public class WatchdogForDigitalOutputRule : BaseDeviceRuleEt200Isp
    {
        #region Constructors

        public WatchdogForDigitalOutputRule()
        {
            this.RuleType = "Warning";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            var watchdogModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device,
                "Watchdog",
                deviceGraph,
                this.ProductService);

            var digitalOutputModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(
                device,
                "DigitalOutput",
                deviceGraph,
                this.ProductService);

            // A device with no watchdog gets no warning, whatever its outputs. Example: one
            // watchdog covers 16 outputs, so 16 pass and 17 warn, while two watchdogs allow up to
            // 32.
            if (watchdogModules.Any() && watchdogModules.Count() * 16 < digitalOutputModules.Count())
            {
                this.ConstraintViolations.Add(
                    new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { digitalOutputModules.Count() }
                        });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        #endregion
    }
}
