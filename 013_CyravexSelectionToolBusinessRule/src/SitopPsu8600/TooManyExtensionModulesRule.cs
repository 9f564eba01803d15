/*
 * Reports an Error when any rack of a SitopPsu8600 device holds more than MaxModules plugged
 * modules from the SitopPsu8600ExtensionModule article group. The structure mirrors
 * TooManyBufferModulesRule, with a different group and limit. The first offending rack adds a
 * single violation, retracts the device and its graph, and ends the check.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using Cyravex.Rule;
    using Cyravex.Business.SelectionTool.Model;
    using System;
    using System.Linq;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.ServiceLocation;

    public class TooManyExtensionModulesRule : BaseDeviceRule {
        
        /// <summary>
        /// The limit is inclusive: four extension modules pass and five fail. The number is also
        /// passed as the violation's involved object.
        /// </summary>
        private const int MaxModules = 4; 

        public TooManyExtensionModulesRule() {
            this.RuleType = "Error";
        }

        /// <summary>
        /// Being static, the helper resolves IProductService from ServiceLocator.Current on every
        /// call instead of using this.ProductService.
        /// </summary>
        private static bool IsExtensionModule(Module module) {
            return ServiceLocator.Current.GetInstance<Cyravex.Business.SelectionTool.Services.IProductService>().IsMemberOfArticleGroup(
                module.Mlfb, "SitopPsu8600ExtensionModule");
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
                // Count() below enumerates this lazy filter, which means one product-service
                // lookup per plugged module of the rack. Example: five matching modules give 5 > 4
                // and a violation.
                var modules = deviceGraph.GetPluggedModules(rack).Where(IsExtensionModule);
                // Skips a rack within the limit, so later racks are still evaluated.
                if (modules.Count() <= MaxModules) {
                    continue;
                }
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { MaxModules } });
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
                // Returning after the first violation means later racks are neither checked nor
                // reported, and the retractions happen only once.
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
