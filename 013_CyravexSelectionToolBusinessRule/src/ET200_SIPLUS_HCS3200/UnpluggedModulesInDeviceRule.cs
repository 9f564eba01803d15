using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200
{
    /// <summary>
    /// Rule to give a warning when there is a non-plugged module in the device.
    /// </summary>
    public class UnpluggedModulesInDeviceRule : BaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the UnpluggedModulesInDeviceRule class.
        /// </summary>
        public UnpluggedModulesInDeviceRule()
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

            // Only the first unplugged module is named in the warning. The device gets a single
            // violation, however many modules are unplugged.
            var modulesNotPlugged = deviceGraph.GetModulesNotPlugged(device);
            if (!modulesNotPlugged.Any())
            {
                return;
            }

            var mlfb = modulesNotPlugged.FirstOrDefault().Mlfb;

            // The article number is passed as a product TextId, so the warning can display the
            // product text.
            ConstraintViolations.Add(new RuleConstraintViolation(device, this)
            {
                InvolvedObjects = new object[] { new TextId(mlfb, TextId.TextTypes.ProductText) }
            });
        }

        /// <summary>
        /// Checks the conditions of a Rule (when).
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS3200" == d.DeviceTypeId);
        }
    }
}
