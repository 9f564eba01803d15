/*
 * Switches the application to a named module by driving two state machines. Each method that takes
 * a device first sends DevicesSelectedMessage for it to the business state machine. Each then
 * reads the application state machine's current state and sends a portal module message when it is
 * ModuleInPortalSelectedState, and a project module message otherwise. GoToConfigurator resolves
 * its module through the product application service. GoToDeviceProperties picks one of two module
 * names by device type. GoToArticleSelector and GoToOrderList use fixed names.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
    public static class GoToAppModuleHelper
    {
        public static void GoToConfigurator(
            BaseCommand sender,
            Device device,
            ISolutionGraph solutionGraph,
            IProductApplicationService productApplicationService,
            IStateMachineClientBusiness stateMachineClientBusiness,
            IStateMachineClientApplication stateMachineClientApplication
        )
        {
            // A null result means the product application service offers no configurator module
            // for this device and graph.
            var configurator = productApplicationService.GetModule("Configurator", device, solutionGraph);

            if (configurator != null)
            {
                stateMachineClientBusiness.Process(new Cyravex.Business.SelectionTool.Messages.DevicesSelectedMessage(sender, device));
                // Any state other than ModuleInPortalSelectedState gets the project variant of the
                // module message.
                if (stateMachineClientApplication.GetCurrentState() is Cyravex.Base.SelectionTool.States.ModuleInPortalSelectedState)
                {
                    stateMachineClientApplication.Process(new Cyravex.Base.SelectionTool.Message.PortalModuleSelectedTechMessage(sender, configurator));
                }
                else
                {
                    stateMachineClientApplication.Process(new Cyravex.Base.SelectionTool.Message.ProjectModuleSelectedTechMessage(sender, configurator));
                }
            }
            else
            {
                //Falls der Konfigurator nicht gestartet wird, wenigstens das Gerät explizit setzen.
                stateMachineClientBusiness.Process(new Cyravex.Business.SelectionTool.Messages.DevicesSelectedMessage(sender, device));
            }
        }

        public static void GoToDeviceProperties(
            BaseCommand sender,
            Device device,
            ISolutionGraph solutionGraph,
            IProductApplicationService productApplicationService,
            IStateMachineClientBusiness stateMachineClientBusiness,
            IStateMachineClientApplication stateMachineClientApplication
        )
        {
            // Default module name; devices whose type id is in DeviceTypes.Sirius.All get
            // "SiriusConfigurator" instead.
            string deviceProperties = "ProjectDeviceProperties";

            if (DeviceTypes.Sirius.All.Contains(device.DeviceTypeId))
            {
                deviceProperties = "SiriusConfigurator";
            }

            stateMachineClientBusiness.Process(new Cyravex.Business.SelectionTool.Messages.DevicesSelectedMessage(sender, device));
            if (stateMachineClientApplication.GetCurrentState() is Cyravex.Base.SelectionTool.States.ModuleInPortalSelectedState)
            {
                stateMachineClientApplication.Process(new Cyravex.Base.SelectionTool.Message.PortalModuleSelectedTechMessage(sender, deviceProperties));
            }
            else
            {
                stateMachineClientApplication.Process(new Cyravex.Base.SelectionTool.Message.ProjectModuleSelectedTechMessage(sender, deviceProperties));
            }
        }

        /// <summary>
        /// Same device selection and portal/project choice as above, with the fixed module name
        /// "ArticleSelector" and no module lookup.
        /// </summary>
        public static void GoToArticleSelector(
            BaseCommand sender,
            Device device,
            IStateMachineClientBusiness stateMachineClientBusiness,
            IStateMachineClientApplication stateMachineClientApplication)
        {
            stateMachineClientBusiness.Process(new Cyravex.Business.SelectionTool.Messages.DevicesSelectedMessage(sender, device));
            if (stateMachineClientApplication.GetCurrentState() is Cyravex.Base.SelectionTool.States.ModuleInPortalSelectedState)
            {
                stateMachineClientApplication.Process(new Cyravex.Base.SelectionTool.Message.PortalModuleSelectedTechMessage(sender, "ArticleSelector"));
            }
            else
            {
                stateMachineClientApplication.Process(new Cyravex.Base.SelectionTool.Message.ProjectModuleSelectedTechMessage(sender, "ArticleSelector"));
            }
        }

        /// <summary>
        /// Unlike the other methods, no device is selected and the sender may be any object.
        /// </summary>
        public static void GoToOrderList(
            ISolutionGraph solutionGraph,
            IProductApplicationService productApplicationService,
            IStateMachineClientBusiness stateMachineClientBusiness,
            IStateMachineClientApplication stateMachineClientApplication,
            object sender)
        {
            // The as-cast yields null for any state that is not an ApplicationModuleSelectedState.
            // In that case neither branch matches and no message is sent, whereas the methods
            // above fall back to the project message.
            var currentState = stateMachineClientApplication.GetCurrentState() as Cyravex.Base.SelectionTool.States.ApplicationModuleSelectedState;
            if (currentState is Cyravex.Base.SelectionTool.States.ModuleInPortalSelectedState)
            {
                stateMachineClientApplication.Process(
                    new Cyravex.Base.SelectionTool.Message.PortalModuleSelectedTechMessage(sender, "OrderList"));
            }
            else if (currentState is Cyravex.Base.SelectionTool.States.ModuleInProjectSelectedState)
            {
                stateMachineClientApplication.Process(
                    new Cyravex.Base.SelectionTool.Message.ProjectModuleSelectedTechMessage(sender, "OrderList"));
            }
        }
    }
}
