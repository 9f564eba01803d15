/*
 * Imports one local solution graph into the global SolutionGraph and resolves devices that clash
 * with existing ones in the way chosen by a ProjectImportMode. ExecuteInternal dispatches to one
 * of three handlers. Each handler first deals with the conflicts. AddLocalGraph then copies the
 * solution name and recursively merges projects, matched by name, together with their non-project
 * children as sub-graphs. AddMissingConnections re-adds the local connection edges to the global
 * graph. Every attached identifiable and the global solution are collected in _facts, which
 * CreateCommandResult turns into the result and a transaction context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public sealed class ImportEngineeringProjectCommand : AddSubGraphsCommand
    {
        /// <summary>
        /// Text key that is localized through TextAppComponent to name the project that receives
        /// renamed conflicting devices in the new-group mode.
        /// </summary>
        private const string DefaultImportProjectName = "IPCC.EngineeringProjectImported_AutomationMLGroupName";
        private const string ConfigurationImported = "IPCC.EngineeringProjectImported";
        private const string CommandContext = "ImportProjectConfiguration";

        protected override string CommandActionContext => CommandContext;

        private Project AddDefaultProject(ISolutionGraph solutionGraph, Solution solution)
        {
            string defaultImportProjectNameLocalized = TextAppComponent.GetText(DefaultImportProjectName);
            return solutionGraph.CreateProject(solution, defaultImportProjectNameLocalized);
        }

        private void AddIdentifiables(ISolutionGraph solutionGraph, Project project, IEnumerable<Identifiable> identifiables)
        {
            foreach(Identifiable identifiable in identifiables)
            {
                ISolutionGraph subGraph = SolutionGraphHelper.CreateSubGraph(solutionGraph, identifiable);

                AddSubGraph(project, subGraph, identifiable);
            }
        }

        /// <summary>
        /// The local solution's name overwrites the global one. Both solutions are then passed as
        /// the root projects of the recursive merge, so the local solution's contents end up under
        /// the global solution.
        /// </summary>
        private void AddLocalGraph(ISolutionGraph localGraph)
        {
            Solution localSolution = localGraph.GetSolution();
            Solution globalSolution = SolutionGraph.GetSolution();

            UpdateSolutionName(globalSolution, localSolution);

            AddProjectsWithIdentifiables(localGraph, globalSolution, localSolution);
        }

        /// <summary>
        /// Both LogicalConnection and Connection edges of the local sub-graph are added to the
        /// global graph. Each handler calls this after AddLocalGraph, when the local identifiables
        /// have already been attached there.
        /// </summary>
        private void AddMissingConnections(SubGraphMetaInfo metaInfo)
        {
            IEnumerable<IdentifiableAssociation> connections = GetSubGraphConnections(metaInfo);
            IGraph graph = SolutionGraph;
            foreach (IdentifiableAssociation identifiableAssociation in connections)
            {
                graph.AddEdge(identifiableAssociation);
            }
        }

        /// <summary>
        /// Non-project children of localProject are attached under globalProject first. Each local
        /// child project is then either added under globalProject, when no direct child project has
        /// the same name, or merged into the existing project with that name. In the first case,
        /// the recursion uses the local project object itself as the merge target.
        /// </summary>
        private void AddProjectsWithIdentifiables(ISolutionGraph localGraph, Project globalProject, Project localProject)
        {
            IEnumerable<Identifiable> directChildren = GetChildrenWithoutProjects(localGraph, localProject);
            AddIdentifiables(localGraph, globalProject, directChildren);

            foreach (Project childrenLocalProject in GetProjects(localGraph, localProject))
            {
                Project existingProject = GetExistingChildrenProjectsByName(globalProject, childrenLocalProject);
                if (null == existingProject)
                {
                    SolutionHelper.AddProject(SolutionGraph, globalProject, childrenLocalProject);

                    AddProjectsWithIdentifiables(localGraph, childrenLocalProject, childrenLocalProject);
                }
                else
                {
                    AddProjectsWithIdentifiables(localGraph, existingProject, childrenLocalProject);
                }
            }
        }

        private void AddSubGraph(Project project, ISolutionGraph subGraph, Identifiable identifiable)
        {
            // The association edge runs from the project to the identifiable; the subgraph is
            // attached with this edge.
            IdentifiableAssociation associationEdge = new IdentifiableAssociation { Source = project, Target = identifiable };
            SolutionGraph.AddSubGraph(subGraph, associationEdge);

            // The project's last-write time is updated and the identifiable is recorded as a fact
            // for the result.
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, project);

            _facts.Add(identifiable);
        }

        /// <summary>
        /// The command is executable only when there is exactly one meta info, that meta info has
        /// no Target, and the parameter is a ProjectImportMode. ExecuteInternal relies on this for
        /// its cast and its use of First.
        /// </summary>
        protected override bool CanExecuteInternal(object parameter)
        {
            if (SubGraphMetaInfos.Count == 1)
            {
                if (null == SubGraphMetaInfos.First().Target)
                {
                    return parameter is ProjectImportMode;
                }
            }

            return false;
        }

        private CommandResult CreateCommandResult()
        {
            // The same device facts feed both the created and the removed message, and both are
            // handed to the transaction context as future messages.
            DevicesCreatedMessage devicesCreatedMessage = new DevicesCreatedMessage(this, _facts.OfType<Device>());
            DevicesRemovedMessage devicesRemovedMessage = new DevicesRemovedMessage(this, _facts.OfType<Device>());

            IMessage[] futureMessages = { devicesCreatedMessage, devicesRemovedMessage };
            TransactionContext transactionContext = new TransactionContext(ConfigurationImported, futureMessages);

            // Every handler adds the global solution to _facts before anything else, so the
            // solution becomes the identifiable to select.
            if (_facts.Any())
            {
                IdentifiableToSelect = _facts.First();
            }
            return new CommandResult
            {
                Facts = _facts,
                UnhandleErrors = true,
                TransactionContext = transactionContext
            };
        }

        /// <summary>
        /// This handler serves the NoImport and Cancelled modes. Local devices whose names match
        /// any global device are reset and removed from the local graph before the merge, so only
        /// the global versions remain. For example, a local "PLC1" is dropped when the global graph
        /// already has a "PLC1", in whatever project it sits.
        /// </summary>
        private CommandResult DoNotImportConflictingDevices(SubGraphMetaInfo metaInfo)
        {
            ISolutionGraph localGraph = metaInfo.SubGraph;

            List<Device> conflictingDevices = GetConflictingDevicesLocal(localGraph).ToList();
            Solution originalSolution = SolutionGraph.GetSolution();
            _facts.Add(originalSolution);

            if (conflictingDevices.Any())
            {
                RemoveConflictingDevices(localGraph, conflictingDevices);
            }

            AddLocalGraph(localGraph);
            AddMissingConnections(metaInfo);

            return CreateCommandResult();
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The cast holds because CanExecuteInternal accepted only a ProjectImportMode. The
            // modes are handled in pairs, and any other value throws.
            ProjectImportMode importMode = (ProjectImportMode) parameter;
            SubGraphMetaInfo metaInfo = GetMetaInfo();

            switch (importMode)
            {
                case ProjectImportMode.NewGroup:
                case ProjectImportMode.ImportIntoNewGroup:
                    return ImportConflictingDevicesAsNewGroup(metaInfo);
                case ProjectImportMode.NoImport:
                case ProjectImportMode.Cancelled:
                    return DoNotImportConflictingDevices(metaInfo);
                case ProjectImportMode.ReplaceItems:
                case ProjectImportMode.ReplaceAndImport:
                    return ReplaceConflictingDevices(metaInfo);
                default:
                    throw new Exception($"Mode {importMode} is not supported by {nameof(ImportEngineeringProjectCommand)}");
            }
        }

        private static IEnumerable<Identifiable> GetChildrenWithoutProjects(ISolutionGraph localGraph, Identifiable identifiable)
        {
            // The exact type is compared, so an identifiable whose type derives from Project
            // passes this filter and is attached as an ordinary child.
            return localGraph.GetDirectChildren<Identifiable>(identifiable).Where(item => item.GetType() != typeof(Project));
        }

        /// <summary>
        /// A global device conflicts only when a local device has the same name and the project
        /// paths of the two devices match by name, with solution names ignored. Local device names
        /// must be unique here, because ToDictionary throws on a duplicate key.
        /// </summary>
        private IEnumerable<Device> GetConflictingDevicesGlobal(ISolutionGraph localGraph)
        {
            IEnumerable<Device> localDevices = localGraph.GetIdentifiables<Device>();
            List<Device> globalDevices = SolutionGraph.GetIdentifiables<Device>().ToList();
            var deviceSolutionTreeDictionary = localDevices.ToDictionary(localDevice => localDevice.Name, localDevice => SolutionGraphHelper.GetSolutionTree(localGraph, localGraph.GetProject(localDevice)).ToList());
            var conflictingDevices = new List<Device>();
            globalDevices.ForEach(globalDevice =>
            {
                Project project = SolutionGraph.GetProject(globalDevice);
                var devSolutionTree = SolutionGraphHelper.GetSolutionTree(SolutionGraph, project).ToList();
                if (deviceSolutionTreeDictionary.ContainsKey(globalDevice.Name) && SolutionTreesEqual(devSolutionTree, deviceSolutionTreeDictionary[globalDevice.Name]))
                {
                    conflictingDevices.Add(globalDevice);
                }
            });
            return conflictingDevices;
        }

        /// <summary>
        /// Unlike the global check, a local device conflicts on name alone, whatever project it
        /// sits in.
        /// </summary>
        private IEnumerable<Device> GetConflictingDevicesLocal(ISolutionGraph localGraph)
        {
            List<Device> localDevices = localGraph.GetIdentifiables<Device>().ToList();
            IEnumerable<Device> globalDevices = SolutionGraph.GetIdentifiables<Device>();
            IEnumerable<string> globalDeviceNames = globalDevices.Select(globalDevice => globalDevice.Name);
            var conflictingDevices = new List<Device>();
            localDevices.ForEach(localDevice =>
            {
                if (globalDeviceNames.Contains(localDevice.Name))
                {
                    conflictingDevices.Add(localDevice);
                }
            });
            return conflictingDevices;
        }

        private Project GetExistingChildrenProjectsByName(Project globalProject, Project childrenLocalProject)
        {
            // Returns null when globalProject has no direct child project with that name, which
            // tells the caller to add the local project.
            return SolutionGraph.GetDirectChildren<Project>(globalProject).FirstOrDefault(p => p.Name == childrenLocalProject.Name);
        }

        private SubGraphMetaInfo GetMetaInfo()
        {
            return SubGraphMetaInfos.First();
        }

        private static IEnumerable<Project> GetProjects(ISolutionGraph localGraph, Project localProject)
        {
            return localGraph.GetDirectChildren<Project>(localProject);
        }

        private IEnumerable<IdentifiableAssociation> GetSubGraphConnections(SubGraphMetaInfo metaInfo)
        {
            IEnumerable<LogicalConnection> logicalConnections = metaInfo.SubGraph.GetIdentifiableAssociations<LogicalConnection>();
            IEnumerable<Connection> connections = metaInfo.SubGraph.GetIdentifiableAssociations<Connection>();
            
            return logicalConnections.OfType<IdentifiableAssociation>().Concat(connections);
        }

        /// <summary>
        /// This handler serves the NewGroup and ImportIntoNewGroup modes. Conflicting local devices
        /// are kept, but they and their children get fresh AutomationMlId values. They are then
        /// moved into a new project named by the localized key inside the local solution. That
        /// project merges like any other child project, so an existing global project with the same
        /// name receives them.
        /// </summary>
        private CommandResult ImportConflictingDevicesAsNewGroup(SubGraphMetaInfo metaInfo)
        {
            ISolutionGraph localGraph = metaInfo.SubGraph;
            List<Device> conflictingDevicesLocal = GetConflictingDevicesLocal(localGraph).ToList();
            Solution localSolution = localGraph.GetSolution();
            Solution globalSolution = SolutionGraph.GetSolution();
            _facts.Add(globalSolution);

            ReplaceConflictingDevicesGuids(localGraph, conflictingDevicesLocal);

            Project defaultProject = AddDefaultProject(localGraph, localSolution);
            MoveIdentifiables(localGraph, defaultProject, conflictingDevicesLocal);
            _facts.Add(defaultProject);

            AddLocalGraph(localGraph);
            AddMissingConnections(metaInfo);

            return CreateCommandResult();
        }

        private static void MoveIdentifiables(ISolutionGraph solutionGraph, Project newProject, IEnumerable<Identifiable> identifiables)
        {
            IGraph graph = solutionGraph;

            foreach(Identifiable identifiable in identifiables)
            {
                // The first incoming edge is removed and replaced by an edge from newProject with
                // the default aggregation. An identifiable with no incoming edge makes First
                // throw.
                IEdge edge = graph.GetIncomingEdges(identifiable).First();
                IdentifiableAssociation newEdge = new IdentifiableAssociation
                {
                    Source = newProject,
                    Target = identifiable,
                    Aggregation = default(AggregationType)
                };
                graph.RemoveEdges(edge.Yield());
                graph.AddEdge(newEdge);
            }
        }

        private static void RemoveConflictingDevices(ISolutionGraph solutionGraph, IEnumerable<Device> conflictingDevices)
        {
            foreach (Device device in conflictingDevices)
            {
                List<Device> affectedDevices;
                // Network properties are reset before the device is removed from the graph.
                BusinessCommandHelper.ResetAllNetworkProperties(solutionGraph, device, out affectedDevices);
                solutionGraph.Remove(device);
            }
        }

        /// <summary>
        /// This handler serves the ReplaceItems and ReplaceAndImport modes. Global devices that
        /// match a local device by name and project path are reset and removed. The whole local
        /// graph is then merged, so the local versions take their place.
        /// </summary>
        private CommandResult ReplaceConflictingDevices(SubGraphMetaInfo metaInfo)
        {
            ISolutionGraph localGraph = metaInfo.SubGraph;
            List<Device> conflictingDevices = GetConflictingDevicesGlobal(localGraph).ToList();
            Solution originalSolution = SolutionGraph.GetSolution();
            
            if (conflictingDevices.Any())
            {
                RemoveConflictingDevices(SolutionGraph, conflictingDevices);
            }

            _facts.Add(originalSolution);
            AddLocalGraph(localGraph);
            AddMissingConnections(metaInfo);

            return CreateCommandResult();
        }

        private static void ReplaceConflictingDevicesGuids(ISolutionGraph localGraph, IEnumerable<Device> conflictingDevicesLocal)
        {
            foreach (Device device in conflictingDevicesLocal)
            {
                // Each conflicting device, and each identifiable GetChildren returns for it, gets
                // a newly generated GUID string as its AutomationMlId.
                device.SetProperty("AutomationMlId", Guid.NewGuid().ToString());
                foreach(Identifiable childrenIdentifiable in localGraph.GetChildren<Identifiable>(device))
                {
                    childrenIdentifiable.SetProperty("AutomationMlId", Guid.NewGuid().ToString());
                }
            }
        }

        /// <summary>
        /// Holds the facts in the order they were added, with the global solution first. This list
        /// is the collection returned in the CommandResult.
        /// </summary>
        private readonly IList<IIdentifiable<string>> _facts = new List<IIdentifiable<string>>();

        /// <summary>
        /// The trees are compared position by position, and the names must match except where both
        /// entries are Solutions. For example, [SolA, P1, P2] equals [SolB, P1, P2], but [SolA, P1]
        /// does not equal [SolA, P2], and trees of different length never match.
        /// </summary>
        private bool SolutionTreesEqual(IReadOnlyList<Identifiable> tree, IReadOnlyList<Identifiable> localTree)
        {
            if (tree.Count != localTree.Count)
            {
                return false;
            }

            for (int i = 0; i < localTree.Count; i++)
            {
                if ((tree[i] is Solution && localTree[i] is Solution) == false &&
                    tree[i].Name != localTree[i].Name)
                {
                    return false;
                }    
            }

            return true;
        }

        private void UpdateSolutionName(Solution globalSolution, Solution localSolution)
        {
            globalSolution.Name = localSolution.Name;

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, globalSolution);
        }
    }
}
