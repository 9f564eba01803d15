using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// Error when any BA-Send module is plugged together with an open controller, in any rack or
    /// slot.
    /// </summary>
    public class BaSendModuleNotForOpenControllerRule : BaseDeviceRuleEt200Sp
    {
        // Constructor
        public BaSendModuleNotForOpenControllerRule()
        {
            RuleType = "Error";
        }

        // Private methods

        /// <summary>
        /// Gets a value indicating, if device has at least one plugged module
        /// with passed article group.
        /// </summary>
        private bool HasPluggedMemberOfArticleGroup(ISolutionGraph deviceGraph, Device device, string articleGroup)
        {
            return device.GetPluggedModulesInRacksByArticleGroup(articleGroup, deviceGraph, ProductService).Any();
        }

        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // if no BA send module is plugged, return
            if (!HasPluggedMemberOfArticleGroup(deviceGraph, device, "BA-Send"))
                return;

            // BA send module plugged, if OC controller is plugged, it's wrong
            if (!HasPluggedMemberOfArticleGroup(deviceGraph, device, "OpenController"))
                return;

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
