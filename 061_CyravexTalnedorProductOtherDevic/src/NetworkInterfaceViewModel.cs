/*
 * Exposes one network interface of a device for editing: whether it can act as master or
 * controller, its network type and its 1-based position. The master choice is shown as a text id
 * whose wording depends on the network type, and it is stored back as a boolean. The type can only
 * be changed while the interface is in no network and none of its ports has a connector. Type
 * changes go through ChangeNetworkInterfaceTypeCommand together with a default plug type taken
 * from PortViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.OtherDeviceConfigurator.ViewModels
{
    public class NetworkInterfaceViewModel : ViewModelBase
    {
        private const string CanBeControllerTextId = "OtherDeviceConfigurator.Networking.CanBeController";
        private const string CanNotBeControllerTextId = "OtherDeviceConfigurator.Networking.CanNotBeController";
        private const string CanBeMasterTextId = "OtherDeviceConfigurator.Networking.CanBeMaster";
        private const string CanNotBeMasterTextId = "OtherDeviceConfigurator.Networking.CanNotBeMaster";

        private const string TooltipTextId = "OtherDeviceConfigurator.Networking.NetworkInterfaceType.NotEnabled";

        private readonly ISolutionGraph _solutionGraph;
        public NetworkInterfaceViewModel(ISolutionGraph solutionGraph, NetworkInterface networkInterface, bool isCanBeMasterChooserVisible)
        {
            _solutionGraph = solutionGraph;

            NetworkInterface = networkInterface;

            IsCanBeMasterChooserVisible = isCanBeMasterChooserVisible;
        }

        public string CanBeMaster
        {
            // Profinet interfaces use the controller wording and every other type uses the master
            // wording. Both read the same CanBeMaster boolean.
            get { return NetworkType != "Profinet" ? NetworkInterface.Properties.GetKeyValueAsBool("CanBeMaster") ? CanBeMasterTextId : CanNotBeMasterTextId : NetworkInterface.Properties.GetKeyValueAsBool("CanBeMaster") ? CanBeControllerTextId : CanNotBeControllerTextId; }
            set
            {
                if (CanBeMaster == value)
                {
                    return;
                }

                // Only the two "can" ids give true. For example, CanNotBeControllerTextId or any
                // unknown string stores false.
                bool canBeMaster = value == CanBeControllerTextId || value == CanBeMasterTextId;
                NetworkInterface.SetProperty("CanBeMaster", canBeMaster);
                RaisePropertyChanged(() => CanBeMaster);
            }
        }

        /// <summary>
        /// For Profinet the negative option comes first. For other types the positive one does.
        /// </summary>
        public IEnumerable<string> CanBeMasterSources => NetworkType != "Profinet" ? new List<string> { CanBeMasterTextId, CanNotBeMasterTextId } : new List<string> { CanNotBeControllerTextId, CanBeControllerTextId };

        public bool IsCanBeMasterChooserVisible { get; }

        public bool IsNetworkTypeChooserEnabled
        {
            // Both the network lookup and the port scan go through NetworkHelper on every read.
            get { return NetworkHelper.GetNetwork(_solutionGraph, NetworkInterface) == null && NetworkHelper.GetPorts(_solutionGraph, NetworkInterface).All(port => port.Connector == null); }
        }

        /// <summary>
        /// Null means no tooltip while the chooser is enabled.
        /// </summary>
        public string ToolTip => IsNetworkTypeChooserEnabled ? null : TooltipTextId;

        public NetworkInterface NetworkInterface { get; }

        public string NetworkType
        {
            get { return NetworkInterface.NetworkType; }
            set
            {
                if (NetworkInterface.NetworkType == value)
                {
                    return;
                }

                // The command is given the first plug type for the new network type. For
                // AsInterface that list is empty, so null is passed. No change notification is
                // raised here.
                new ChangeNetworkInterfaceTypeCommand
                {
                    NetworkInterface = NetworkInterface,
                    NewNetworkType = value,
                    PlugTypeForPorts = PortViewModel.GetPossiblePortTypes(value).FirstOrDefault()
                }.Execute(null);
            }
        }

        /// <summary>
        /// Builds a new list on each access.
        /// </summary>
        public static IEnumerable<string> NetworkTypes => new List<string>
        {
            "Ethernet",
            "Profinet",
            "Profibus",
            "AsInterface"
        };

        /// <summary>
        /// Shifts the stored position to 1-based: 0 becomes 1, and null stays null.
        /// </summary>
        public int? PositionInArticle => NetworkInterface.PositionInArticle + 1;
    }
}
