/*
 * Abstract error rule that limits emergency stop switches per rack. It counts them separately in
 * each rack of each selected device and compares the count with MaxEmergencyStopSwitchesCount.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public abstract class BaseTwoEmergencyStopSwitchProExtensionUnitRule : PureBaseDeviceRule
    {
        protected BaseTwoEmergencyStopSwitchProExtensionUnitRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var result in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(result);
                // Counts are kept per rack, not summed. With a limit of 2, racks holding 2 and 2
                // pass, while one rack holding 3 fails.
                var emergencyStopSwitchLimitExceeded = DeviceHelper.GetRacks(result, device, false).ToList().Select(rack => RackHelper.GetPluggedModules(SolutionGraph, rack)).ToList().Select(rackModules => rackModules.Count(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, ArticleProperties.Values.ArticleGroup.EmergencyStopSwitch))).Any(emergencyStop => emergencyStop > MaxEmergencyStopSwitchesCount);

                if (!emergencyStopSwitchLimitExceeded)
                {
                    continue;
                }

                // The limit is attached as an involved object alongside the device.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { MaxEmergencyStopSwitchesCount } });
            }
        }

        /// <summary>
        /// Supplied by each derived rule as the highest allowed count per rack.
        /// </summary>
        protected abstract int MaxEmergencyStopSwitchesCount { get; }
    }
}
