/*
 * Presents one port of a network interface with its plug type and the plug types its network type
 * allows. The port may be null, meaning the slot has no port yet. In that case, setting a type
 * raises PortTypeDefined instead of storing it, leaving creation to a listener. On construction,
 * the offered types are loaded, and an existing port whose type no longer fits is switched to the
 * first allowed one.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels
{
    public class PortViewModel : ViewModelBase
    {
        private const string TooltipTextId = "OtherDeviceConfigurator.Networking.PortType.NotEnabled";

        private readonly Port _port;

        private ObservableCollection<string> _portTypes;
        public PortViewModel(NetworkInterface networkInterface, Port port, int number)
        {
            NetworkInterface = networkInterface;
            _port = port;
            Number = number;

            RefreshPortTypes(networkInterface.NetworkType);
        }

        /// <summary>
        /// Enabled when there is no port or the port has no connector.
        /// </summary>
        public bool IsPortTypeChooserEnabled => _port?.Connector == null;

        public NetworkInterface NetworkInterface { get; }

        public int Number { get; }

        public Port Port => _port;

        public string PortType
        {
            // A missing port reads as an empty string, never null.
            get { return _port == null ? string.Empty : _port.PlugTypeGroup; }
            set
            {
                if (PortType == value)
                {
                    return;
                }

                if (_port == null)
                {
                    // Nothing is stored and no notification is raised, because the subscriber is
                    // expected to act on the chosen value.
                    PortTypeDefined?.Invoke(this, value);
                    return;
                }

                _port.PlugTypeGroup = value;
                RaisePropertyChanged(() => PortType);
            }
        }

        public ObservableCollection<string> PortTypes
        {
            get { return _portTypes; }
            set
            {
                _portTypes = value;
                RaisePropertyChanged(() => PortTypes);
            }
        }

        public string ToolTip => IsPortTypeChooserEnabled ? null : TooltipTextId;

        public static ObservableCollection<string> GetPossiblePortTypes(string networkType)
        {
            // Ethernet and Profinet share one list. AsInterface, unknown types and null fall to
            // the empty default.
            switch (networkType)
            {
                case "Ethernet":
                case "Profinet":
                    return new ObservableCollection<string>
                    {
                        "PlugType_IE_RJ45",
                        "PlugType_IE_M12FCPRO",
                        "PlugType_IE_LC_Port",
                        "PlugType_IE_RJ45PRO",
                        "PlugType_IE_SC_RJ_POF",
                        "PlugType_IE_SC_RJ_POF_PRO"
                    };
                case "Profibus":
                    return new ObservableCollection<string>
                    {
                        "PlugType_PB_RS485",
                        "PlugType_PB_M12",
                        "PlugType_PB_BFOC",
                        "PlugType_PB_BFOC_PL",
                        "PlugType_PB_ECO",
                        "PlugType_PB_SIMPL"
                    };
                default:
                    return new ObservableCollection<string>();
            }
        }

        public event System.Action<PortViewModel, string> PortTypeDefined;
        private void RefreshPortTypes(string networkType)
        {
            // The current type is read before the list is replaced so that it can be kept if still
            // allowed.
            string type = PortType;
            PortTypes = GetPossiblePortTypes(networkType);

            if (_port == null)
            {
                return;
            }

            if (!PortTypes.Any())
            {
                return;
            }

            // Example: a port with PlugType_PB_RS485 on an Ethernet interface is switched to
            // PlugType_IE_RJ45. The type is null only when the port's PlugTypeGroup is null.
            if (type == null || !PortTypes.Contains(type))
            {
                PortType = PortTypes.First();
                return;
            }

            // The value equals the current type, so the setter returns early and nothing changes.
            PortType = type;
        }
    }
}
