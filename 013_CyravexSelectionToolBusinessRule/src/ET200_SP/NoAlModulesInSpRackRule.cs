/*
 * Reports an Error on an ET200_SP device when any rack other than an Extension rack holds a module
 * whose article lists ET200_AL among its device types.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class NoAlModulesInSpRackRule : BaseDeviceRuleEt200Sp
    {

        public NoAlModulesInSpRackRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Extension racks are skipped here; NoSpModulesInAlRackRule checks modules in those
            // racks.
            foreach (var rack in deviceGraph.GetRacks(device).Where(ra => ra.RackType != "Extension"))
            {
                if (deviceGraph.GetPluggedModules(rack).Any(mod => ProductService.GetDeviceTypesForArticle(mod.Mlfb, EditionsFilterMode.Use).Any(dt => dt.Name == "ET200_AL")))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                    // Returning on the first hit limits each device to one violation, even if
                    // several racks contain such modules.
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
