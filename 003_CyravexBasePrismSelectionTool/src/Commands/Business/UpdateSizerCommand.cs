/*
 * Merges a sizer result, delivered as SubGraph, into the solution graph beneath a sizer project
 * tied to LinkedSizerProjectDevice. ExecuteInternal reads the subgraph's first project and copies
 * the overall SizerStatus and EncryptedConfiguration onto the linked device.
 * GetProjectForSizerDevices either removes the sizer project when there are no devices or
 * articles, or reuses or creates it, records the device count and ensures a Sizer connection.
 * CreateSizerDevicesWithArticles matches subgraph devices to existing ones by ReferenceId, updates
 * the matches, copies the rest in and drops existing devices left unmatched. The linked device and
 * the merged devices become the facts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.Messages;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.DriveTechnology;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateSizerCommand : BusinessCommand
    {
        private const string UpdateSizer = "SGA.UpdateSizer";
        private const string SizerProjectNameId = "UpdateSizer.Sizer";
        /// <summary>
        /// Written as SizerDevicesCount on the linked device when the sizer result holds no devices
        /// or no articles.
        /// </summary>
        private const string WithoutSizerDevices = "0";

        protected override string CommandActionContext => UpdateSizer;

        /// <summary>
        /// Set from outside only, and a newly created sizer child project is added beneath this
        /// project.
        /// </summary>
        public Project CurrentProject { private get; set; }

        public Device LinkedSizerProjectDevice { get; set; }

        public ISolutionGraph SubGraph { private get; set; }
        public string EncryptedConfiguration { get; set; }

        protected override void ActionAfterTransactionContextAction()
        { }

        /// <summary>
        /// Requires only a solution graph, because SubGraph and CurrentProject are checked later in
        /// CheckExecuteParameter.
        /// </summary>
        protected override bool CanExecuteInternal(object parameter)
        {
            return SolutionGraph != null;
        }

        protected override bool CheckExecuteParameter()
        {
            if (SubGraph == null)
            {
                throw new CommandException("SubGraph not set as command property");
            }

            if (null == CurrentProject)
            {
                throw new CommandException("Can not find the current project");
            }

            return true;
        }

        /// <summary>
        /// With no existing sizer project a fresh child project is made. Otherwise the existing
        /// project is kept and emptied of devices that lack a ReferenceId.
        /// </summary>
        private Project CreateEmptyProjectForSizerDevices(Project sizerProject)
        {
            if (sizerProject == null)
            {
                return CreateSizerChildProject();
            }

            return RemoveDevices(sizerProject);
        }

        private Project CreateSizerChildProject()
        {
            Solution solution = SolutionGraph.GetSolution();
            IEnumerable<string> projectNames = GetProjectNames(solution);
            // The text for SizerProjectNameId, the "{0}_{1}" pattern and every project name in the
            // solution go to NameHelper.CreateUniqueName. The new project is then flagged Locked
            // with bool.TrueString and attached under CurrentProject.
            Project targetSubProject = SolutionFactory.CreateProject(NameHelper.CreateUniqueName(TextAppComponent.GetText(SizerProjectNameId), "{0}_{1}", projectNames, false));
            targetSubProject.SetProperty("Locked", bool.TrueString, true);
            SolutionGraph.AddProject(CurrentProject, targetSubProject);
            return targetSubProject;
        }

        private void CreateSizerConnection(Project projectWithSizerDevices)
        {
         
            // An existing outgoing Sizer connection from the linked device ends the method, so
            // repeated runs add no second connection. The target of that connection is not
            // compared with projectWithSizerDevices.
            if (SolutionGraph
                .GetDirectOutgoingConnections(LinkedSizerProjectDevice, conn => conn.ConnectionType == "Sizer")
                .FirstOrDefault() != null)
            {
                return;
            }

            Connection connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = "Sizer";
            
            SolutionGraph.Add(connection, LinkedSizerProjectDevice, projectWithSizerDevices);      
        }

        private IEnumerable<Device> CreateSizerDevicesWithArticles(IEnumerable<Device> subDevices, Project project, ISolutionGraph subGraph)
        {
            // Snapshot of the devices already in the project before any are added. Devices created
            // during this call are not in it, so they survive the removal at the end.
            List<Device> sizerDevices = SolutionGraph.GetDevices(project).ToList();
            List<Device> removedSizerDevices = new List<Device>();
            List<Device> sizerDevicesResult = new List<Device>();
            foreach (Device subDevice in subDevices)
            {
                // A device without a ReferenceId can match nothing, so it is always copied in as
                // new.
                if (!subDevice.Properties.ContainsKey("ReferenceId"))
                {
                    Device createdDevice = CreateSubDeviceInSolution(subGraph, subDevice, project);                  
                    sizerDevicesResult.Add(createdDevice);
                    continue;
                }
                string subDeviceReferenceId = subDevice.GetStringPropery("ReferenceId");
                // Matches the first existing device that holds the same ReferenceId key and value
                // pair.
                Device referenceDevice = sizerDevices.FirstOrDefault(
                   refDevice => refDevice.Properties.Contains(
                                       new KeyValuePair<string, object>("ReferenceId", subDeviceReferenceId)));

                // Reuse needs a match whose CPU kind is unchanged. Otherwise the subgraph device
                // is copied in fresh, and the old match, never added to removedSizerDevices, is
                // deleted at the end.
                if (referenceDevice != null && !IsCpuTypeChanged(subDevice, referenceDevice))
                {
                    // bugfix for missing name-change. name was updated in the subDevice, but must be also changed in the reference device

                    if (!referenceDevice.Name.Equals(subDevice.Name))
                    {
                        referenceDevice.Name = subDevice.Name;
                    }
                    // This list holds the matched devices to keep, because the final Remove
                    // deletes every snapshot device not in it.
                    removedSizerDevices.Add(referenceDevice);
                    UpdateReferenceDevice(subGraph, subDevice, referenceDevice);
                    sizerDevicesResult.Add(referenceDevice);
                    continue;
                }
                Device newDevice = CreateSubDeviceInSolution(subGraph, subDevice, project);               
                sizerDevicesResult.Add(newDevice);
            }

            // Example: existing devices R1 and R2, plus subgraph devices matching R1 and one
            // unmatched device. R1 is updated, the unmatched device is added and R2 is removed.
            SolutionGraph.Remove(sizerDevices.Except(removedSizerDevices));

            return sizerDevicesResult;
        }

        /// <summary>
        /// True when exactly one of the two has SizerBasisCpuMlfb. A sub device with it and a
        /// reference without it gives true, while both with or both without give false.
        /// </summary>
        private static bool IsCpuTypeChanged(IBusinessObject subDevice, IBusinessObject referenceDevice)
        {
            return (subDevice.Properties.ContainsKey("SizerBasisCpuMlfb") && !referenceDevice.Properties.ContainsKey("SizerBasisCpuMlfb")) ||
                   (!subDevice.Properties.ContainsKey("SizerBasisCpuMlfb") && referenceDevice.Properties.ContainsKey("SizerBasisCpuMlfb"));
        }

        /// <summary>
        /// Copies the part of the subgraph reachable over outgoing edges from subDevice and takes
        /// its first root node as the device. The copy is then added to the solution with an
        /// association to the project.
        /// </summary>
        private Device CreateSubDeviceInSolution(ISolutionGraph subGraph, INode subDevice, Project project)
        {
            IGraph outgoingSubGraph = subGraph.CreateSubGraphFromOutgoingEdges(subDevice);
            Device device = outgoingSubGraph.RootNodes.FirstOrDefault() as Device;
            IdentifiableAssociation association =
                SolutionFactory.CreateIdentifiableAssociation(project, device);
            SolutionGraph.AddSubGraph(outgoingSubGraph, association);
            return device;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            ISolutionGraph subGraph = SubGraph;
            Solution subSolution = subGraph.GetSolution();
            // First throws when the subgraph holds no project, and only the first project's
            // devices are merged.
            Project subProject = subGraph.GetProjects(subSolution).First();
            var subDevices = subGraph.GetDevices(subProject).ToList();
            // Evaluated lazily, and GetProjectForSizerDevices only checks it with Any.
            var subArticles = subDevices.SelectMany(device => subGraph.GetArticles(device));

            int subDevicesCount = subDevices.Count;
            bool overallSizerStatus = subSolution.GetBooleanPropery("SizerStatus");
            // With no linked device these writes are skipped by the null-conditional operator, yet
            // the null still becomes the first fact.
            LinkedSizerProjectDevice?.SetProperty("SizerStatus", overallSizerStatus, true);
            LinkedSizerProjectDevice?.SetProperty("SizerConfiguration", EncryptedConfiguration, true);

            var sizerProject = GetProjectForSizerDevices(subDevicesCount, subArticles);
            IEnumerable<Device> facts = Enumerable.Repeat(LinkedSizerProjectDevice, 1);
            if (sizerProject != null)
            {
                IEnumerable<Device> sizerDevicesWithArticles = CreateSizerDevicesWithArticles(subDevices, sizerProject, subGraph).ToList();

                // Union drops duplicates, so the linked device appears only once.
                facts = facts.Union(sizerDevicesWithArticles);
            }

            // Both message arguments are null for this transaction.
            TransactionContext transaction = new TransactionContext(UpdateSizer, null, null);
            return new CommandResult
            {
                TransactionContext = transaction,
                Facts = facts
            };
        }

        /// <summary>
        /// Example with 3 subgraph devices and at least one article: the project is reused or
        /// created, "3" is written as SizerDevicesCount on the project and the linked device, and
        /// the connection is ensured. With 0 devices or no articles, the existing project is
        /// removed, "0" is written, null is returned and no devices are merged.
        /// </summary>
        private Project GetProjectForSizerDevices(int subDevicesCount, IEnumerable<Article> subModules)
        {            
            Project project = DriveTechnologyHelper.GetGroupForSizerDevices(SolutionGraph, LinkedSizerProjectDevice);

            if (subDevicesCount == 0 || subModules.Any() == false)
            {
                if (project != null)
                {
                    SolutionGraph.Remove(project);
                }
                LinkedSizerProjectDevice?.SetProperty("SizerDevicesCount", WithoutSizerDevices, true);
                return null;
            }
            Project sizerProject = CreateEmptyProjectForSizerDevices(project);
            sizerProject.SetProperty("SizerDevicesCount", subDevicesCount.ToString(), true);
            LinkedSizerProjectDevice?.SetProperty("SizerDevicesCount", subDevicesCount.ToString(), true);
            CreateSizerConnection(sizerProject);
            return sizerProject;
        }

        /// <summary>
        /// Collects the given project's name and, by recursion, the name of every project beneath
        /// it at any depth. For example, S holding A and B, with C under B, gives S, A, B, C.
        /// </summary>
        private IEnumerable<string> GetProjectNames(Project project)
        {
            List<string> projectNames = new List<string> { project.Name };
            foreach (Project t in SolutionGraph.GetProjects(project))
            {
                if (SolutionGraph.GetProjects(t).Any() == false)
                {
                    projectNames.Add(t.Name);
                    continue;
                }
                projectNames.AddRange(GetProjectNames(t));
            }
            return projectNames;
        }

        /// <summary>
        /// Devices with a ReferenceId stay so that CreateSizerDevicesWithArticles can match them,
        /// and all others are removed.
        /// </summary>
        private Project RemoveDevices(Project sizerProject)
        {
            var devices = SolutionGraph.GetDevices(sizerProject).ToList();
            var subDevices = devices.Where(device => device.Properties.ContainsKey("ReferenceId"));
            SolutionGraph.Remove(devices.Except(subDevices));
            return sizerProject;
        }

        /// <summary>
        /// A sub device with SizerBasisCpuMlfb leaves the reference device's modules as they are.
        /// Otherwise the accessories and rack-plugged modules flagged CreatedBySizer are removed
        /// and replaced by the subgraph's non-rack modules.
        /// </summary>
        private void UpdateReferenceDevice(ISolutionGraph subGraph, Device subDevice, Device referenceDevice)
        {
            if (subDevice.Properties.ContainsKey("SizerBasisCpuMlfb"))
            {
                return;
            }

            var subModules = subGraph.GetArticles<Article>(subDevice).Where(article => !ProductService.IsMemberOfArticleGroup(article.Mlfb, "Rack"))
                                                            .ToList();
            var subModulesPluggedInRacks = SolutionGraph.GetArticlesPluggedInRacks(referenceDevice)
                                                          .Where(article => article.Properties.ContainsKey("CreatedBySizer"))
                                                          .ToList();
            var accessoriesCreatedBySizer = SolutionGraph.GetAccessories(referenceDevice).Where(article =>
                                article.Properties.ContainsKey("CreatedBySizer")).ToList();

            SolutionGraph.Remove(accessoriesCreatedBySizer);
            var cpu = subModulesPluggedInRacks.FirstOrDefault(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"));
            // The CPU's slot is read before the old modules are removed, so the new CPU goes into
            // the same rack.
            var rack = SolutionGraph.GetSlot(cpu);
            Article subCpu = subModules.FirstOrDefault(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu"));
            SolutionGraph.Remove(subModulesPluggedInRacks);
            SolutionGraph.AddArticle(rack, subCpu);
            // Every non-rack module other than the CPU is added to the device itself, not to the
            // rack.
            Article[] otherModules = subModules.Except(new[] { subCpu }).ToArray();
            SolutionGraph.AddArticle(referenceDevice, otherModules);

            // Runs last, on the CPU just placed in the rack.
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(subCpu, SolutionGraph, ProductService);
        }
    }
}
