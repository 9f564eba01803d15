/*
 * Supplies the data and option lookups for the configurator's main page, which offers either an
 * article number from the released "ConnectionBox" articles or an existing device in the solution
 * built from such articles. A device qualifies when it has at least one module and every module's
 * Mlfb is in that article list. It is offered when it has no connection of type "ConnectionBox",
 * and the device already selected in the option is offered first even if it is connected. Both
 * options are found by name on the page "MainPage".
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.Helper
{
    internal static class MobilePanel2NdConfiguratorHelper
    {
        public static IEnumerable<string> GetCompatibleConnectionBoxArticles(ProductsConfiguratorMetaInfos metaInfos)
        {
            // Only released editions of articles for the device type "ConnectionBox" are returned;
            // the same list drives both the page option and the module test in
            // HasDeviceConnectionBoxArticle.
            return metaInfos.ProductService.GetArticlesForDeviceType("ConnectionBox", false, EditionsFilterMode.OnlyReleased, false);
        }

        public static UserSelectionConfiguratorOptionalString GetCompatibleConnectionBoxArticlesOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "CompatibleConnectionBoxArticles");
        }

        public static IEnumerable<string> GetExistingConnectionBoxDevices(ProductsConfiguratorMetaInfos metaInfos, UserSelectionConfiguratorOptionalString existingConnectionBoxDevicesOptionalString)
        {
            // The currently selected device is added first so it remains selectable after it has
            // been connected; unconnected devices follow in graph order.
            List<Device> existingConnectionBoxDevices = new List<Device>();
            List<Device> devicesWithCompatibleConnectionBoxArticles = metaInfos.SolutionGraph.GetIdentifiables<Device>()
                .Where(device => HasDeviceConnectionBoxArticle(metaInfos, device)).ToList();

            if (existingConnectionBoxDevicesOptionalString != null && existingConnectionBoxDevicesOptionalString.HasValue)
            {
                // The selection is kept only if it still names a device that passes the connection
                // box article test; a stale Id is dropped.
                Device existingConnectionBoxDevice = devicesWithCompatibleConnectionBoxArticles.FirstOrDefault(device => device.Id == existingConnectionBoxDevicesOptionalString.Value);
                if (existingConnectionBoxDevice != null)
                {
                    existingConnectionBoxDevices.Add(existingConnectionBoxDevice);
                }
            }

            // A device passes when none of its connections are of type "ConnectionBox"; a device
            // with no connections passes because All is true for an empty sequence.
            foreach (Device device in devicesWithCompatibleConnectionBoxArticles.Where(device => ConnectionHelper.GetConnections(metaInfos.SolutionGraph, device, true, null).All(conn => conn.ConnectionType != "ConnectionBox")))
            {
                existingConnectionBoxDevices.Add(device);
            }

            return existingConnectionBoxDevices.Select(device => device.Id);
        }

        public static UserSelectionConfiguratorOptionalString GetExistingConnectionBoxDevicesOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "MainPage", "ExistingConnectionBoxDevices");
        }

        public static bool HasConnectionBoxAlreadyConnection(ProductsConfiguratorMetaInfos metaInfos, Device device)
        {
            return ConnectionHelper.GetConnections(metaInfos.SolutionGraph, device, false, null).Where(conn => conn.ConnectionType == "ConnectionBox").Any();
        }

        private static bool HasDeviceConnectionBoxArticle(ProductsConfiguratorMetaInfos metaInfos, Device device)
        {
            // A device without modules is rejected here, because All over an empty module list
            // would otherwise report true and count it as a connection box.
            List<Module> modules = DeviceHelper.GetModules(metaInfos.SolutionGraph, device, false).ToList();
            if (!modules.Any())
            {
                return false;
            }

            IEnumerable<string> possibleConnectionBoxArticles = GetCompatibleConnectionBoxArticles(metaInfos);
            // Every module must have a listed Mlfb: a device holding a connection box module plus
            // any other module is excluded.
            return modules.All(module => possibleConnectionBoxArticles.Contains(module.Mlfb));
        }
    }
}
