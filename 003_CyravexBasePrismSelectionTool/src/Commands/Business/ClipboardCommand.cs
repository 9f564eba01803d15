/*
 * Serves as the base for clipboard commands, supplying lazily resolved services, state queries and
 * static removal of solution items from the graph. Remove dispatches on the item's runtime type to
 * one remover. That remover updates the owning device's last write time where there is one,
 * deletes the item, and returns the item to select next. Through out parameters it also returns an
 * action/inverse message pair for undo, a transaction name and an optional state machine trigger.
 * GetConnectedObjects finds, for each selected object, its partner across a "Sizer" connection. No
 * state is kept apart from the three cached services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Messaging;
using Cyravex.State;
using Cyravex.Windows;
using Cyravex.Windows.Clipboard;
using Cyravex.Graph;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public abstract class ClipboardCommand : BusinessCommand
    {
        private ICommandService _commandService;

        private IClipboard _clipboard;

        private IInsertStrategy _insertStrategy;

        /// <summary>
        /// Each service is fetched from ServiceLocator on first access and cached in its field, so
        /// later reads reuse the same instance.
        /// </summary>
        protected ICommandService CommandService => _commandService ?? (_commandService = ServiceLocator.GetInstance<ICommandService>());

        protected IClipboard Clipboard => _clipboard ?? (_clipboard = ServiceLocator.GetInstance<IClipboard>());

        protected IInsertStrategy InsertStrategy => _insertStrategy ?? (_insertStrategy = ServiceLocator.GetInstance<IInsertStrategy>());

        /// <summary>
        /// True when the application state machine is in either of the two portal module states.
        /// </summary>
        protected bool IsPortalViewActiv()
        {
            var currentState = StateMachineClientApplication.GetCurrentState();
            return currentState is ModuleInPortalSelectedState || currentState is ModuleInPortalWizardSelectedState;
        }

        /// <summary>
        /// Returns null outside a SelectionState, or when the selection is not a slot selection.
        /// Otherwise it returns HasModuleOrAccessory, so true means the selected slot holds a
        /// module or accessory.
        /// </summary>
        protected bool? IsSelectedSlotEmpty()
        {
            var selectionState = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (null == selectionState)
            {
                return default(bool?);
            }

            if (selectionState is SlotsSelectedState)
            {
                var state = selectionState as SlotsSelectedState;

                return SlotHelper.HasModuleOrAccessory(SolutionGraph, state.Slot);
            }

            return default(bool?);
        }

        /// <summary>
        /// True only for a Slot that holds no module or accessory; any other type, or null, yields
        /// false.
        /// </summary>
        protected bool IsEmptySlot(IIdentifiable<string> identifiable)
        {
            var slot = identifiable as Slot;

            return (slot != null) && !SlotHelper.HasModuleOrAccessory(SolutionGraph, slot);
        }

        /// <summary>
        /// If the item matches none of the types, the outputs stay null, the message stays empty,
        /// and null is returned. Each check is a separate if, so if a later one also matches, its
        /// results overwrite those of an earlier one.
        /// </summary>
        protected static IIdentifiable<string> Remove(ISolutionGraph graph, IIdentifiable<string> identifiable, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            IdentifiableMessage actionMessage = null;
            IdentifiableMessage invertedActionMessage = null;
            string actionMessageStr = string.Empty;
            IIdentifiable<string> identifiableToSelect = null;
            IMessage stateMachineMessage = null;

            if (identifiable is Accessory)
            {
                identifiableToSelect = RemoveAccessory(graph, (Accessory)identifiable, out stateMachineMessage, out actionMessageStr, out actionMessage, out invertedActionMessage);
            }
            if (identifiable is Device)
            {
                identifiableToSelect = RemoveDevice(graph, (Device)identifiable, out stateMachineMessage, out actionMessageStr, out actionMessage, out invertedActionMessage);
            }
            if (identifiable is Module)
            {
                identifiableToSelect = RemoveModule(graph, (Module)identifiable, out stateMachineMessage, out actionMessageStr, out actionMessage, out invertedActionMessage);
            }
            // Excluding Solution sends any Solution that also passes the Project test only to
            // RemoveSolution below.
            if ((identifiable is Project) && !(identifiable is Solution))
            {
                identifiableToSelect = RemoveProject(graph, (Project)identifiable, out stateMachineMessage, out actionMessageStr, out actionMessage, out invertedActionMessage);
            }
            if (identifiable is Rack)
            {
                identifiableToSelect = RemoveRack(graph, (Rack)identifiable, out stateMachineMessage, out actionMessageStr, out actionMessage, out invertedActionMessage);
            }
            if (identifiable is Slot)
            {
                identifiableToSelect = RemoveSlot(graph, (Slot)identifiable, out stateMachineMessage, out actionMessageStr, out actionMessage, out invertedActionMessage);
            }
            if (identifiable is Solution)
            {
                // Solution removal returns no item to select and produces no action pair, so
                // action and inverseAction stay null.
                RemoveSolution(graph, (Solution)identifiable, out stateMachineMessage, out actionMessageStr);
            }

            businessStateMachineTrigger = stateMachineMessage;
            message = actionMessageStr;
            action = actionMessage;
            inverseAction = invertedActionMessage;

            return identifiableToSelect;
        }

        /// <summary>
        /// Returns the device that owns the accessory as the next selection, with no state trigger.
        /// </summary>
        private static Device RemoveAccessory(ISolutionGraph graph, Accessory accessory, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            businessStateMachineTrigger = null;
            message = "SGA.AccessoryRemove";
            action = new AccessoryRemovedMessage(graph, accessory);
            inverseAction = new AccessoryCreatedMessage(graph, accessory);

            // The owning device is looked up before removal, while the accessory is still in the
            // graph.
            var device = graph.GetDevice(accessory);
            device.LastWriteTime = DateTime.Now;

            graph.Remove(accessory);
            return device;
        }

        /// <summary>
        /// Returns the owning project and a ProjectsSelectedMessage trigger. The project is found
        /// before the device is removed.
        /// </summary>
        private static Project RemoveDevice(ISolutionGraph graph, Device device, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            message = "SGA.DeviceRemove";
            action = new DevicesRemovedMessage(graph, new[] { device });
            inverseAction = new DevicesCreatedMessage(graph, new[] { device });

            var project = graph.GetProject(device);
            project.LastWriteTime = DateTime.Now;

            List<Device> changedDevices;
            // Network properties tied to the device are reset before the device leaves the graph.
            BusinessCommandHelper.ResetAllNetworkProperties(graph, device, out changedDevices);

            graph.Remove(device);

            businessStateMachineTrigger = new ProjectsSelectedMessage(graph, project);
            return project;
        }

        private static Device RemoveModule(ISolutionGraph graph, Module module, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            businessStateMachineTrigger = null;
            message = "SGA.ModuleRemove";
            action = new ModuleRemovedMessage(graph, module);
            inverseAction = new ModuleCreatedMessage(graph, module);

            var device = graph.GetDevice(module);
            device.LastWriteTime = DateTime.Now;

            graph.Remove(module);
            return device;
        }

        /// <summary>
        /// Returns the parent project, found before removal, and triggers
        /// BusinessWaitingForInputMessage. No last write time is updated in this case.
        /// </summary>
        private static Project RemoveProject(ISolutionGraph graph, Project project, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            businessStateMachineTrigger = new BusinessWaitingForInputMessage(graph);
            message = "SGA.ProjectRemove";
            action = new ProjectRemovedMessage(graph, project);
            inverseAction = new ProjectCreatedMessage(graph, project);

            var parentProject = graph.GetParent<Project>(project);

            graph.Remove(project);
            return parentProject;
        }

        /// <summary>
        /// Triggers a DevicesSelectedMessage for the owning device, which is also returned as the
        /// next selection.
        /// </summary>
        private static Device RemoveRack(ISolutionGraph graph, Rack rack, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            businessStateMachineTrigger = null;
            message = "SGA.RackRemove";
            action = new RackRemovedMessage(graph, rack);
            inverseAction = new RackCreatedMessage(graph, rack);

            var device = graph.GetDevice(rack);
            device.LastWriteTime = DateTime.Now;

            businessStateMachineTrigger = new DevicesSelectedMessage(graph, device);
            graph.Remove(rack);
            return device;
        }

        private static Device RemoveSlot(ISolutionGraph graph, Slot slot, out IMessage businessStateMachineTrigger, out string message, out IdentifiableMessage action, out IdentifiableMessage inverseAction)
        {
            businessStateMachineTrigger = null;
            message = "SGA.SlotRemove";
            action = new SlotContentRemovedMessage(graph, slot);
            inverseAction = new SlotContentCreatedMessage(graph, slot);

            var device = graph.GetDevice(slot);
            device.LastWriteTime = DateTime.Now;

            // Only the slot's contents, as returned by SlotHelper.GetArticles, are removed; the
            // slot itself stays in the graph.
            graph.Remove(SlotHelper.GetArticles(graph, slot, false, false));
            return device;
        }

        /// <summary>
        /// Returns nothing to select; the only outputs are the waiting-for-input trigger and the
        /// transaction name.
        /// </summary>
        private static void RemoveSolution(ISolutionGraph graph, Solution solution, out IMessage businessStateMachineTrigger, out string message)
        {
            businessStateMachineTrigger = new BusinessWaitingForInputMessage(graph);
            message = "SGA.SolutionRemove";

            graph.Remove(solution);
        }

        /// <summary>
        /// Runs lazily, so connections are read only when enumeration starts. For each selected
        /// object, the first connection with it as source yields its target; failing that, the
        /// first connection with it as target yields its source; otherwise nothing is yielded.
        /// Example: with one connection A→B, selecting A and B yields B then A, while selecting C
        /// yields nothing.
        /// </summary>
        protected IEnumerable<IIdentifiable<string>> GetConnectedObjects(IEnumerable<IIdentifiable<string>> selectedObjects)
        {
            // The connections are materialised once, so every selected object scans the same list.
            var globalConnections = ConnectionHelper.GetConnections(SolutionGraph, "Sizer").ToList();
            // With no such connections the result is an empty sequence.
            if (globalConnections.Any() == false)
            {
                yield break;
            }

            foreach (var selectedObject in selectedObjects)
            {
                var otherConn = globalConnections.FirstOrDefault(conn => conn.Source.Id == selectedObject.Id);
                if (otherConn != null)
                {
                    yield return SolutionGraph.GetIdentifiable<Identifiable>(otherConn.Target.Id);
                }
                else
                {
                    var otherConnSource = globalConnections.FirstOrDefault(conn => conn.Target.Id == selectedObject.Id);
                    if (otherConnSource != null)
                    {
                        yield return SolutionGraph.GetIdentifiable<Identifiable>(otherConnSource.Source.Id);
                    }
                }
            }
        }
    }
}
