/*
 * An info rule for ET200_SP devices. When a CPU or an open controller is plugged into one of the
 * device's racks, it adds a violation that carries an HTML link built from a localized text.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class ShowBusCycleInfoRule : BaseDeviceRuleEt200Sp
    {
        public ShowBusCycleInfoRule()
        {
            base.RuleType = "Info";
        }

        private bool DeviceContainsPluggedCpuOrOpenController(Device device, ISolutionGraph deviceGraph)
        {
            // Only modules plugged into racks are checked. A module in either the Cpu or the
            // OpenController article group is enough to trigger the info.
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);

            return pluggedModules.Any(pluggedModule =>
                ProductService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "Cpu")
                || ProductService.IsMemberOfArticleGroup(pluggedModule.Mlfb, "OpenController"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (DeviceContainsPluggedCpuOrOpenController(device, deviceGraph))
            {
                // The same localized text is used both as the href target and as the visible link
                // text. The markup is passed in InvolvedObjects exactly as it is built here.
                var url = string.Format("<a href=\"{0}\" target=\"_blank\" class=\"text-link\">{1}</a>",
                                        TextProvider.GetText("SIOS.ET200SP.Manual.Url"),
                                        TextProvider.GetText("SIOS.ET200SP.Manual.Url"));
                ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this, InvolvedObjects = new object[]{url} });
            }
        }

        /// <summary>
        /// The rule runs only when the base conditions hold and at least one device has
        /// DeviceTypeId ET200_SP.
        /// </summary>
        public override bool When()
        {
            return (base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId));
        }
    }
}
