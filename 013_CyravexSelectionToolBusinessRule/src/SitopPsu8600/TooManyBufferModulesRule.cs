/*
 * Reports an Error when any rack of a SitopPsu8600 device holds more than MaxModules plugged
 * modules from the SitopPsu8600BufferModule article group. Racks are checked in order. The first
 * rack over the limit adds one violation, retracts the device and its graph, and ends the check. A
 * device therefore gets at most one such violation.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using Cyravex.Rule;
    using Cyravex.Business.SelectionTool.Model;
    using System;
    using System.Linq;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.ServiceLocation;

    public class TooManyBufferModulesRule : BaseDeviceRule {

        /// <summary>
        /// The limit is inclusive: two buffer modules pass and three fail. The value is also handed
        /// to the violation as its only involved object.
        /// </summary>
        private const int MaxModules = 2;

        public TooManyBufferModulesRule() {
            this.RuleType = "Error";
        }

        /// <summary>
        /// The method is static, so it cannot use this.ProductService. It resolves IProductService
        /// through ServiceLocator.Current on every call and tests the SitopPsu8600BufferModule
        /// group.
        /// </summary>
        private static bool IsExtensionModule(Module module) {
            return ServiceLocator.Current.GetInstance<Cyravex.Business.SelectionTool.Services.IProductService>().IsMemberOfArticleGroup(
                module.Mlfb, "SitopPsu8600BufferModule");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            if (deviceGraph == null) {
                return;
            }
            var device = this.GetDevice(deviceGraph);
            if (null == device) {
                return;
            }
            var racks = deviceGraph.GetRacks(device);
            foreach (var rack in racks) {
                // Where is lazy, so Count() below runs the group lookup once for each plugged
                // module. Example: modules A, B, C are all buffer modules, Count() is 3, 3 > 2,
                // and a violation follows.
                var modules = deviceGraph.GetPluggedModules(rack).Where(IsExtensionModule);
                // Skips a rack within the limit and goes on to check the racks after it.
                if (modules.Count() <= MaxModules) {
                    continue;
                }
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { MaxModules } });
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
                // Returning here keeps the device and graph from being retracted again for later
                // racks.
                return;
            }
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId)) {
                return false;
            }
            return true;
        }
    }
}
