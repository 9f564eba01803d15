using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    ///     This strategy inserts an object into the solution SolutionGraph. It creates a subSolutionGraph from the object,
    ///     adds it to the solution SolutionGraph and connects it with respect to its type.
    ///     The object has to be an enumeration of sub graphs, otherwise it will be ignored.
    /// </summary>
    public class SolutionGraphInsertStrategy : IInsertStrategy
    {
        /// <summary>
        ///     Sets GraphFatory for creation of SubGraphs and Nodes.
        /// </summary>
        private readonly SolutionGraphFactory _graphFactory;

        /// <summary>
        /// The solution SolutionGraph.
        /// </summary>
        private ISolutionGraph _graph;

        private IStateMachineClientBusiness _stateMachineClientBusiness;

        public SolutionGraphInsertStrategy()
        {
            _graphFactory = new SolutionGraphFactory();
        }

        /// <summary>
        /// Wrapper for using Service Locator for Graph Service
        /// </summary>
        private ISolutionGraph Graph
        {
            // Resolved lazily on first use, so the service locator must be set up before any
            // insert but not when the strategy is constructed.
            get { return _graph ?? (_graph = ServiceLocator.Current.GetInstance<ISolutionGraph>()); }
        }

        private IStateMachineClientBusiness StateMachineClientBusiness
        {
            get { return _stateMachineClientBusiness ?? (_stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>()); }
        }

        /// <summary>
        /// Creates a subGraph for each element in each subGraph and adds the subGraphs to the solution  SolutionGraph.
        /// </summary>
        /// <param name="subGraphs">the prototype sub graphs</param>
        /// <param name="slots"></param>
        private IEnumerable<IGraph> CreateModuleSubGraphsAndAddToSolutionGraph(IEnumerable<IGraph> subGraphs, IEnumerable<Slot> slots)
        {
            //The subGraphs do not have an edge inside, to connect them to the root node inside of the solution Solution graph. Therefore they are added with an added edge into the solution Solution graph.
            //To do that the edges have to be taken from the selected device
            var slotsList = slots.ToList();
            // One enumerator is shared across all subgraphs, so each article consumes the next
            // free rack or module slot and slots are never reused.
            var slotEnumerator = slotsList.GetEnumerator();
            foreach (var subSolution in subGraphs)
            {
                // Only subgraphs rooted in an Article are placed; others are skipped without
                // consuming a slot.
                var firstNode = subSolution.RootNodes.FirstOrDefault() as Article;
                if (null == firstNode)
                {
                    continue;
                }

                var nextSlotExists = slotEnumerator.MoveNext();
                while (nextSlotExists)
                {
                    var currentSlot = slotEnumerator.Current;
                    if (null == currentSlot)
                    {
                        continue;
                    }
                    // Slots pointing at something other than a rack or module are skipped, and the
                    // next slot is tried.
                    if (currentSlot.Target is Rack || currentSlot.Target is Module)
                    {
                        var subGraph = _graphFactory.CreateGraphFromPrototype(subSolution, false);
                        Graph.AddSubGraph(subGraph, currentSlot);
                        // Results are yielded lazily, so nothing is added to the graph until the
                        // caller enumerates the returned sequence.
                        yield return subGraph;
                        // Leaves the slot loop after one placement so the next subgraph starts at
                        // the following slot.
                        break;
                    }
                    nextSlotExists = slotEnumerator.MoveNext();
                }
                // Once slots run out, the remaining subgraphs are not inserted.
                if (!nextSlotExists)
                {
                    break;
                }
            }
        }

        private IEnumerable<IGraph> CreateSubGraphAndAddToSolutionGraph(
            IEnumerable<IGraph> subGraphs, INode target)
        {
            if (target == null)
            {
                yield break;
            }

            //The subGraphs do not have an edge inside, to connect them to the root node inside of the solution Solution graph. Therefore they are added with an added edge into the solution Solution graph.
            //To do that the edges have to be taken from the selected device
            foreach (var subSolution in subGraphs)
            {
                var rootNode = subSolution.RootNodes.FirstOrDefault();
                if (rootNode == null)
                {
                    continue;
                }

                var currentSubGraph = _graphFactory.CreateGraphFromPrototype(subSolution, false);
                // Unlike the slot path, this overload passes the factory so the graph can create
                // the connecting edge to the target.
                Graph.AddSubGraph(_graphFactory, currentSubGraph, target);
                yield return currentSubGraph;
            }
        }

        /// <summary>
        /// Gets the target if the selection state is DevicesSelectedState or ProjectsSelectedState
        /// </summary>
        /// <param name="selectionState"></param>
        /// <returns></returns>
        private object GetTargetAsDevice(SelectionState selectionState)
        {
            var devicesSelectedState = selectionState as DevicesSelectedState;
            if (devicesSelectedState != null)
            {
                // A device selection inserts a new device into the parent project of the selected
                // device, not under that device.
                return Graph.GetParent<Project>(devicesSelectedState.Device);
            }
            var projectsSelectedState = selectionState as ProjectsSelectedState;
            if (projectsSelectedState != null)
            {
                return projectsSelectedState.Project;
            }

            return null;
        }

        /// <summary>
        /// Gets the target if the selection state is SlotsSelectedState or DevicesSelectedState
        /// </summary>
        /// <param name="selectionState"></param>
        /// <returns></returns>
        private static object GetTargetAsModule(SelectionState selectionState)
        {
            var slotsSelectedState = selectionState as SlotsSelectedState;
            if (null != slotsSelectedState)
            {
                return slotsSelectedState.Slots;
            }
            var devicesSelectedState = selectionState as DevicesSelectedState;
            if (null != devicesSelectedState)
            {
                return devicesSelectedState.Devices;
            }

            return null;
        }

        /// <summary>
        /// Gets the target if the selection state is SlotsSelectedState or DevicesSelectedState
        /// </summary>
        /// <param name="selectionState"></param>
        /// <returns></returns>
        private static object GetTargetAsAccessory(SelectionState selectionState)
        {
            var slotsSelectedState = selectionState as SlotsSelectedState;
            if (null != slotsSelectedState)
            {
                return slotsSelectedState.Slots;
            }
            var devicesSelectedState = selectionState as DevicesSelectedState;
            if (null != devicesSelectedState)
            {
                return devicesSelectedState.Devices;
            }

            return null;
        }

        /// <summary>
        /// Gets the solution as target
        /// </summary>
        /// <returns></returns>
        private object GetTargetForPlantConfiguration()
        {
            return Graph.GetSolution();
        }

        /// <summary>
        /// Gets the target if the selection state is ProjectsSelectedState
        /// </summary>
        /// <param name="selectionState"></param>
        /// <returns></returns>
        private static object GetTargetForProject(SelectionState selectionState)
        {
            var projectsSelectedState = selectionState as ProjectsSelectedState;
            return null == projectsSelectedState ? null : projectsSelectedState.Project;
        }

        /// <summary>
        /// Inserts the Subgraphs into the Solutiongraph
        /// </summary>
        /// <param name="subGraphs"></param>
        /// <param name="targetSlots"></param>
        /// <returns></returns>
        private IEnumerable<IGraph> InsertArticles(IEnumerable<IGraph> subGraphs, IEnumerable<Slot> targetSlots)
        {
            var subGraphsList = subGraphs.ToList();
            // Counts subgraphs whose first root is an Article; with none there is nothing to
            // place.
            var aantal = subGraphsList.Select(g => g.RootNodes.FirstOrDefault()).OfType<Article>().Count();
            if (aantal == 0)
            {
                return Enumerable.Empty<IGraph>();
            }

            List<Slot> slotList;
            // Enumerating the target slots may throw, for example when a target is not a slot
            // sequence, and this is treated as no target.
            try
            {
                slotList = targetSlots.ToList();
                if (!slotList.Any())
                {
                    return Enumerable.Empty<IGraph>();
                }
            }
            catch (Exception)
            {
                return Enumerable.Empty<IGraph>();
            }

            // The device is taken from the first selected slot and all placement happens among
            // that device's slots.
            var device = Graph.GetParent<Device>(slotList.First());
            if (null == device)
            {
                throw new InsertStrategyException("no device for the slot found");
            }

            var firstSelectedSlot = slotList.First();
            // A single article with several selected slots is cloned so each slot gets one, for
            // example 1 article and 3 slots gives 2 clones.
            if (aantal == 1 && slotList.Count > 1)
            {
                var toCreateCount = slotList.Count - aantal;
                for (var i = 0; i < toCreateCount; i++)
                {
                    var graph = _graphFactory.CreateGraph();
                    _graphFactory.CloneGraph(subGraphsList.First(), graph);
                    subGraphsList.Add(graph);
                }
            }

            // All slots of the device in search order; placement starts at the first selected slot
            // and continues through later ones, not only the selected ones.
            var selecetdSlots = BreathFirstSearch
                .OutgoingEdges((SolutionGraph)Graph, device)
                .OfType<Slot>()
                .ToList();
            var selectedIndex = selecetdSlots.FindIndex(0, s => s == firstSelectedSlot);
            // If the first selected slot is not among the device's outgoing slots, placement
            // starts at the device's first slot.
            if (-1 == selectedIndex)
            {
                return CreateModuleSubGraphsAndAddToSolutionGraph(subGraphsList, selecetdSlots);
            }

            return CreateModuleSubGraphsAndAddToSolutionGraph(subGraphsList,
                                                              selecetdSlots.GetViewBetween(selectedIndex,
                                                                                           selecetdSlots.Count - 1));
        }

        #region IInsertStrategy Members

        /// <summary>
        /// Checks if the obj can be inserted
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool CanInsert(object obj)
        {
            var target = GetTarget(obj);
            return target != null;
        }

        /// <summary>
        /// Gets the target for the nodes inserted. It depends on the current selection state
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object GetTarget(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            if (obj is Model.Solution)
            {
                return null;
            }

            // Without a selection state only the waiting state is accepted, and there only a
            // device gets the solution as target.
            var selectionState = StateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (selectionState == null)
            {
                var businessWaitingForInputState = StateMachineClientBusiness.GetCurrentState() as BusinessWaitingForInputState;
                if (businessWaitingForInputState == null)
                {
                    return null;
                }
                if (obj is Device)
                {
                    return Graph.GetSolution();
                }
            }

            // With a waiting state and no selection, selectionState is null here and the helpers
            // below return null for non-device objects.
            if (obj is Project)
            {
                return GetTargetForProject(selectionState);
            }

            if (obj is Device)
            {
                return GetTargetAsDevice(selectionState);
            }

            if (obj is Module)
            {
                return GetTargetAsModule(selectionState);
            }

            if (obj is Accessory)
            {
                return GetTargetAsAccessory(selectionState);
            }

            return null;
        }

        /// <summary>
        /// Inserts the object with the target
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="targets"></param>
        /// <returns></returns>
        public IEnumerable<object> Insert(object obj, params object[] targets)
        {
            var subGraphEnumerable = obj as IEnumerable<IGraph>;
            if (subGraphEnumerable == null)
            {
                return Enumerable.Empty<object>();
            }
            var subGraphList = subGraphEnumerable.ToList();

            // First throws on an empty list, so callers must pass at least one subgraph.
            var firstSubGraphRootNode = subGraphList.Select(g => g.RootNodes.FirstOrDefault()).First();
            if (firstSubGraphRootNode is Module)
            {
                var targetSlots =
                    targets.OfType<IEnumerable<Slot>>().SelectMany(t => t).Where(x => x != null).OrderBy(s => s.SlotPositionInRack).ToArray();
                return InsertArticles(subGraphList, targetSlots);
            }

            if (firstSubGraphRootNode is Accessory)
            {
                var sorted =
                    targets.SelectMany(t => t as IEnumerable<Slot>).OrderBy(s => s.SlotPositionInRack);
                return InsertArticles(subGraphList, sorted);
            }

            // Checked after Module and Accessory so those types take the slot-based path first.
            if (firstSubGraphRootNode is Identifiable)
            {
                var target = targets.OfType<INode>().FirstOrDefault();
                if (target != null)
                {
                    return CreateSubGraphAndAddToSolutionGraph(subGraphList, target);
                }

                return Enumerable.Empty<object>();
            }

            return Enumerable.Empty<object>();
        }

        #endregion IInsertStrategy Members
    }
}
