/*
 * Creates RFID reader, transponder and handheld devices. It routes each added article into the
 * matching article number option of a configurator core. The core is created lazily from the
 * current Device in AddArticle, or replaced when CreateDeviceInternal makes a new device.
 * CreateConnectionInternal writes to the same core, so it depends on one of those calls having
 * happened first. A factory accepts articles only while it has no Device.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
    class RfidSystemsDeviceFactory : DeviceFactory
    {
        private readonly ServiceWrapper _serviceWrapper;
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// Configurator core for the current device. It is null until AddArticle or
        /// CreateDeviceInternal builds it.
        /// </summary>
        private UserSelectionConfiguratorCore _core;

        public RfidSystemsDeviceFactory(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, string deviceType)
            : base(serviceWrapper.LocaleAppComponent, serviceWrapper.AccessoryTypeService, serviceWrapper.ProductService, serviceWrapper.GlobalSolutionGraph, 
                   false)
        {
            DeviceType = deviceType;
            _serviceWrapper = serviceWrapper;
            _solutionGraph = solutionGraph;
        }

        protected override string DeviceType { get; }

        /// <summary>
        /// Device type "IdentTransponder" selects the transponder option and "RfidSystems" selects
        /// the reader option. Any other type, "HandheldSystems" included, selects the handheld
        /// reader option. The article number is written into that option, and then the created
        /// article is looked up.
        /// </summary>
        public override Article AddArticle(string mlfb)
        {
            UserSelectionConfiguratorOptionalString mlfbOption;

            // The core is built from Device on first use, so Device must already be set if
            // CreateDeviceInternal was not called.
            if (_core == null)
            {
                var factory = IdentFactoryHelper.CreateFactory(Device, _serviceWrapper);
                _core = IdentFactoryHelper.CreateCore(Device, _serviceWrapper, factory);
            }

            if (DeviceType == "IdentTransponder")
            {
                mlfbOption = RfidStructureHelper.GetTransponderMlfbOption(_core.Model);
            }
            else if (DeviceType == "RfidSystems")
            {
                mlfbOption = RfidStructureHelper.GetReaderMlfbOption(_core.Model);
            }
            else
            {
                mlfbOption = RfidStructureHelper.GetHandheldReaderMlfbOption(_core.Model);
            }

            mlfbOption.Value = mlfb;

            return GetCreatedArticle(mlfb);
        }

        /// <summary>
        /// Racks are not supported here: null is returned for every rack, slot and article number.
        /// </summary>
        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            return null;
        }

        /// <summary>
        /// Returns false as soon as a Device exists. Otherwise it checks group membership for the
        /// three known device types and returns false for any other type.
        /// </summary>
        public override bool CanAddArticle(string articleMlfb)
        {
            if (null != Device)
            {
                return false;
            }

            switch (DeviceType)
            {
                case "RfidSystems":
                    return ProductService.IsMemberOfArticleGroup(articleMlfb, "Reader");
                case "IdentTransponder":
                    return ProductService.IsMemberOfArticleGroup(articleMlfb, "Transponder");
                case "HandheldSystems":
                    return ProductService.IsMemberOfArticleGroup(articleMlfb, "HandheldReader");
            }
            return false;
        }

        /// <summary>
        /// Requires _core to exist. If the reader communication type and the communication device
        /// are both set, connectionType becomes the IO-Link port value. Otherwise the reader is
        /// switched to the communication module type and connectionType becomes the communication
        /// device. So a first call picks the module, and a later call picks the port. No connection
        /// object is ever returned.
        /// </summary>
        public override Connection CreateConnectionInternal(Device source, Device target, string connectionType)
        {
            var readerTypeOption = CommonStructureHelper.GetReaderCommunicationTypeOption(_core.Model);
            var communicationModuleOption = CommonStructureHelper.GetIdentCommunicationDeviceOption(_core.Model);
            if (readerTypeOption.HasValue && communicationModuleOption.HasValue)
            {
                CommonStructureHelper.GetIoLinkPortOption(_core.Model).Value = connectionType;
            }
            else
            {
                readerTypeOption.Value = "RfidConfigurator.CommunicationPage.ReaderCommunicationType.CommunicationModule";
                communicationModuleOption.Value = connectionType;
            }
            return null;
        }

        /// <summary>
        /// CurrentDevice on the shared wrapper is set before the device is added to the project and
        /// before the factory and core are built. Any earlier core is replaced by the one for the
        /// new device.
        /// </summary>
        public override Device CreateDeviceInternal(Cyravex.Business.SelectionTool.Model.Project project, string name)
        {
            var newDevice = SolutionFactory.CreateDevice(name, DeviceType);
            _serviceWrapper.CurrentDevice = newDevice;
            ProjectHelper.AddDevice(_solutionGraph, project, newDevice);
            var factory = IdentFactoryHelper.CreateFactory(newDevice, _serviceWrapper);
            _core = IdentFactoryHelper.CreateCore(newDevice, _serviceWrapper, factory);
            return newDevice;
        }
    }
}
