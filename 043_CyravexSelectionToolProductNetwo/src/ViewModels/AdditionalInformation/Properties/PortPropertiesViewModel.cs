/*
 * Shows a port's name, Id, owning device name and network interface name, and lets the port name
 * be edited. Every value is read from the held port each time it is accessed. Refresh switches to
 * a port with a different Id and raises all four properties, and RefreshIfSameObject refreshes
 * only for a port with the same Id.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{    
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Core;
    using System.Linq.Expressions;

    public class PortPropertiesViewModel : InformationBaseViewModel
    {
        private Port _port;        

        public PortPropertiesViewModel(ConfiguratorCore configuratorCore, Port port) : base(configuratorCore, string.Empty)
        {
            _port = port;           
        }

        #region *** Properties ***

        public string DeviceName
        {
            get
            {
                // Finds the parent device through the solution graph; a port without a parent
                // device gives an empty string rather than null.
                var device = ConfiguratorCore.SolutionGraph.GetParent<Device>(_port);
                return device == null ? string.Empty : device.Name;
            }
        }

        public string PortId => _port.Id;

        public string PortName
        {
            get { return _port.Name; }
            set {
                // The name is stored as given, with no trimming or check, and the notification is
                // raised even when the value has not changed.
                _port.Name = value;
                RaisePropertyChanged(() => PortName);
            }
        }   
        
        public string NetworkInterfaceName
        {
            get
            {
                // Returns null when there is no port or when the port has no network interface.
                if (_port == null)
                    return null;
                if (_port.NetworkInterface == null)
                    return null;
                return _port.NetworkInterface.Name;
            }
        }

        #endregion


        #region *** Refresh ***

        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);
            // Only a Port with a different Id replaces the held port; the same Id keeps the
            // current instance.
            if (newObject is Port && ((Port)newObject).Id != _port.Id)
                _port = newObject as Port;
            RaisePropertyChanged(() => DeviceName);
            // NetworkInterfaceName and PortId are raised so their bindings follow the current port.
            RaisePropertyChanged(() => NetworkInterfaceName);
            RaisePropertyChanged(() => PortId);
            RaisePropertyChanged(() => PortName);            
        }

        public override void RefreshIfSameObject(object newObject)
        {
            var port = newObject as Port;
            // Compares with the Id of the port held now, so events for other ports are ignored.
            if (null != port && PortId == port.Id)
                Refresh(port);
        }

        #endregion
    }
}
