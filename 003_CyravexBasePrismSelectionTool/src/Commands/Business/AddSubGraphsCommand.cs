/*
 * Adds prepared sub graphs to the solution graph as one undoable business command, either under
 * existing targets or under a newly created project. ExecuteInternal picks the path from
 * NewProjectNameId. When it is empty, each sub graph's root is attached to its Target or
 * TargetSubGraphAssociation. Otherwise a project is created under NewProjectParent or the
 * solution, and roots attach to it unless a Target is given. Both paths collect the added roots as
 * result facts, pair a created message with a removed message in a TransactionContext, and store
 * the node to select, which ActionAfterTransactionContextAction hands to the selection helper once
 * the transaction has run.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class AddSubGraphsCommand : BusinessCommand
    {
        /// <summary>
        /// Created lazily by SubGraphMetaInfos, so callers can add entries without first assigning
        /// a list.
        /// </summary>
        private IList<SubGraphMetaInfo> _subGraphMetaInfos;

        /// <summary>
        /// Transaction context names for the two execution paths: DevicesCreate for target mode and
        /// ProjectCreate for project mode.
        /// </summary>
        private const string DevicesCreate = "SGA.DevicesCreate";

        public const string ProjectCreate = "SGA.ProjectCreate";

        public bool DoNotAdjustProjectName { get; set; }

        /// <summary>
        /// Set during execution and read after the transaction. It holds the first added root in
        /// target mode and the new project in project mode.
        /// </summary>
        protected IIdentifiable<string> IdentifiableToSelect { get; set; }

        public string NewProjectNameId { get; set; }

        public Project NewProjectParent { set; get; }

        /// <summary>
        /// Never null, because the first read creates and keeps an empty list. This means only the
        /// emptiness test in CheckExecuteParameter can fail.
        /// </summary>
        public IList<SubGraphMetaInfo> SubGraphMetaInfos => _subGraphMetaInfos ?? (_subGraphMetaInfos = new List<SubGraphMetaInfo>());

        protected override string CommandActionContext => "AddSubGraphs";

        private CommandResult AddSubGraphToTarget()
        {
            var identifiables = new List<IIdentifiable<string>>();
            // Entries without a sub graph, or whose sub graph has no root node, are skipped. Only
            // the first root node of each sub graph is used.
            foreach (var subGraphMetaInfo in SubGraphMetaInfos)
            {
                var subGraph = subGraphMetaInfo.SubGraph;

                if (subGraph == null)
                {
                    continue;
                }

                var rootNode = subGraph.RootNodes.FirstOrDefault();
                if (rootNode == null)
                {
                    continue;
                }

                // The root is recorded even when neither Target nor TargetSubGraphAssociation is
                // set; in that case the sub graph itself is never added to the graph.
                identifiables.Add(rootNode);
                // Target takes precedence over TargetSubGraphAssociation. A fresh association from
                // Target to the root is built, and the target's last write time is updated.
                if (null != subGraphMetaInfo.Target)
                {
                    var subGraphAssociation = new IdentifiableAssociation
                    {
                        Source = subGraphMetaInfo.Target,
                        Target = rootNode
                    };
                    SolutionGraph.AddSubGraph(subGraph, subGraphAssociation);
                    BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, subGraphMetaInfo.Target);
                }
                else if (null != subGraphMetaInfo.TargetSubGraphAssociation)
                {
                    SolutionGraph.AddSubGraph(subGraph, subGraphMetaInfo.TargetSubGraphAssociation);
                    // The source is cast with as, so a source that is not an Identifiable reaches
                    // the helper as null.
                    BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, subGraphMetaInfo.TargetSubGraphAssociation.Source as Identifiable);
                }
            }

            // Both messages keep only the roots that are devices, and the removed message serves
            // as the undo inverse. They are built before OnSubGraphsAdded, so facts added by
            // subclasses are not part of them.
            var businessDevicesCreatedMessage = new DevicesCreatedMessage(this, identifiables.OfType<Device>());

            var businessDevicesRemovedMessage = new DevicesRemovedMessage(this, identifiables.OfType<Device>());

            var transactionContext = new TransactionContext(DevicesCreate, businessDevicesCreatedMessage, businessDevicesRemovedMessage);

            // First throws when no entry produced a root node, so at least one entry must carry a
            // sub graph that has a root.
            IdentifiableToSelect = identifiables.First();

            identifiables.AddRange(OnSubGraphsAdded());

            // Tell the UI we are done
            return new CommandResult
            {
                Facts = identifiables,
                UnhandleErrors = true,
                TransactionContext = transactionContext
            };
        }

        private CommandResult AddSubGraphWithNewProject()
        {
            // The project is created and added to its parent before any sub graph is attached, so
            // it can act as the association source below.
            var createdProject = SolutionFactory.CreateProject(GetProjectName());

            var parentProject = NewProjectParent ?? SolutionGraph.GetSolution();

            SolutionHelper.AddProject(SolutionGraph, parentProject, createdProject);
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, createdProject);

            var identifiables = new List<IIdentifiable<string>>();
            // Create a subgraph for the new project
            foreach (var subGraphMetaInfo in SubGraphMetaInfos)
            {
                var subGraph = subGraphMetaInfo.SubGraph;

                if (subGraph == null)
                {
                    continue;
                }

                var rootNode = subGraph.RootNodes.FirstOrDefault();
                if (rootNode == null)
                {
                    continue;
                }

                identifiables.Add(rootNode);
                var subGraphAssociation = new IdentifiableAssociation
                {
                    Source = subGraphMetaInfo.Target ?? createdProject,
                    Target = rootNode
                };
                SolutionGraph.AddSubGraph(subGraph, subGraphAssociation);
            }

            // The project comes after the roots in the facts list, and it becomes the node
            // selected after the transaction.
            identifiables.Add(createdProject);

            IdentifiableToSelect = createdProject;

            identifiables.AddRange(OnSubGraphsAdded());

            var businessProjectsCreatedMessage = new ProjectCreatedMessage(this, createdProject);

            var businessProjectRemovedMessage = new ProjectRemovedMessage(this, createdProject);

            var transactionContext = new TransactionContext(ProjectCreate, businessProjectsCreatedMessage, businessProjectRemovedMessage);

            // Tell the UI we are done
            return new CommandResult
            {
                Facts = identifiables,
                UnhandleErrors = true,
                TransactionContext = transactionContext
            };
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            // Only an empty list can fail this check, and it fails by throwing rather than by
            // returning false.
            if (SubGraphMetaInfos == null || SubGraphMetaInfos.Any() == false)
            {
                throw new CommandException("SubGraphMetaInfos");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // An empty or null name id selects target mode; any other value creates a new project.
            if (string.IsNullOrEmpty(NewProjectNameId))
            {
                return AddSubGraphToTarget();
            }

            return AddSubGraphWithNewProject();
        }

        private string GetProjectName()
        {
            if (DoNotAdjustProjectName)
            {
                return NewProjectNameId;
            }

            // Otherwise the helper derives the name from NewProjectNameId using the text component
            // and the solution.
            return BusinessCommandHelper.CreateProjectName(TextAppComponent, SolutionGraph, SolutionGraph.GetSolution(), NewProjectNameId);
        }

        protected override void ActionAfterTransactionContextAction()
        {
            BusinessCommandHelper.SelectIdentifiable(StateMachineClientBusiness, this, IdentifiableToSelect);
        }

        /// <summary>
        /// Hook for subclasses to add extra facts to the result. The default adds nothing.
        /// </summary>
        protected virtual IEnumerable<IIdentifiable<string>> OnSubGraphsAdded()
        {
            yield break;
        }
    }
}
