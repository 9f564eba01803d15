/*
 * Narrows the base unplugged-modules rule to ScalanceX300 devices that already have at least one
 * rack. The racks are read from the ISolutionGraph resolved through the service locator.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;


namespace Cyravex.SelectionTool.Business.Rules.ScalanceX300
{
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Resolved once per When call, before the device filter runs.
            ISolutionGraph solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            return IterateDevices(d => "ScalanceX300" == d.DeviceTypeId && DeviceHelper.GetRacks(solutionGraph, d).Any());
        }
    }
}
