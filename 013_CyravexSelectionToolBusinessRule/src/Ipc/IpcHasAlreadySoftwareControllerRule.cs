/*
 * Raises an error for an IPC device that has more than one connection of type
 * SoftwareControllerIpc. The connections are counted in the graph taken from the service locator,
 * not in the per-device graph. The device fact is then retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class IpcHasAlreadySoftwareControllerRule : BaseDeviceRuleIpc
    {
        public IpcHasAlreadySoftwareControllerRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // One such connection is allowed, so a count of zero or one returns without a
            // violation. Two or more records a violation carrying the device name and type id.
            var softwareControllerCount = ConnectionHelper.GetConnections(ServiceLocator.Current.GetInstance<ISolutionGraph>(), device, true)
                .Where(conn => conn.ConnectionType == "SoftwareControllerIpc")
                .Count();

            if (softwareControllerCount <= 1)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[]{device.Name, device.DeviceTypeId}
            });

            FactLocator.Retract(device);

           
            return;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.Ipc.GetAll().Contains(d.DeviceTypeId));
        }
    }
}
