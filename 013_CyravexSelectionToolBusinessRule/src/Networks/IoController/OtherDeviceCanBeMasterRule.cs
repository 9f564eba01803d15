/*
 * Checks devices of type "OtherDevice" for interfaces running as master without permission. When
 * takes the distinct device facts of that type and, for each, finds the first connected interface
 * whose running mode equals the master mode of its network type while its "CanBeMaster" value
 * reads false. It stores one constraint per such device, and Then turns every constraint into a
 * violation.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.IoController
{
    /// <summary>
    /// Reports an error when an interface of a device of type "OtherDevice" runs as master of its
    /// network although its "CanBeMaster" property does not allow it.
    /// </summary>
    public class OtherDeviceCanBeMasterRule : BaseRule
    {
        public OtherDeviceCanBeMasterRule()
        {
            RuleType = "Error";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            foreach (var device in FactLocator.Resolve<Device>(this).Where(d => "OtherDevice" == d.DeviceTypeId).Distinct().ToList())
            {
                var networkInterface = NetworkHelper.GetConnectedNetworkInterfaces(SolutionGraph, device)
                    .FirstOrDefault(ni => null != ni.RunningMode && RunningModes.GetMaster(ni.NetworkType) == ni.RunningMode
                                          && !ni.Properties.GetKeyValueAsBool("CanBeMaster"));
                if (null != networkInterface)
                {
                    WhenResults.Add(new RuleConstraint(device, this) { InvolvedObjects = new object[] { device.Name, networkInterface.Name } });
                }
            }

            return WhenResults.Any();
        }

        public override void Then()
        {
            base.Then();

            foreach (var result in WhenResults.ToList())
            {
                ConstraintViolations.Add(new RuleConstraintViolation(result.Object, this) { InvolvedObjects = result.InvolvedObjects });
            }
        }
    }
}
