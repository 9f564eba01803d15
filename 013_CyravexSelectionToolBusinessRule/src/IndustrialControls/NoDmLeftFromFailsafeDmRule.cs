using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents a digital module configuration where a non-failsafe digital module is placed left of a failsafe digital module
    /// </summary>
    public class NoDmLeftFromFailsafeDmRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoDmLeftFromFailsafeDmRule"/> class.
        /// </summary>
        public NoDmLeftFromFailsafeDmRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Called when a device is selected
        /// </summary>
        /// <param name="deviceGraph">device graph</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // The sentinels make the check pass when either kind is missing, e.g. with no failsafe
            // module MinValue is never larger than any plain slot.
            var rightMostFailsafeModule = int.MinValue;
            var leftMostPlainModule = int.MaxValue;

            // Examine every digital module
            foreach (var module in GetDigitalModules(device, deviceGraph))
            {
                // Slot positions grow from left to right, so a smaller number means further left.
                var slotNumber = deviceGraph.GetSlot(module).SlotPositionInRack;
                var isFailsafe = ProductService.IsMemberOfArticleGroup(module.Mlfb, "Failsafe");

                // Update the right-most failsafe module if applicable
                if (isFailsafe && slotNumber > rightMostFailsafeModule)
                    rightMostFailsafeModule = slotNumber;

                // Update the left-most plain module if applicable
                if (!isFailsafe && slotNumber < leftMostPlainModule)
                    leftMostPlainModule = slotNumber;
            }

            // Valid when every failsafe module sits at or left of every plain one; e.g. failsafe
            // in slot 3 and plain in slot 2 fails because 3 > 2.
            if (rightMostFailsafeModule <= leftMostPlainModule) // Valid setup
                return;

            // Illegal setup, constraint is violated
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
            // The device and graph are retracted once the layout is invalid.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// Whens this instance.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            // Only Simocode pro V devices are checked.
            return IterateDevices(d => d.DeviceTypeId == "SimocodeProV");
        }
    }
}
