/*
 * Warns when a CommunicationProcessorPc device carries an Industrial-Ethernet module but no
 * accessory from the Software article group. When selects devices of that type. OnDeviceSelected
 * skips devices without that module and otherwise adds one violation with the device as object.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication
{
    public class NoSoftwareAccessoryRule : BaseDeviceAutoRule
    {
        public NoSoftwareAccessoryRule() {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Devices with no module whose Mlfb is exactly Industrial-Ethernet are not checked
            // further.
            if (null == DeviceHelper.GetArticles<Module>(deviceGraph, device, false).FirstOrDefault(module => module.Mlfb == "Industrial-Ethernet"))
            {
                return;
            }

            var accessories = DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false);
            // A null or empty accessory list is reported directly, since no accessory can then be
            // software.
            if (null == accessories || !accessories.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                                         {
                                             Object = device, Rule = this
                                         });
            }
            else if (!accessories.Where(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "Software")).Any())
            {
                // Reached when accessories exist but ProductService places none of their Mlfbs in
                // the Software group. The violation is the same as in the empty case.
                ConstraintViolations.Add(new RuleConstraintViolation
                                         {
                                             Object = device, Rule = this
                                         });
            }
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("CommunicationProcessorPc" == d.DeviceTypeId));
        }
    }
}
