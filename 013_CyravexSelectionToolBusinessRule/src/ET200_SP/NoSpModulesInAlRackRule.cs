/*
 * Reports an Error on an ET200_SP device when an Extension rack holds a module that is not listed
 * for both ET200_SP and ET200_AL. Modules whose device types come back null are ignored. The check
 * stops at the first offending module.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class NoSpModulesInAlRackRule : BaseDeviceRuleEt200Sp
    {

        public NoSpModulesInAlRackRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            foreach(var rack in deviceGraph.GetRacks(device).Where(ra => ra.RackType == "Extension"))
            {
                foreach (var module in deviceGraph.GetPluggedModules(rack))
                {
                    var deviceTypes = ProductService.GetDeviceTypesForArticle(module.Mlfb, EditionsFilterMode.Use);
                    // A module whose device-type lookup returns null passes without a violation.
                    if (null != deviceTypes)
                    {
                        // The sequence is reused when it is already an IList, so the two Any calls
                        // do not enumerate the lookup twice.
                        var deviceTypesList = deviceTypes as IList<DeviceType> ?? deviceTypes.ToList();
                        // Only modules listed for both ET200_SP and ET200_AL continue. A module
                        // listed only for ET200_AL, or only for ET200_SP, reaches the violation
                        // below.
                        if (deviceTypesList.Any(dt => dt.Name == "ET200_SP"))
                        {
                            if (deviceTypesList.Any(dt => dt.Name == "ET200_AL"))
                            {
                                continue;
                            }
                        }

                        // The first offending module ends the method, so at most one violation is
                        // recorded and it names that module.
                        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects=new object[]{module} });
                        return;
                    }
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
