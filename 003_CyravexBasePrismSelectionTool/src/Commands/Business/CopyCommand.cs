/*
 * Copies objects to the clipboard as cloned subgraphs of the solution graph. If the parameter is
 * an Identifiable, only that object is copied. Otherwise the current selection is copied, with
 * selected slots put in rack order. Each object that GetSubGraph accepts gives one cloned and
 * repaired subgraph. When it is joined to another object by a "Sizer" connection, that neighbour's
 * subgraph follows it as a second entry. Services are resolved lazily through ServiceLocator and
 * cached in the fields.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Graph;
using Cyravex.State;
using Cyravex.Windows;
using Cyravex.Windows.Clipboard;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CopyCommand : BaseCommand
    {
        /// <summary>
        /// Each of these fields stays null until its property is first read. After that, the
        /// resolved instance is reused.
        /// </summary>
        private IClipboard _clipboard;
        private ICommandService _commandService;
        private IInsertStrategy _insertStrategy;

        private IClipboard Clipboard
        {
            get { return _clipboard ?? (_clipboard = ServiceLocator.GetInstance<IClipboard>()); }
        }

        protected ICommandService CommandService
        {
            get { return _commandService ?? (_commandService = ServiceLocator.GetInstance<ICommandService>()); }
        }

        protected IInsertStrategy InsertStrategy
        {
            get { return _insertStrategy ?? (_insertStrategy = ServiceLocator.GetInstance<IInsertStrategy>()); }
        }

        public override bool CanExecute(object parameter)
        {
            // An Identifiable parameter makes the command runnable whatever the state is, because
            // Execute then copies only that object.
            if (parameter is Identifiable)
            {
                return true;
            }

            // ReSharper disable once SuspiciousTypeConversion.Global
            var state = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (null == state)
            {
                return false;
            }

            if (state is CatalogItemSelectedState)
            {
                return false;
            }

            if (!state.SelectedObjects.Any())
            {
                return false;
            }

            // With slots selected, copying is allowed only when SlotHelper.HasModuleOrAccessory
            // reports true for the state's Slot.
            if (state is SlotsSelectedState)
            {
                var selectedState = state as SlotsSelectedState;
                return SlotHelper.HasModuleOrAccessory(SolutionGraph, selectedState.Slot);
            }
            return true;
        }

        /// <summary>
        /// The clone is cast to ISolutionGraph so that RepairGraphAfterClone can run on it. The
        /// cast throws InvalidCastException if Clone returns another type.
        /// </summary>
        private static IGraph CloneGraph(IGraph graph)
        {
            var clonedGraph = (ISolutionGraph) graph.Clone();
            CloneGraphHelper.RepairGraphAfterClone(clonedGraph);
            return clonedGraph;
        }

        public override void Execute(object parameter)
        {
            // The list is built once, so Any and GetClipboardData enumerate the same items. A null
            // or non-Identifiable parameter gives an empty list, and the code falls back to the
            // selection.
            var unsortedParameterObjects = GetParameterObjects(parameter).ToList();
            if (unsortedParameterObjects.Any())
            {
                IEnumerable<ClipboardGraphWrapper> subGraphs = GetClipboardData(unsortedParameterObjects);
                Clipboard.SetData(subGraphs);
            }
            else
            {
                var selectedObjects = GetSelectedObjects();
                IEnumerable<ClipboardGraphWrapper> subGraphs = GetClipboardData(selectedObjects);
                Clipboard.SetData(subGraphs);
            }
            // This is raised on both paths after the clipboard has been set, even when the data
            // written is an empty list.
            CommandService.RaiseContextChanged(); 
        }

        /// <summary>
        /// Objects with no subgraph are skipped. A connected subgraph is added straight after the
        /// subgraph it belongs to, so the clipboard order pairs them. The connected subgraph is
        /// found from the uncloned graph and then cloned separately.
        /// </summary>
        private IEnumerable<ClipboardGraphWrapper> GetClipboardData(IEnumerable<IIdentifiable<string>> selectedObjects)
        {
            var result = new List<ClipboardGraphWrapper>();
            foreach (var identifiable in selectedObjects)
            {
                var graph = GetSubGraph(identifiable);
                if (graph != null)
                {
                    IGraph subGraph = CloneGraph(graph);
                    result.Add(new ClipboardGraphWrapper(subGraph));
                    var connectedSubGraph = GetConnectedSubGraph(graph);
                    if (connectedSubGraph != null)
                    {
                        result.Add(new ClipboardGraphWrapper(CloneGraph(connectedSubGraph)));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the subgraph's first root node R. Among all "Sizer" connections, a match where R is
        /// the source wins over one where R is the target. Example: with R→S, the result is the
        /// subgraph of S's outgoing edges in the full SolutionGraph. With only T→R, it is T's
        /// subgraph. Without a root node or a matching connection, the result is null.
        /// </summary>
        private IGraph GetConnectedSubGraph(IGraph subGraph)
        {
            var rootNode = subGraph.RootNodes.FirstOrDefault();
            if (rootNode == null)
            {
                return null;
            }
            var connectionsList = SolutionGraph.GetConnections("Sizer").ToList();
            if (!connectionsList.Any())
            {
                return null;
            }
            var sourceConnection = connectionsList.FirstOrDefault(conn => conn.Source == rootNode);
            var targetConnection = connectionsList.FirstOrDefault(conn => conn.Target == rootNode);
            if (sourceConnection != null)
            {
                return SolutionGraph.CreateSubGraphFromOutgoingEdges(SolutionGraph.GetIdentifiable<Identifiable>(sourceConnection.Target.Id));
            }

            if (targetConnection != null)
            {
                return SolutionGraph.CreateSubGraphFromOutgoingEdges(SolutionGraph.GetIdentifiable<Identifiable>(targetConnection.Source.Id));
            }
            return null;
        }

        /// <summary>
        /// Enumerable.Repeat gives a one-element sequence holding the parameter.
        /// </summary>
        private IEnumerable<IIdentifiable<string>> GetParameterObjects(object parameter)
        {
            if (null == parameter)
            {
                return Enumerable.Empty<IIdentifiable<string>>();
            }

            if (parameter is Identifiable)
            {
                return Enumerable.Repeat(parameter as Identifiable, 1);
            }

            return Enumerable.Empty<IIdentifiable<string>>();
        }

        private IEnumerable<IIdentifiable<string>> GetSelectedObjects()
        {
            // The current state must be a SelectionState, because this cast throws
            // InvalidCastException otherwise. CanExecute checks this, but Execute does not check
            // it again.
            var selectedObjects = ((SelectionState) StateMachineClientBusiness.GetCurrentState()).SelectedObjects.ToList();
            var selectedSlots = selectedObjects.OfType<Slot>().OrderBy(s => s.SlotPositionInRack).ToList();

            if (!selectedSlots.Any())
            {
                return selectedObjects;
            }

            // Swaps slots in place: non-slot items keep their positions, and the slot positions
            // are refilled in ascending SlotPositionInRack order. Example: [S3, D, S1] becomes
            // [S1, D, S3].
            for (int i = 0, j = 0; i < selectedObjects.Count && j < selectedSlots.Count; i++)
            {
                var selectedSlot = selectedObjects[i] as Slot;
                if (null == selectedSlot)
                {
                    continue;
                }
                selectedObjects[i] = selectedSlots[j];
                j++;
            }
            return selectedObjects;
        }

        /// <summary>
        /// A slot copies the Article it holds, and only if InsertStrategy allows it. Networks are
        /// never copied. Modules skip the CanInsert check because their test comes before the
        /// general Identifiable case. Any other Identifiable needs CanInsert, or must be a
        /// Solution.
        /// </summary>
        private IGraph GetSubGraph(IIdentifiable<string> selectedObject)
        {
            if (selectedObject is Slot)
            {
                var module = ((Slot) selectedObject).Target as Article;
                if (null == module || !InsertStrategy.CanInsert(module))
                {
                    return null;
                }
                return new SolutionGraphFactory().CreateSubGraphFromOutgoingEdges(SolutionGraph, module);
            }

            if (selectedObject is Network)
            {
                return null;
            }

            if (selectedObject is Module)
            {
                return SolutionGraph.CreateSubGraphFromOutgoingEdges(selectedObject as Module);
            }

            if (selectedObject is Identifiable)
            {
                if (InsertStrategy.CanInsert(selectedObject) || selectedObject is Solution)
                {
                    return SolutionGraph.CreateSubGraphFromOutgoingEdges(selectedObject as Identifiable);
                }
            }
            return null;
        }
    }
}
