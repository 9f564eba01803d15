namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;
    using System.Linq;

    using Exceptions;

    using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Collections;
    using Cyravex.Collections.Generic;
    using Cyravex.Graph;
    using Cyravex.Transaction;

    /// <summary>
    /// Create a device with specific article and graph path values command.
    /// </summary>
    public class CreateDevicesWithGraphPathValuesCommand : BusinessCommand
    {
        #region Constants

        private const string DeviceCreate = "SGA.DeviceCreate";

        #endregion

        #region Fields

        private IList<DeviceWithGraphPathValues> _devices;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the action context.
        /// </summary>
        /// <value>
        /// The action context.
        /// </value>
        protected override string CommandActionContext => $"create device with graphPathValues of type '{this.DeviceType}'";

        /// <summary>
        /// Gets the devices with graph path values.
        /// </summary>
        /// <value>The devices.</value>
        public IList<DeviceWithGraphPathValues> Devices
        {
            get
            {
                return this._devices ?? (this._devices = new List<DeviceWithGraphPathValues>());
            }
        }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the target project.
        /// </summary>
        /// <value>The target.</value>
        public Project Target { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Action after the transaction context
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <summary>
        /// Determines whether this instance can execute internal the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// Determine whether the command can execute.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks the execute parameter.
        /// </summary>
        /// <returns>
        /// Check command relevant parameters.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            if (null == this.Target)
            {
                throw new CommandException("target not set as command property");
            }

            if (this.DeviceType == null)
            {
                throw new CommandException("device type not set as command property");
            }

            if (null == this.ProductService.GetDeviceFamily(this.DeviceType))
            {
                throw new CommandException($"Unknown device type '{this.DeviceType}' in create device command.");
            }

            // Every entry needs at least one device; a single count of zero rejects the whole
            // batch instead of skipping that entry.
            if (!this.Devices.Any() || this.Devices.Any(device => device.DeviceCount < 1))
            {
                throw new CommandException("no devices set as command property");
            }

            return true;
        }

        /// <summary>
        /// Creates an article for the given device with calculated values per article.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="articleMlfb">The Article Mlfb.</param>
        /// <param name="device">The device.</param>
        /// <returns>The created article.</returns>
        private Article CreateArticle(string deviceType, string articleMlfb, Device device)
        {
            var article = SolutionProductHelper.CreateArticle(articleMlfb, this.ProductService, deviceType);
            // Unknown mlfbs are skipped without error, so a device can end up with fewer articles
            // than were asked for.
            if (null == article)
            {
                return null;
            }

            // specific device/solution behavior
            article.IsOrder = device.IsOrder;

            // The article must be in the graph before its interfaces and ports are resolved,
            // because that step needs the article's place in the graph.
            DeviceHelper.AddArticle(this.SolutionGraph, device, article);
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, this.SolutionGraph, this.ProductService);
            return article;
        }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="project">Located device container</param>
        /// <param name="deviceType">The device type.</param>
        /// <param name="specialDeviceName">The device name. Used if not null.</param>
        /// <returns>
        /// The created device.
        /// </returns>
        private Device CreateDevice(Project project, string deviceType, string specialDeviceName)
        {
            var deviceName = this.ProductService.GetTextShort(deviceType, this.LocaleAppComponent.CurrentCulture);
            // The name is made unique within the project first. A special name replaces it, and is
            // made unique again in the same way.
            var createName = BusinessCommandHelper.CreateDeviceName(this.SolutionGraph, project, deviceName);

            if (!string.IsNullOrEmpty(specialDeviceName))
            {
                createName = BusinessCommandHelper.CreateDeviceName(this.SolutionGraph, project, specialDeviceName);
            }

            var device = SolutionFactory.CreateDevice(createName, deviceType);

            ProjectHelper.AddDevice(this.SolutionGraph, project, device);
            return device;
        }

        /// <summary>
        /// Creates the device with articles.
        /// </summary>
        /// <param name="additionalInformation">The additional information.</param>
        /// <returns>The created device.</returns>
        private Device CreateDeviceWithArticles(DeviceWithGraphPathValues additionalInformation)
        {
            var device = this.CreateDevice(this.Target, this.DeviceType, additionalInformation.DeviceName);

            this.SetGraphPathValues(additionalInformation.GraphPathValues, device);

            // Repeated mlfbs are grouped, so for example ["A","A","B"] becomes A×2 and B×1.
            foreach (var articleInformation in additionalInformation.ArticleMlfbs.GroupBy(mlfb => mlfb))
            {
                // Articles with network interfaces are created once per occurrence so that each
                // one gets its own ports. Other articles are created once and carry the count as
                // their quantity.
                if (this.ProductService.GetNetworkInterfacesWithNetworkPorts(articleInformation.Key).Any(kvp => true))
                {
                    foreach (var mlfb in Enumerable.Repeat(articleInformation.Key, articleInformation.Count()))
                    {
                        this.CreateArticle(this.DeviceType, mlfb, device);
                    }
                }
                else
                {
                    var createdArticle = this.CreateArticle(this.DeviceType, articleInformation.Key, device);
                    if (createdArticle != null)
                    {
                        // When creation returns null, the count for that mlfb is dropped without
                        // notice.
                        createdArticle.ProposedOrderQuantity = articleInformation.Count();
                    }
                }
            }

            device.SetProperty("ConfigurationIncomplete", additionalInformation.ConfigurationIncomplete);

            BusinessCommandHelper.UpdateLastWriteTime(this.SolutionGraph, device);

            return device;
        }

        /// <summary>
        /// Executes the internal command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// The execution result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var createdDevices = new List<Device>();

            this.Devices.ForEach(
                device =>
                {
                    // DeviceCount copies are created in order from the same information. Each copy
                    // gets its own name because the name is made unique against devices created
                    // earlier.
                    for (int i = 0; i < device.DeviceCount; i++)
                    {
                        createdDevices.Add(this.CreateDeviceWithArticles(device));
                    }
                });

            var context = new TransactionContext(
                DeviceCreate,
                new DevicesCreatedMessage(this, createdDevices),
                new DevicesRemovedMessage(this, createdDevices));

            return new CommandResult { Facts = createdDevices, TransactionContext = context };
        }

        /// <summary>
        /// Sets the graph path values.
        /// </summary>
        /// <param name="graphPathValues">The graph path values.</param>
        /// <param name="device">The device.</param>
        private void SetGraphPathValues(IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, Device device)
        {
            // The extension is associated with the device itself on both ends; all graph path
            // values are stored on this one object.
            var extension = SolutionFactory.CreateIdentifiableAssociation(device, device);
            foreach (var graphPathProperty in graphPathValues)
            {
                extension.SetProperty(graphPathProperty.Key, graphPathProperty.Value);
            }

            DeviceHelper.AddDeviceExtension(this.SolutionGraph, device, extension);
        }

        #endregion
    }
}
