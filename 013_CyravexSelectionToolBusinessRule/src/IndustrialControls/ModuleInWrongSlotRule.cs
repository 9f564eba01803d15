using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialControls
{
    /// <summary>
    /// Industrial controls rule, prevents to place a module in the wrong slot (the Y-cable assembly cannot be mounted in the Simocode pro basic module)
    /// </summary>
    public class ModuleInWrongSlotRule : IndustrialControlsBaseDeviceRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleInWrongSlotRule"/> class.
        /// </summary>
        public ModuleInWrongSlotRule()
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

            // Only the first misplaced module on the device is reported; the method returns right
            // after the first violation, so other wrong slots stay hidden until this one is fixed.
            foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                var slots = RackHelper.GetSlots(deviceGraph, rack);
                foreach (var slot in slots.Where(slot => SlotHelper.HasModule(deviceGraph, slot)))
                {
                    var module = SlotHelper.GetModule(deviceGraph, slot);

                    // A module fits when any of its slot assignments matches the slot type; a
                    // module with no assignments always counts as misplaced.
                    if (ProductService.GetSlotAssignment(module.Mlfb).Any(assignment => slot.SlotTypeId == assignment.SlotId))
                        continue;

                    // The slot name goes into the message so the user can see which slot holds the
                    // wrong module.
                    object[] objects =
                    {
                        slot.Name
                    };

                    var constraintViolation = new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = objects
                    };

                    ConstraintViolations.Add(constraintViolation);
                    // The device and its graph are retracted so that other rules stop evaluating a
                    // configuration already known to be invalid.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);

                    return;
                }
            }
        }

        /// <summary>
        /// Whens this instance.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            string[] simocodeTypes = {"SimocodeProS", "SimocodeProV" };

            // The rule only fires for Simocode pro S and V devices.
            return IterateDevices(d => simocodeTypes.Contains(d.DeviceTypeId));
        }
    }
}
