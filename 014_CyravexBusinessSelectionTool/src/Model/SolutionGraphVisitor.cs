namespace Cyravex.Business.SelectionTool.Model
{
    using System.Collections.Generic;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using System.Linq;

    /// <summary>
    /// A solution graph visitor.
    /// </summary>
    public class SolutionGraphVisitor
    {
        /// <summary>
        /// Gets the graph.
        /// </summary>
        /// <value>
        /// The graph.
        /// </value>
        protected ISolutionGraph Graph { get; private set; }

        #region Public methods

        /// <summary>
        /// Visits the specified graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public void Visit(ISolutionGraph graph)
        {
            // The graph is stored before the walk because every helper call in the Visit methods
            // reads it through this property.
            this.Graph = graph;

            // A null solution ends the walk silently in VisitSolution; a null graph throws here.
            this.VisitSolution(graph.GetSolution());
        }

        #endregion
        #region Protected methods

        /// <summary>
        /// Visits the accessory.
        /// </summary>
        /// <param name="accessory">The accessory.</param>
        protected virtual void VisitAccessory(Accessory accessory)
        {
            // nothing to do, has no ArticleContainer
        }

        /// <summary>
        /// Visits the article.
        /// </summary>
        /// <param name="article">The article.</param>
        protected virtual void VisitArticle(Article article)
        {
            // Each cast yields null for a non-matching type, so at most one of the branches below
            // runs.
            var rack = article as Rack;
            var module = article as Module;
            var accessory = article as Accessory;

            if (null != rack)
            {
                this.VisitRack(rack);
            }
            else if (null != module)
            {
                this.VisitModule(module);
            }
            else if (null != accessory)
            {
                this.VisitAccessory(accessory);
            }

            // The direct articles in the device and deeper
            var allArticles = ArticleHelper.GetDirectArticles(this.Graph, article);
            this.VisitArticles(allArticles);

            // Network data
            var networkInterfaces =
                NetworkHelper
                    .GetNetworkInterfaces(
                        this.Graph,
                        article,
                        NetworkHelper.ConnectionMode.All).ToList();

            // Network interfaces are visited after the article's children, so a subclass sees the
            // children first.
            this.VisitNetworkInterfaces(networkInterfaces);
        }

        /// <summary>
        /// Visits the article container.
        /// </summary>
        /// <param name="articleContainer">The article container.</param>
        protected virtual void VisitArticleContainer(ArticleContainer articleContainer)
        {
            // The false argument is passed on to the helper; the articles it returns are walked
            // recursively through VisitArticle.
            var directArticles = ArticleContainerHelper.GetArticles<Article>(this.Graph, articleContainer, false);
            this.VisitArticles(directArticles);
        }

        /// <summary>
        /// Visits the article containers.
        /// </summary>
        /// <param name="articleContainers">The article containers.</param>
        protected virtual void VisitArticleContainers(IEnumerable<ArticleContainer> articleContainers)
        {
            foreach (var container in articleContainers)
            {
                this.VisitArticleContainer(container);
            }
        }

        /// <summary>
        /// Visits the configurationOption container.
        /// </summary>
        /// <param name="configurationOptionContainers">The configurationOption container.</param>
        protected virtual void VisitConfigurationOptionContainers(IEnumerable<ConfigurationOptionContainer> configurationOptionContainers)
        {
            foreach (var container in configurationOptionContainers)
            {
                this.VisitConfigurationOptionContainer(container);
            }
        }

        /// <summary>
        /// Visits the configurationOption container.
        /// </summary>
        /// <param name="configurationOptionContainer">The configurationOption container.</param>
        protected virtual void VisitConfigurationOptionContainer(ConfigurationOptionContainer configurationOptionContainer)
        {
            // Options are fetched from the given container, so each container visit walks only
            // its own options.
            var configurationOptions = SolutionGraphExtension.GetDirectChildren<ConfigurationOption>(this.Graph, configurationOptionContainer, false);
            foreach (var configurationOption in configurationOptions)
            {
                this.VisitConfigurationOption(configurationOption);
            }
        }

        /// <summary>
        /// Visits the configurationOptions.
        /// </summary>
        /// <param name="configurationOption">The configurationOption.</param>
        protected virtual void VisitConfigurationOption(ConfigurationOption configurationOption)
        {
        }

        /// <summary>
        /// Visits the articles.
        /// </summary>
        /// <param name="articles">The articles.</param>
        protected virtual void VisitArticles(IEnumerable<Article> articles)
        {
            foreach (var article in articles)
            {
                this.VisitArticle(article);
            }
        }

        /// <summary>
        /// Visits the device.
        /// </summary>
        /// <param name="device">The device.</param>
        protected virtual void VisitDevice(Device device)
        {
            // The list is materialized before visiting, so a subclass that changes the graph
            // during the visit does not change this enumeration.
            var directArticles = DeviceHelper.GetArticlesDirectlyInDevice<Article>(this.Graph, device, true).ToList();
            this.VisitArticles(directArticles);
        }

        /// <summary>
        /// Visits the devices.
        /// </summary>
        /// <param name="devices">The devices.</param>
        protected virtual void VisitDevices(IEnumerable<Device> devices)
        {
            foreach (var device in devices)
            {
                this.VisitDevice(device);
            }
        }

        /// <summary>
        /// Visits the module.
        /// </summary>
        /// <param name="module">The module.</param>
        protected virtual void VisitModule(Module module)
        {
            // Get the direct and all indirect (slot) modules
            var directArticles = ArticleHelper.GetDirectArticles(this.Graph, module);
        }

        /// <summary>
        /// Visits the network.
        /// </summary>
        /// <param name="network">The network.</param>
        protected virtual void VisitNetwork(Network.Network network)
        {
            // nothing to do, has no ArticleContainer
        }

        /// <summary>
        /// Visits the network interface.
        /// </summary>
        /// <param name="networkInterface">The network interface.</param>
        protected virtual void VisitNetworkInterface(NetworkInterface networkInterface)
        {
        }

        /// <summary>
        /// Visits the network interfaces.
        /// </summary>
        /// <param name="networkInterfaces">The network interfaces.</param>
        protected virtual void VisitNetworkInterfaces(IEnumerable<NetworkInterface> networkInterfaces)
        {
            foreach (var networkInterface in networkInterfaces)
            {
                this.VisitNetworkInterface(networkInterface);
            }
        }

        /// <summary>
        /// Visits the networks.
        /// </summary>
        /// <param name="networks">The networks.</param>
        protected virtual void VisitNetworks(IEnumerable<Network.Network> networks)
        {
            foreach (var network in networks)
            {
                this.VisitNetwork(network);
            }
        }

        /// <summary>
        /// Visits the project.
        /// </summary>
        /// <param name="project">The project.</param>
        protected virtual void VisitProject(Project project)
        {
            // Subprojects are visited before the project's own devices, giving a depth-first order
            // over the project tree.
            var subProjects = SolutionHelper.GetProjects(this.Graph, project);
            this.VisitProjects(subProjects);

            // Use devices from the project (no subprojects)
            var devices = ProjectHelper.GetDirectDevices(this.Graph, project, false);
            this.VisitDevices(devices);
        }

        /// <summary>
        /// Visits the projects.
        /// </summary>
        /// <param name="projects">The projects.</param>
        protected virtual void VisitProjects(IEnumerable<Project> projects)
        {
            foreach (var project in projects)
            {
                this.VisitProject(project);
            }
        }

        /// <summary>
        /// Visits the rack.
        /// </summary>
        /// <param name="rack">The rack.</param>
        protected virtual void VisitRack(Rack rack)
        {
        }

        /// <summary>
        /// Visits the solution.
        /// </summary>
        /// <param name="solution">The solution.</param>
        protected virtual void VisitSolution(Solution solution)
        {
            // A graph without a solution yields an empty walk rather than an exception.
            if (null == solution)
            {
                return;
            }

            // Use all networks from the whole Solution
            var networks = SolutionHelper.GetNetworks(this.Graph, solution);
            this.VisitNetworks(networks);

            // Use all ArticleContainers from the whole solution
            var articlecontainer = SolutionHelper.GetArticleContainers(this.Graph, solution);
            this.VisitArticleContainers(articlecontainer);

            // Use all ConfigurationOptionContainer from the whole solution
            var configurationContainer = ConfigurationOptionHelper.GetConfigurationOptionContainers(this.Graph, solution);
            this.VisitConfigurationOptionContainers(configurationContainer);

            // Use all projects from the solution
            var projects = SolutionHelper.GetProjects(this.Graph, solution);
            this.VisitProjects(projects);

            // Use all devices from the solution (no Project)
            var devices = SolutionGraphExtension.GetDirectChildren<Device>(this.Graph, solution, false);
            this.VisitDevices(devices);
        }

        #endregion
    }
}
