/*
 * Computes the value lists offered on the software controller page and answers article-group
 * questions about a chosen software controller article. It draws on two sources: the product
 * catalogue in `metaInfos.ProductService` and the current project's devices in
 * `metaInfos.SolutionGraph`. The triggered actions call these methods to refill the DownloadOrDvd,
 * ExistingIpc and CompatibleIpc options. `GetExistingIpc` builds on `GetCompatibleIpcs`, so an IPC
 * already in the project is offered only if its device type is compatible with the selected
 * software controller.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.IPC;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper
{
    internal static class SoftwareControllerConfiguratorHelper
    {
        #region ... Interface ...

        public static IEnumerable<string> GetCompatibleIpcs(ProductsConfiguratorMetaInfos metaInfos, string softwareControllerMlfb)
        {
            IEnumerable<string> compatibleIpcs = InvalidIpcMlfbsForSoftwareControllerHelper.GetCompatibleIpcs(metaInfos.ProductService, softwareControllerMlfb);

            return compatibleIpcs;
        }

        #region ... Ipc ...

        /// <summary>
        /// Returns IPC device ids from the solution graph. The currently selected IPC comes first
        /// if it is still valid, followed by every valid IPC that has no connections.
        /// </summary>
        public static IEnumerable<string> GetExistingIpc(ProductsConfiguratorMetaInfos metaInfos, UserSelectionConfiguratorOptionalString existingIpcOptionalString, string softwareControllerMlfb)
        {
            // get all valid ips
            List<Device> ipcDevices = new List<Device>();
            // The single-element `Intersect(...).Any()` is a membership test: it keeps a device
            // only when its `DeviceTypeId` is one of the IPC device types.
            IEnumerable<Device> ipcs = metaInfos.SolutionGraph.GetIdentifiables<Device>().Where(device => DeviceTypes.Ipc.GetAll().Intersect(new List<string>() { device.DeviceTypeId }).Any());
            IEnumerable<string> compatibleIpcs = GetCompatibleIpcs(metaInfos, softwareControllerMlfb);
            // Keeps only those IPCs whose device type appears in the compatible list. For example,
            // with compatible types {A, B} and project IPCs of types A and C, only the type A
            // device remains.
            List<Device> validIpcDevices = ipcs.Where(ipcDevice => compatibleIpcs.Any(ipcDeviceType => ipcDeviceType == ipcDevice.DeviceTypeId)).ToList();

            // add existing ipc
            if (null != existingIpcOptionalString && existingIpcOptionalString.HasValue)
            {
                // The existing selection is looked up among valid devices by id. A selected IPC
                // whose type is no longer compatible, or which has left the graph, is therefore
                // not offered again. One that has connections is still offered.
                Device selectedIpc = validIpcDevices.FirstOrDefault(ipc => ipc.Id == existingIpcOptionalString.Value);
                if (null != selectedIpc)
                {
                    ipcDevices.Add(selectedIpc);
                }
            }

            // add unused ips
            foreach (Device validIpcDevice in validIpcDevices)
            {
                // Any connection returned here marks the IPC as already in use, so it is not
                // offered as a free choice.
                IEnumerable<Connection> usedConnections = metaInfos.SolutionGraph.GetConnections(validIpcDevice, true);
                if (!usedConnections.Any())
                {
                    ipcDevices.Add(validIpcDevice);
                }
            }

            // Only ids leave this method, because the ExistingIpc option stores a device id and
            // not a device type.
            return ipcDevices.Select(device => device.Id);
        }

        #endregion ... Ipc ...

        public static IEnumerable<string> GetSoftwareVersion(ProductsConfiguratorMetaInfos metaInfos)
        {
            // The result is the catalogue articles of the software controller device type,
            // narrowed to those in the "SoftwareController" article group. These are the values
            // offered by the DownloadOrDvd option.
            IEnumerable<string> compactArticles = metaInfos.ProductService.GetArticlesForDeviceType("S7_1500_Software_Controller").Where(art => metaInfos.ProductService.IsMemberOfArticleGroup(art, "SoftwareController"));
            return compactArticles;
        }

        /// <summary>
        /// True when the article number belongs to the "Failsafe" article group.
        /// </summary>
        public static bool IsFailsafe(ProductsConfiguratorMetaInfos metaInfos, string mlfb)
        {
            return metaInfos.ProductService.IsMemberOfArticleGroup(mlfb, "Failsafe");
        }

        #endregion ... Interface ...
    }
}
