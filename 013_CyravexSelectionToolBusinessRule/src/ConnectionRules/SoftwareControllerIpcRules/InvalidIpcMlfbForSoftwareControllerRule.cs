/*
 * Flags IPC devices whose first module's Mlfb is not allowed for the software controller attached
 * to them through a SoftwareControllerIpc connection. For each device whose type id is in
 * DeviceTypes.Ipc, IsValid finds that connection and loads the device at its source. It then
 * decides from that controller's own first module whether the controller is failsafe, and runs the
 * matching failsafe or standard check from InvalidIpcMlfbsForSoftwareControllerHelper. Valid
 * devices get a conformity and invalid ones get a violation. The rule fires only after both the
 * software controller and the IPC AllAutoRulesCompletedRule are done.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.S71500_Software_Controller.Auto;

namespace Cyravex.SelectionTool.Business.Rules.ConnectionRules.SoftwareControllerIpcRules
{
    public class InvalidIpcMlfbForSoftwareControllerRule : BaseRule
    {
        public InvalidIpcMlfbForSoftwareControllerRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Only the first module returned by DeviceHelper.GetModules decides, and a device with no
        /// modules counts as not failsafe.
        /// </summary>
        private bool IsFailsafe(Device device)
        {
            var firstModule = DeviceHelper.GetModules(SolutionGraph, device).FirstOrDefault();
            if (firstModule == null)
            {
                return false;
            }

            return ProductService.IsMemberOfArticleGroup(firstModule.Mlfb, "Failsafe");
        }

        private static bool IsIpc(Device device)
        {
            return DeviceTypes.Ipc.GetAll().Contains(device.DeviceTypeId);
        }

        private bool IsValid(Device device)
        {
            // GetConnections is not limited to incoming connections here, and only the first
            // connection of this type is used.
            var softwareControllerIpcConnection = ConnectionHelper.GetConnections(SolutionGraph, device).FirstOrDefault(c => c.ConnectionType == "SoftwareControllerIpc");
            // An IPC with no software controller attached, or whose source device is not found in
            // the graph, is treated as valid.
            if (softwareControllerIpcConnection == null)
            {
                return true;
            }

            Device softwareControllerDevice = SolutionGraph.GetIdentifiable<Device>(softwareControllerIpcConnection.Source.Id);
            if (softwareControllerDevice == null)
            {
                return true;
            }

            bool isFailsafeController = IsFailsafe(softwareControllerDevice);

            var firstModule = DeviceHelper.GetModules(SolutionGraph, device).FirstOrDefault();
            // An IPC without modules has no Mlfb to check, so it passes.
            if (firstModule == null)
            {
                return true;
            }

            if (isFailsafeController)
            {
                return InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForFailsafeSoftwareController(ProductService, device.DeviceTypeId, firstModule.Mlfb);
            }

            return InvalidIpcMlfbsForSoftwareControllerHelper.CheckIpcMlfbIsValidForStandardSoftwareController(ProductService, device.DeviceTypeId, firstModule.Mlfb);
        }

        public override void Then()
        {
            base.Then();

            foreach (var device in SolutionGraph.GetIdentifiables<Device>().Where(IsIpc))
            {
                if (IsValid(device))
                {
                    Conformities.Add(new RuleConformity()
                    {
                        Object = device,
                        Rule = this
                    });
                }
                else
                {
                    // The device name is carried in InvolvedObjects alongside the device itself.
                    var constraintViolation = new RuleConstraintViolation()
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { device.Name }
                    };

                    ConstraintViolations.Add(constraintViolation);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<AllAutoRulesCompletedRule>())
            {
                return false;
            }

            // Both prerequisites are named AllAutoRulesCompletedRule: the unqualified one above
            // resolves through the imported S71500_Software_Controller.Auto namespace, and this
            // one is qualified to Ipc.Auto.
            if (!IsDone<Business.Rules.Ipc.Auto.AllAutoRulesCompletedRule>())
            {
                return false;
            }
            return true;
        }
    }
}
