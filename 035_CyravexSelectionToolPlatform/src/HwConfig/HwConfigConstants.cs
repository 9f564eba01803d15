/*
 * Supplies the string keys, fixed lists and a device check used when reading or writing hardware
 * configuration data. IsSupportedDeviceType first rejects some devices by type id. It then judges
 * the rest by the family name that the product service reports. Each list property is an iterator,
 * so its values are produced again on every enumeration and never stored.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.HwConfig
{
    public struct HwConfigConstants
    {
        public const string ConnectionCable = "ConnectionCable";
        public const string IpAddress = "IPADDRESS";
        public const string SubNetMask = "SUBNETMASK";
        public const string Controller = "CONTROLLER";
        public const string Profibus = "PROFIBUS";
        public const string SubNet = "SUBNET";
        public const string Master = "MASTER";
        public const string IMKopfmodul = "IM-Kopfmodul";
        public const string Redundant = "REDUNDANT";
        public const string IoSubsystem = "IOSUBSYSTEM";
        public const string IoAddress = "IOADDRESS";
        public const string Slot = "SLOT";
        public const string SubSlot = "SUBSLOT";
        public const string Begin = "BEGIN";
        public const string End = "END";
        public const string Parameter = "PARAMETER";
        public const string LocalInAddresses = "LOCAL_IN_ADDRESSES";
        /// <summary>
        /// This differs from ConfigurationControlString.Et200Sp only by the leading "enable ", so
        /// code looking for the shorter string may also match text that contains this one.
        /// </summary>
        public const string EnableConfigurationControl = "enable configuration control";
        public const string AutoCreated = "AUTOCREATED";
        public const string Gsd = "GSDML-";
        public const string Mlfb = "MLFB";
        public const string Name = "Name";
        public const string DpSubsystem = "DPSUBSYSTEM";
        public const string DpAddress = "DPADDRESS";
        public const string Rack = "RACK";
        public const string Leistungsstatus = "Leistungsstatus";
        public const string NetworkTypeProfinet = "Profinet";
        public const string NetworkTypeProfibus = "Profibus";
        public const string S7300HwConfigRack = "6ES7 390-1???0-0AA0";

        public const string ConnectionTechnology = "ConnectionTechnology";
        public const string ScrewContacts = "ScrewContacts";
        public const string SpringContacts = "SpringContacts";
        public const string FastConnect = "FastConnect";

        public struct ConfigurationControlString
        {
            public const string Et200Sp = "configuration control";
            public const string Et200S = "Option_Handling";
        }

        /// <summary>
        /// Yields the Et200Sp string first and then the Et200S string, so callers trying each
        /// string in turn test them in that order.
        /// </summary>
        public static IEnumerable<string> GetAllConfiguaritionControlStrings
        {
            get
            {
                yield return ConfigurationControlString.Et200Sp;
                yield return ConfigurationControlString.Et200S;
            }
        }

        public struct Modules
        {
            public const string InterfaceModule = "DIM ";
        }

        /// <summary>
        /// Throws ArgumentNullException for a null device, product service or graph, in that order,
        /// before any lookup runs.
        /// </summary>
        public static bool IsSupportedDeviceType(Cyravex.Business.SelectionTool.Model.Device device, IProductService productService, ISolutionGraph graph)
        {
            if (device == null)
                throw new System.ArgumentNullException("device");
            if (productService == null)
                throw new System.ArgumentNullException("productService");
            if (graph == null)
                throw new System.ArgumentNullException("graph");

            // The four type ids listed here return false without consulting the device family.
            switch (device.DeviceTypeId)
            {
                case "S7_1200":
                case "S7_1500":
                case "LOGO8":
                case "LOGO":
                    return false;
                case "ET200_SP":
                    // An ET200_SP device is rejected only when at least one module of article
                    // group "Cpu" is plugged into its racks in the graph; with none it falls
                    // through to the family check.
                    if (SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", graph, productService).Any())
                        return false;
                    break;
            }

            // The device is supported unless its family name equals one of the seven names below;
            // != is an ordinal, case-sensitive comparison, so for example a family named
            // "IoSystems" returns true.
            var deviceFamily = productService.GetDeviceFamily(device.DeviceTypeId);
            return deviceFamily.Name != "IndustrialCommunication" && deviceFamily.Name != "Software" && deviceFamily.Name != "PowerSupplies" &&
                   deviceFamily.Name != "Panel" && deviceFamily.Name != "IndustrialControls" && deviceFamily.Name != "DriveTechnology" && deviceFamily.Name != "Ipc";
        }

        public struct GsdDeviceTypeConstants
        {
            public const string GsdDeviceTypeEt200Sp = "ET200SP";
            public const string GsdDeviceTypeEt200Mp = "ET200MP";
        }

        /// <summary>
        /// Each enumeration creates new DeviceType and DeviceFamily objects; both entries use the
        /// family name "IoSystems" but get separate DeviceFamily instances.
        /// </summary>
        public static IEnumerable<DeviceType> DeviceTypesHaveGsdFile
        {
            get
            {
                yield return new DeviceType("ET200_SP",
                    new DeviceFamily("IoSystems"));
                yield return new DeviceType("ET200_MP",
                    new DeviceFamily("IoSystems"));
            }
        }

        /// <summary>
        /// Reuses the AutoCreated, Begin and End constants, so changing those values also changes
        /// what this list yields.
        /// </summary>
        public static IEnumerable<string> IgnoredWords
        {
            get
            {
                yield return AutoCreated;
                yield return Begin;
                yield return End;
            }
        }

        /// <summary>
        /// These five article numbers contain no space, while S7300HwConfigRack has a space and '?'
        /// characters, so the two forms do not compare equal as plain strings.
        /// </summary>
        public static IEnumerable<string> S7300Racks
        {
            get
            {
                yield return "6ES7390-1AB60-0AA0";
                yield return "6ES7390-1AE80-0AA0";
                yield return "6ES7390-1AF30-0AA0";
                yield return "6ES7390-1AJ30-0AA0";
                yield return "6ES7390-1BC00-0AA0";
            }
        }
    }
}
