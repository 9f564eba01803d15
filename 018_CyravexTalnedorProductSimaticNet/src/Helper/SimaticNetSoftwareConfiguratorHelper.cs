/*
 * Queries the product service and the solution graph for communication processors and software
 * articles. GetExistingCps finds CP devices that can take software. GetCommunicationProcessorsIds
 * yields processor ids, either from the device chosen on the main page or from the processor rows.
 * GetAvailableSoftware lists software article MLFBs.
 */
namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Helper
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;

    internal static class SimaticNetSoftwareConfiguratorHelper
    {
        /// <summary>
        /// Keeps the "NetworkAccessories" articles whose group names contain "Software"; the filter
        /// is deferred, so the product service is queried again on each enumeration.
        /// </summary>
        public static IEnumerable<string> GetAvailableSoftware(SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            return metaInfos.ProductService.GetArticlesForDeviceType("NetworkAccessories", false)
                .Where(mlfb => metaInfos.ProductService.GetArticleGroupNames(mlfb).Contains("Software"));
        }

        /// <summary>
        /// Yields at most one id. The result is empty if ExistingIpc is unset, no device has that
        /// id, the device type is not "CommunicationProcessorPc", or no child article is in group
        /// "CommunicationProcessor"; otherwise it is the first such article's id.
        /// </summary>
        private static IEnumerable<string> GetCommunicationProcessorFromDevice(
            UserSelectionConfiguratorOptionalString existingCpIpcOption, SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            if (!existingCpIpcOption.HasValue)
            {
                return Enumerable.Empty<string>();
            }
            var device = metaInfos.SolutionGraph.GetIdentifiable<Device>(existingCpIpcOption.Value);
            if (device == null)
            {
                return Enumerable.Empty<string>();
            }
            if (device.DeviceTypeId != "CommunicationProcessorPc")
            {
                return Enumerable.Empty<string>();
            }
            var cpDevice = metaInfos.SolutionGraph.GetChildren<Article>(device, false).FirstOrDefault(article => metaInfos.ProductService.IsMemberOfArticleGroup(article.Mlfb, "CommunicationProcessor"));
            if (cpDevice != null)
            {
                return new List<string> { cpDevice.Id };
            }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Deferred, like GetAvailableSoftware.
        /// </summary>
        public static IEnumerable<string> GetCommunicationProcessors(Device ipcDevice, SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            return
                metaInfos.SolutionGraph.GetAccessories(ipcDevice)
                    .Where(accessory => metaInfos.ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "CommunicationProcessor"))
                    .Select(item => item.Id);
        }

        /// <summary>
        /// The chosen device takes precedence; the rows are read only when it yields nothing. The
        /// fallback uses each row's AvailableValues, not its selection: rows offering [A] and [B,
        /// C] give A, B, C in row order.
        /// </summary>
        public static IEnumerable<string> GetCommunicationProcessorsIds(IGraph model, SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            var processorsFromDevice = GetCommunicationProcessorFromDevice(SimaticNetSoftwareConfiguratorStructureHelper.GetExistingCpIpcOption(model), metaInfos).ToList();
            if (processorsFromDevice.Any())
            {
                return processorsFromDevice;
            }

            var processorListOption = SimaticNetSoftwareConfiguratorStructureHelper.GetExistingProcessorsListOption(model);
            return UserSelectionConfiguratorListHelper.GetOrderedChildren(model, processorListOption).ToList()
                        .Select(item => SimaticNetSoftwareConfiguratorStructureHelper.GetExistingProcessorMlfbOption(model, item))
                        .Select(item => item.AvailableValues.ToList()).SelectMany(item => item).ToList();
        }

        public static IEnumerable<string> GetExistingCps(SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            return GetMatchingCommunicationProcessors(metaInfos.SolutionGraph.GetIdentifiables<Device>().ToList(), metaInfos);
        }

        /// <summary>
        /// A device with no article directly in it passes a null MLFB to the "NoSimaticNetSoftware"
        /// group check.
        /// </summary>
        private static IEnumerable<string> GetMatchingCommunicationProcessors(IEnumerable<Device> devices, SimaticNetSoftwareConfiguratorMetaInfos metaInfos)
        {
            return
                devices.Where(
                    device => device.DeviceTypeId == "CommunicationProcessorPc"
                              &&
                              !metaInfos.ProductService.IsMemberOfArticleGroup(
                                  DeviceHelper.GetArticlesDirectlyInDevice<Article>(metaInfos.SolutionGraph, device, true).FirstOrDefault()?.Mlfb,
                                  "NoSimaticNetSoftware")).Select(cp => cp.Id);
        }
    }
}
