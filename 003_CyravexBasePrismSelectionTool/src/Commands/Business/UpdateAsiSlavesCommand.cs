/*
 * Brings the AS-Interface slaves of a master article in line with the requested additions and
 * removals. Execution first finds the master article's "AsInterface" network, or creates, names
 * and connects a new one. It then picks the project that holds the slave devices and keeps it in
 * _slaveProject. Removal deletes the whole device of each listed slave article. Addition creates
 * one device per requested slave in that project, with its article and accessories, and connects
 * the article to the master network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateAsiSlavesCommand : BusinessCommand
    {
        #region Private Consts

        private const string UpdateAsiSlaves = "SGA.UpdateAsiSlaves";
        /// <summary>
        /// Format handed to NameHelper.CreateUniqueName together with the base text and the names
        /// already in use.
        /// </summary>
        private const string UniqueFormat = "{0}_{1}";

        #endregion //Private Consts

        #region Command

        /// <summary>
        /// Project that receives new slave devices. CreateOrGetAsInterfaceDevicesProject sets it
        /// and CreateMissingAsiDevicesWithArticles reads it, so the first must run before the
        /// second.
        /// </summary>
        private Project _slaveProject;

        protected override string CommandActionContext
        {
            get { return UpdateAsiSlaves; }
        }

        #endregion //COMMAND

        #region COMMAND PARAMETER

        /// <summary>
        /// Article the asi master or a networkinterface of it is selected.
        /// It is also the reference for the networkloads.
        /// </summary>
        public Article MasterArticle { get; set; }

        public IEnumerable<ArticleWithAccessories> SlavesToAdd { get; set; }

        public IEnumerable<Article> SlavesToRemove { get; set; }
        
        /// <summary>
        /// Target Project where project for As-Interface-Devices are created/placed.
        /// </summary>
        public Project TargetProject { get; set; }

        #endregion //COMMAND PARAMETER

        #region OVERRIDES

        protected override void ActionAfterTransactionContextAction()
        {
            // do nothing
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            // At least one of the two lists must contain an item. Both are enumerated here, so
            // both must be set.
            if (!SlavesToAdd.Any() && !SlavesToRemove.Any())
                throw new CommandException("No Articles to add or remove");

            if (TargetProject == null)
                throw new CommandException("target project is not set");

            return true;
        }

        private void ConnectArticleToMasterNetwork(Article article, Network masterNetwork)
        {
            // Only the first interface of type "AsInterface" is connected. An article without one
            // is left unconnected and no error is raised.
            var articleNetworkInterface = NetworkHelper.GetNetworkInterfaces(SolutionGraph, article)
                        .FirstOrDefault(networkInterface => networkInterface.NetworkType == "AsInterface");
           
            if (articleNetworkInterface == null)
                return;

            NetworkHelper.Connect(SolutionGraph, articleNetworkInterface, masterNetwork);
        }

        private Network CreateAndConnectMasterNetwork()
        {
            var newNetwork = SolutionFactory.CreateNetwork("AsInterface");
            var existingNetworkNames = NetworkHelper.GetNetworks(SolutionGraph, "AsInterface").Select(item => item.Name);
            var name = CreateAsiUniqueName(existingNetworkNames);
            newNetwork.Name = name;
            SolutionHelper.AddNetwork(SolutionGraph, SolutionGraph.GetSolution(), newNetwork);

            ConnectArticleToMasterNetwork(MasterArticle, newNetwork);
            return newNetwork;
        }

        private string CreateAsiUniqueName(IEnumerable<string> existingNames)
        {
            // The localized "AsInterface" text for the current culture is the base of every
            // generated network, device and project name. Passing the existing names lets
            // CreateUniqueName avoid a clash.
            return NameHelper.CreateUniqueName(ProductService.GetText("AsInterface",
                LocaleAppComponent.CurrentCulture), UniqueFormat, existingNames, false);
        }

        /// <summary>
        /// This is an iterator, so nothing is created until the ForEach in ExecuteInternal
        /// enumerates it. Existing device names are read again for each slave, so a device created
        /// earlier in the same run is counted and the next name differs.
        /// </summary>
        private IEnumerable<Article> CreateMissingAsiDevicesWithArticles()
        {
            foreach (var slaveToAdd in SlavesToAdd)
            {
                var deviceFactory = DeviceFactoryService.GetFactory("AsInterface", SolutionGraph);
                var existingNames =
                    SolutionGraph.GetDevices(_slaveProject).Select(item => item.Name);

                var uniqueName = CreateAsiUniqueName(existingNames);

                deviceFactory.CreateDevice(_slaveProject, uniqueName);
                var createdArticle = deviceFactory.AddArticle(slaveToAdd.Mlfb);
                deviceFactory.AddAccessories(createdArticle, slaveToAdd.AccessoryMlfbs);
                yield return createdArticle;
            }
        }

        private void CreateOrGetAsInterfaceDevicesProject(Network masterNetwork)
        {
            var articlesOfInterfaces = NetworkHelper.GetSlaveNetworkInterfaces(SolutionGraph, masterNetwork)
                .Select(networkInterface => NetworkHelper.GetArticleForNetworkInterface(SolutionGraph, networkInterface)).ToList();

            //If no slave project exists yet, create a new one
            if (!articlesOfInterfaces.Any())
            {
                // When the master network has no slave interfaces, a new project is created under
                // TargetProject. Its name is unique among TargetProject's projects.
                var slaveProjectsNames = SolutionHelper.GetProjects(SolutionGraph, TargetProject).Select(item => item.Name);
                var newProjectName = CreateProjectName(slaveProjectsNames);
                _slaveProject = SolutionFactory.CreateProject(newProjectName);
                SolutionHelper.AddProject(SolutionGraph, TargetProject, _slaveProject);
            }
            else //else take the first articles project
            {
                // Otherwise new slaves go into the project of the first slave article found, next
                // to the existing slaves.
                var masterArticle = articlesOfInterfaces.FirstOrDefault();
                _slaveProject = SolutionGraph.GetProject(masterArticle);
            }
        }

        private string CreateProjectName(IEnumerable<string> existingProjectsNames)
        {
            var uniqueName = CreateAsiUniqueName(existingProjectsNames);
            var masterDevice = SolutionGraph.GetDevice(MasterArticle);
           
            var configurationProjectName = String.Format("{0} {1}", uniqueName, masterDevice.Name);
            return BusinessCommandHelper.AddCharacterEllipsis(configurationProjectName, 80);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // The first "AsInterface" network the master article belongs to is reused. A new one
            // is created and connected only when there is none.
            var masterNetwork = NetworkHelper.GetNetworks(SolutionGraph, MasterArticle)
                .FirstOrDefault(network => network.NetworkType == "AsInterface")
                ?? CreateAndConnectMasterNetwork();

            CreateOrGetAsInterfaceDevicesProject(masterNetwork);

            // Removal runs before addition, so the names of removed devices are free again when
            // the new device names are made.
            if (SlavesToRemove.Any())
                RemoveRedundantDevicesWithArticles();

            // Each created article is connected to the master network as soon as the iterator
            // yields it.
            if (SlavesToAdd.Any())
                CreateMissingAsiDevicesWithArticles()
                    .ForEach(article => ConnectArticleToMasterNetwork(article, masterNetwork));

            var transactionContext = new TransactionContext(UpdateAsiSlaves);
            return new CommandResult { TransactionContext = transactionContext, Facts = new object[]{TargetProject, masterNetwork} };
        }

        private static string GetNameWithoutMasterName(string name, string formattedMasterName)
        {
            if (!name.Contains(formattedMasterName))
                return name;
            if (name.Length <= formattedMasterName.Length)
                return name;

            return name.Substring(0, name.Length - formattedMasterName.Length);
        }

        private void RemoveRedundantDevicesWithArticles()
        {
            // Each slave article is mapped to its device, and the whole device is removed from the
            // graph, not only the article.
            foreach (var device in SlavesToRemove.Select(slaveToRemove => SolutionGraph.GetDevice(slaveToRemove)))
                SolutionGraph.Remove(device);
        }

        #endregion //OVERRIDES
    }
}
