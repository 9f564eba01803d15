/*
 * Base class for the device factories: it holds the services, the solution graph and the one
 * device a factory works on. A factory gets that device once, either from CreateDevice, which
 * calls the subclass's CreateDeviceInternal, or from SetDeviceInternal for an existing device.
 * Methods that need the device call FactoryHasDevice first, which throws DeviceFactoryException
 * when there is none. Subclasses supply DeviceType and article placement; accessories,
 * connections, properties and the default article-type check are shared here.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    public abstract class DeviceFactory : IDeviceFactory
    {
        protected abstract string DeviceType { get; }

        public abstract Article AddArticle(string mlfb);

        public abstract Article AddArticle(Rack rack, string slotName, string mlfb);

        public abstract Device CreateDeviceInternal(Project project, string name);

        protected DeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
        {
            LocaleAppComponent = localeAppComponent;
            AccessoryTypeService = accessoryTypeService;
            ProductService = productService;
            SolutionGraph = solutionGraph;
        }

        protected IAccessoryTypeService AccessoryTypeService { get; }

        /// <summary>
        /// Null until CreateDevice or SetDeviceInternal assigns it.
        /// </summary>
        protected Device Device { get; set; }

        protected ILocaleAppComponent LocaleAppComponent { get; }

        protected IProductService ProductService { get; }

        protected ISolutionGraph SolutionGraph { get; }

        /// <summary>
        /// Throws when there is no device. Each mlfb is added in order under the given article; an
        /// article that is not a Module gets no accessories.
        /// </summary>
        public virtual void AddAccessories(Article article, IEnumerable<string> accessoryMlfbs)
        {
            FactoryHasDevice();

            foreach (var mlfb in accessoryMlfbs)
            {
                AddAccessory(article, mlfb, Device.DeviceTypeId);
            }
        }

        protected void AddAccessory(Article parent, string mlfb, string deviceType)
        {
            var module = parent as Module;
            if (null == module) { return; }

            // The accessory is created in the graph under the module first; its network interfaces
            // and ports are set afterwards.
            var accessory = SolutionGraph.CreateAccessory(module, mlfb);
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(accessory, SolutionGraph, ProductService);
        }

        public virtual void AddAuxiliarySwitch(string auxiliarySwitchMlfb, string allowedSlot)
        {
        }

        public virtual void AddDefaultAccessories(Article article)
        {
        }

        public virtual void AddRackWithSlots()
        {
        }

        /// <summary>
        /// Decides from the product service's type code. "M" gives true; "R", "A" and any other or
        /// unknown code give false.
        /// </summary>
        public virtual bool CanAddArticle(string articleMlfb)
        {
            switch (ProductService.GetArticleType(articleMlfb))
            {
                case "R":
                case "A":
                    return false;
                case "M":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null or empty mlfb or device type throws DeviceFactoryException before any article is
        /// created.
        /// </summary>
        protected Article CreateArticle(string mlfb, string deviceType)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                throw new DeviceFactoryException("Mlfb is not set.");
            }

            if (string.IsNullOrEmpty(deviceType))
            {
                throw new DeviceFactoryException("DeviceType is not set.");
            }

            return SolutionProductHelper.CreateArticle(mlfb, ProductService, deviceType);
        }

        /// <summary>
        /// The connection type is set before ConnectionHelper.Add links the connection between
        /// source and target in the graph.
        /// </summary>
        public virtual Connection CreateConnectionInternal(Device source, Device target, string connectionType)
        {
            var newConnection = SolutionFactory.CreateConnection();
            newConnection.ConnectionType = connectionType;
            ConnectionHelper.Add(SolutionGraph, newConnection, source, target);

            return newConnection;
        }

        /// <summary>
        /// A factory owns one device. A second call, or a call after SetDeviceInternal, throws.
        /// </summary>
        public Device CreateDevice(Project project, string name)
        {
            if (null != Device)
            {
                throw new DeviceFactoryException("Factory already has a Device");
            }
            Device = CreateDeviceInternal(project, name);
            return Device;
        }

        /// <summary>
        /// This factory's device is the target. Device is passed on as it is, without a
        /// FactoryHasDevice check.
        /// </summary>
        public Connection CreateIncomingConnection(Device source, string connectionType)
        {
            return CreateConnectionInternal(source, Device, connectionType);
        }

        public Connection CreateOutgoingConnection(Device target, string connectionType)
        {
            return CreateConnectionInternal(Device, target, connectionType);
        }

        public virtual void CreateUserSelection()
        {
        }

        protected void FactoryHasDevice()
        {
            if (null == Device)
            {
                throw new DeviceFactoryException("Factory has no Device");
            }
        }

        /// <summary>
        /// Returns the first of the device's articles whose Mlfb equals the given one, or the
        /// default when none matches.
        /// </summary>
        protected Article GetCreatedArticle(string mlfb)
        {
            return SolutionGraph.GetArticles(Device).FirstOrDefault(art => art.Mlfb == mlfb);
        }

        /// <summary>
        /// Replaces Device without the check in CreateDevice. DeviceFactoryService uses this to
        /// bind a factory to an existing device.
        /// </summary>
        internal void SetDeviceInternal(Device device)
        {
            Device = device;
        }

        /// <summary>
        /// Overwrites any earlier value. If "Color" holds "red", setting "blue" removes the old
        /// entry and adds "blue", so the key keeps a single entry.
        /// </summary>
        public void SetDeviceProperty(string propertyKey, string propertyValue)
        {
            FactoryHasDevice();
            if (Device.Properties.ContainsKey(propertyKey))
            {
                Device.Properties.Remove(propertyKey);
            }
            Device.Properties.Add(propertyKey, propertyValue);
        }
    }
}
