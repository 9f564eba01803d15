/*
 * Static lookups and solution-graph queries used by the selector core, keyed by a selector name
 * and a software device type. CheckDeviceRequireSoftware dispatches on the selector to one
 * per-selector check that decides whether a device accepts a software type. GetConnectionType maps
 * the same inputs to a connection type, which GetConnections and GetOtherConnectedDevices use to
 * filter the graph they resolve from ServiceLocator. The remaining methods map selectors or device
 * types to text ids. Every switch throws SoftwareForHardwareException for an unmatched value,
 * while the runtime check returns false instead.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Models;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core
{
    public static class SoftwareSelectorHelper
    {
        #region public methods

        /// <summary>
        /// True when at least one connection of the selector's connection type links the two
        /// devices in either direction.
        /// </summary>
        public static bool AreConnected(Device device, Device softwareDevice, string softwareSelectorType)
        {
            return GetConnections(device, softwareDevice, softwareSelectorType).Any();
        }

        /// <summary>
        /// Devices that are not IPCs are rejected before the switch, so for them even an unknown
        /// software type returns false instead of throwing. For IPCs, the nine listed constants are
        /// always accepted. The software controller is accepted only when the device's
        /// CompatibleWithSoftwareController article property reads as true.
        /// </summary>
        private static bool CheckDeviceRequireAutomationSoftware(string softwareDeviceType, Device device)
        {
            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            var thisDeviceIsIpc = IpcHelper.IsIpc(productService, device.DeviceTypeId);
            if (!thisDeviceIsIpc)
            {
                return false;
            }

            switch (softwareDeviceType)
            {
                case SoftwareForHardwareConsts.STEP7V14:
                case SoftwareForHardwareConsts.STEP7V13:
                case SoftwareForHardwareConsts.WinCCV14:
                case SoftwareForHardwareConsts.WinCCV13:
                case SoftwareForHardwareConsts.WinCCV74:
                case SoftwareForHardwareConsts.WinCCV73:
                case SoftwareForHardwareConsts.WinCCV72:
                case SoftwareForHardwareConsts.WinCCV70:
                case SoftwareForHardwareConsts.WinCCV62:
                    return true;
                case "S7_1500_Software_Controller":
                    bool returnValue = (productService.GetArticlePropertyValue(device.DeviceTypeId, "CompatibleWithSoftwareController").AsBool());
                    return returnValue;
                default:
                    throw new SoftwareForHardwareException("unknown deviceType");
            }
        }

        /// <summary>
        /// Only the FieldPgM5 and FieldPgM4 constants are valid software types here, and any other
        /// type throws. A valid type is accepted only when the edited device's own type id equals
        /// one of the two listed constants.
        /// </summary>
        private static bool CheckDeviceRequireFieldPg(string softwareDeviceType, Device device)
        {
            if (softwareDeviceType == SoftwareForHardwareConsts.FieldPgM5 ||
                softwareDeviceType == SoftwareForHardwareConsts.FieldPgM4)
            {
                return device.DeviceTypeId == SoftwareForHardwareConsts.STEP7V14
                       || device.DeviceTypeId == SoftwareForHardwareConsts.WinCCV14;
            }
            throw new SoftwareForHardwareException("unknown deviceType");
        }

        /// <summary>
        /// Each group of software types delegates to its own requirement check in
        /// SoftwareForHardwareHelper. The three OpenDevelopmentKit types also need the graph and
        /// product services, which are resolved on each call.
        /// </summary>
        private static bool CheckDeviceRequireEngineeringSoftware(string softwareDeviceType, Device device)
        {
            switch (softwareDeviceType)
            {
                case SoftwareForHardwareConsts.STEP7V14:
                case SoftwareForHardwareConsts.STEP7V13:
                case SoftwareForHardwareConsts.FieldPgM5WithStep7V14:
                    return SoftwareForHardwareHelper.CheckDeviceRequireStep7(device);
                case SoftwareForHardwareConsts.WinCCV14:
                case SoftwareForHardwareConsts.WinCCV13:
                    return SoftwareForHardwareHelper.CheckDeviceRequireWinCc(device);
                case SoftwareForHardwareConsts.OpenDevelopmentKit:
                case SoftwareForHardwareConsts.OpenDevelopmentKitTarget:
                case SoftwareForHardwareConsts.OpenDevelopmentKitTargetBundle:
                    var solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
                    var productService = ServiceLocator.Current.GetInstance<IProductService>();
                    return SoftwareForHardwareHelper.CheckDeviceRequireOdkSoftware(device, solutionGraph, productService);
                default:
                    throw new SoftwareForHardwareException("unknown deviceType");
            }
        }

        /// <summary>
        /// This check never throws: any software type other than the runtime constant yields false,
        /// and in that case the helper call is skipped by short-circuit evaluation.
        /// </summary>
        private static bool CheckDeviceRequireRuntimeSoftware(string softwareDeviceType, Device device)
        {
            return softwareDeviceType == SoftwareForHardwareConsts.SimaticNetSoftware
                   && SoftwareForHardwareHelper.CheckDeviceRequireRuntimeSoftware(device);
        }

        /// <summary>
        /// Entry point for compatibility. softwareSelector picks one of five checks,
        /// softwareDeviceType names the offered software, and device is the hardware being edited.
        /// </summary>
        public static bool CheckDeviceRequireSoftware(string softwareSelector, string softwareDeviceType,
            Device device)
        {
            switch (softwareSelector)
            {
                case SoftwareForHardwareConsts.EngineeringSoftware:
                    return CheckDeviceRequireEngineeringSoftware(softwareDeviceType, device);
                case SoftwareForHardwareConsts.AutomationSoftware:
                    return CheckDeviceRequireAutomationSoftware(softwareDeviceType, device);
                case SoftwareForHardwareConsts.RuntimeSoftware:
                    return CheckDeviceRequireRuntimeSoftware(softwareDeviceType, device);
                case SoftwareForHardwareConsts.FieldPg:
                    return CheckDeviceRequireFieldPg(softwareDeviceType, device);
                case SoftwareForHardwareConsts.SinemaRemoteConnect:
                    return CheckDeviceSupportSinemaRemoteConnect(softwareDeviceType, device);
                default:
                    throw new SoftwareForHardwareException("unknown softwareSelector");
            }
        }

        /// <summary>
        /// A null device gives false. Otherwise only a device whose type id equals
        /// RemoteNetworksDevice is accepted. Any software type other than the selector's own
        /// constant throws.
        /// </summary>
        private static bool CheckDeviceSupportSinemaRemoteConnect(string softwareDeviceType, Device device)
        {
            if (softwareDeviceType == SoftwareForHardwareConsts.SinemaRemoteConnect)
            {
                if (null == device)
                {
                    return false;
                }
                var deviceTypeId = device.DeviceTypeId;
                if (deviceTypeId == SoftwareForHardwareConsts.RemoteNetworksDevice)
                {
                    return true;
                }

                return false;
            }
            throw new SoftwareForHardwareException("unknown deviceType");
        }

        /// <summary>
        /// Collects connections in both directions between the pair, so callers need not know which
        /// end a connection was stored from. The connection type is derived from the software
        /// device's type, so under the automation selector the software controller is matched by a
        /// different type than the other software.
        /// </summary>
        public static IEnumerable<Connection> GetConnections(Device device, Device softwareDevice, string softwareSelectorType)
        {
            var solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            var connectionType = GetConnectionType(softwareSelectorType, softwareDevice.DeviceTypeId);

            // The predicate restricts the query by connection type. The Where clause then keeps
            // only connections whose other end compares equal to softwareDevice.
            var incomingConnections = solutionGraph
                .GetDirectIncomingConnections(device, conn => conn.ConnectionType == connectionType)
                .Where(conn => conn.Source as Device == softwareDevice);
            var outgoingConnections = solutionGraph
                .GetDirectOutgoingConnections(device, conn => conn.ConnectionType == connectionType)
                .Where(conn => conn.Target as Device == softwareDevice);

            // Copying into a new list runs both lazy queries here, once each.
            var allConnections = new List<Connection>();
            allConnections.AddRange(incomingConnections);
            allConnections.AddRange(outgoingConnections);

            return allConnections;
        }

        /// <summary>
        /// Example: the automation selector with the software-controller type gives
        /// SoftwareControllerIpc, while any other automation type gives AutomationSoftware, the
        /// same value FieldPg returns. For every other selector, softwareDeviceType is ignored.
        /// </summary>
        public static string GetConnectionType(string softwareSelector, string softwareDeviceType)
        {
            switch (softwareSelector)
            {
                case SoftwareForHardwareConsts.EngineeringSoftware:
                    return "EngineeringSoftware";
                case SoftwareForHardwareConsts.AutomationSoftware:
                    if (softwareDeviceType == "S7_1500_Software_Controller")
                    {
                        return "SoftwareControllerIpc";
                    }
                    return "AutomationSoftware";
                case SoftwareForHardwareConsts.RuntimeSoftware:
                    return "SimaticNetSoftwareIpc";
                case SoftwareForHardwareConsts.FieldPg:
                    return "AutomationSoftware";
                case SoftwareForHardwareConsts.SinemaRemoteConnect:
                    return SoftwareForHardwareConsts.SinemaRemoteConnect;
                default:
                    throw new SoftwareForHardwareException("unknown softwareSelector");
            }
        }

        /// <summary>
        /// Only the engineering, automation and runtime selectors have these text ids. The other
        /// two selectors that CheckDeviceRequireSoftware accepts throw here, as they do in
        /// GetExistingSoftwareTextId and GetTitleTextId.
        /// </summary>
        public static string GetCreateSoftwareTextId(string softwareSelector)
        {
            switch (softwareSelector)
            {
                case SoftwareForHardwareConsts.EngineeringSoftware:
                    return "SoftwareForHardware.Popup.Software";
                case SoftwareForHardwareConsts.AutomationSoftware:
                    return "AutomationSoftware.Popup.Software";
                case SoftwareForHardwareConsts.RuntimeSoftware:
                    return "RuntimeSoftware.Popup.Software";
                default:
                    throw new SoftwareForHardwareException("unknown softwareSelector");
            }
        }


        public static string GetExistingSoftwareTextId(string softwareSelector)
        {
            switch (softwareSelector)
            {
                case SoftwareForHardwareConsts.EngineeringSoftware:
                    return "SoftwareForHardware.Popup.ExistingSoftware";
                case SoftwareForHardwareConsts.AutomationSoftware:
                    return "AutomationSoftware.Popup.ExistingSoftware";
                case SoftwareForHardwareConsts.RuntimeSoftware:
                    return "RuntimeSoftware.Popup.ExistingSoftware";
                default:
                    throw new SoftwareForHardwareException("unknown softwareSelector");
            }
        }

        /// <summary>
        /// Lists every device other than thisDevice that the selector's connection type links to
        /// the software device, with outgoing targets first and then incoming sources. A device
        /// linked by several connections appears once per connection. Example: software S linked to
        /// the edited device A and to B yields [B], and linked to A only it yields an empty list.
        /// </summary>
        public static IEnumerable<Device> GetOtherConnectedDevices(Device softwareDevice, Device thisDevice, string softwareSelectorType)
        {
            var solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            var connectionType = GetConnectionType(softwareSelectorType, softwareDevice.DeviceTypeId);

            var returnList = new List<Device>();
            var outOfThisConnections = solutionGraph
                .GetDirectOutgoingConnections(softwareDevice, conn => conn.ConnectionType == connectionType)
                .Where(conn => conn.Target as Device != thisDevice);

            returnList.AddRange(outOfThisConnections.Select(connection => connection.Target as Device));

            var inToThisConnections = solutionGraph
                .GetDirectIncomingConnections(softwareDevice, conn => conn.ConnectionType == connectionType)
                .Where(conn => conn.Source as Device != thisDevice);

            returnList.AddRange(inToThisConnections.Select(connection => connection.Source as Device));

            return returnList;
        }

        /// <summary>
        /// Supplies the software types offered for a selector. CreateNewSoftware builds one list
        /// item from each entry, so this choice fixes what the dialog can show.
        /// </summary>
        public static IEnumerable<SoftwareInfo> GetSoftwareDeviceTypes(string softwareSelector)
        {
            switch (softwareSelector)
            {
                case SoftwareForHardwareConsts.EngineeringSoftware:
                    return SoftwareSelectorStructs.EngineeringSoftware;
                case SoftwareForHardwareConsts.AutomationSoftware:
                    return SoftwareSelectorStructs.AutomationSoftware;
                case SoftwareForHardwareConsts.RuntimeSoftware:
                    return SoftwareSelectorStructs.RuntimeSoftware;
                case SoftwareForHardwareConsts.FieldPg:
                    return SoftwareSelectorStructs.FieldPg;
                case SoftwareForHardwareConsts.SinemaRemoteConnect:
                    return SoftwareSelectorStructs.SinemaRemoteConnect;
                default:
                    throw new SoftwareForHardwareException("unknown softwareSelector");
            }
        }

        /// <summary>
        /// Maps seven software device types to the text id of their available-devices label. Any
        /// other type, including WinCCV13 and the field-PG types, throws.
        /// </summary>
        public static string GetTextIdForSoftwareDevice(string deviceType)
        {
            switch (deviceType)
            {
                case SoftwareForHardwareConsts.STEP7V14:
                    return "SoftwareForHardware.Popup.AvailableStep7Devices";
                case SoftwareForHardwareConsts.WinCCV14:
                    return "SoftwareForHardware.Popup.AvailableWinCcDevices";
                case SoftwareForHardwareConsts.OpenDevelopmentKit:
                    return "SoftwareForHardware.Popup.AvailableOdkDevices";
                case "S7_1500_Software_Controller":
                    return "SoftwareForHardware.Popup.AvailableSoftwareController";
                case SoftwareForHardwareConsts.WinCCV73:
                    return "SoftwareForHardware.Popup.AvailableWinCCV73";
                case SoftwareForHardwareConsts.WinCCV72:
                    return "SoftwareForHardware.Popup.AvailableWinCCV72";
                case SoftwareForHardwareConsts.WinCCV70:
                    return "SoftwareForHardware.Popup.AvailableWinCCV70";
                default:
                    throw new SoftwareForHardwareException("unknown deviceType");
            }
        }

        /// <summary>
        /// Covers the same seven types as GetTextIdForSoftwareDevice, but maps each to the text id
        /// of the software name label instead.
        /// </summary>
        public static string GetTextIdForSoftwareType(string deviceType)
        {
            switch (deviceType)
            {
                case SoftwareForHardwareConsts.STEP7V14:
                    return "SoftwareForHardware.Popup.Step7";
                case SoftwareForHardwareConsts.WinCCV14:
                    return "SoftwareForHardware.Popup.WinCC";
                case SoftwareForHardwareConsts.OpenDevelopmentKit:
                    return "SoftwareForHardware.Popup.Odk";
                case "S7_1500_Software_Controller":
                    return "SoftwareForHardware.Popup.SoftwareController";
                case SoftwareForHardwareConsts.WinCCV73:
                    return "SoftwareForHardware.Popup.WinCCV73";
                case SoftwareForHardwareConsts.WinCCV72:
                    return "SoftwareForHardware.Popup.WinCCV72";
                case SoftwareForHardwareConsts.WinCCV70:
                    return "SoftwareForHardware.Popup.WinCCV70";
                default:
                    throw new SoftwareForHardwareException("unknown deviceType");
            }
        }

        /// <summary>
        /// Covers the same three selectors as GetCreateSoftwareTextId and throws for every other
        /// selector.
        /// </summary>
        public static string GetTitleTextId(string softwareSelector)
        {
            switch (softwareSelector)
            {
                case SoftwareForHardwareConsts.EngineeringSoftware:
                    return "SoftwareForHardware.Popup.Title";
                case SoftwareForHardwareConsts.AutomationSoftware:
                    return "AutomationSoftware.Popup.Title";
                case SoftwareForHardwareConsts.RuntimeSoftware:
                    return "RuntimeSoftware.Popup.Title";
                default:
                    throw new SoftwareForHardwareException("unknown softwareSelector");
            }
        }
        #endregion
    }
}
