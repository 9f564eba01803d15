#region

using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

#endregion

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    ///     Helper class for unknown device type networking.
    /// </summary>
    public static class UnknownDeviceTypeNetworking
    {
        /// <summary>
        ///     Gets the profinet running modes of the device type.
        /// </summary>
        /// <value>
        ///     The profinet running modes.
        /// </value>
        public static IEnumerable<string> ProfinetRunningModes
        {
            get
            {
                yield return "IoController";
                yield return "IoDevice";
            }
        }

        /// <summary>
        ///     Gets the maximum of IO devices of the device type.
        /// </summary>
        /// <value>
        ///     The maximum IO device.
        /// </value>
        public static int MaxIoDevices
        {
            // Unknown device types put no limit on the number of IO devices.
            get { return int.MaxValue; }
        }

        /// <summary>
        ///     Gets a value indicating whether the device type can have running mode master.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the device can have running mode master; otherwise, <c>false</c>.
        /// </value>
        public static bool RunningModeMaster
        {
            get { return true; }
        }

        /// <summary>
        ///     Gets a value indicating whether the device type can have running mode slave.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the device can have running mode slave; otherwise, <c>false</c>.
        /// </value>
        public static bool RunningModeSlave
        {
            get { return true; }
        }

        /// <summary>
        ///     Gets all network compatible articles for the editable Engineering System solution.
        /// </summary>
        /// <param name="graph">The solution graph.</param>
        /// <param name="device">The device.</param>
        /// <param name="allowedNetworkTypes">The allowed network types.</param>
        /// <returns>The distinct network compatible articles.</returns>
        public static IEnumerable<Article> GetNetworkCompatibleArticles(ISolutionGraph graph, Device device,
            IEnumerable<string> allowedNetworkTypes)
        {
            // Missing input yields an empty list instead of an exception.
            if (graph == null || null == device)
                return new List<Article>();

            // Materialised once because the allowed types are passed to every compatibility check.
            var networkTypes = allowedNetworkTypes.ToList();
            if (!networkTypes.Any())
                return new List<Article>();
            var networkCompatibleArticles = new List<Article>();
            var articles = graph.GetArticles<Article>(device).ToList();
            var racks = articles.OfType<Rack>().ToList();
            // With racks, a compatible rack stands in for its content; otherwise each slot's
            // master article is checked on its own.
            if (racks.Any())
            {
                foreach (var rack in racks)
                {
                    if (SolutionProductHelper.IsNetworkCompatible(rack, graph, networkTypes, false))
                        networkCompatibleArticles.Add(rack);
                    else
                    {
                        var masterArticles =
                            graph.GetSlots(rack)
                                .Select(slot => graph.GetMasterArticle(slot))
                                .Where(a => null != a);
                        // Master articles are checked with the final flag true, unlike the rack
                        // check above.
                        networkCompatibleArticles.AddRange(masterArticles.Where(
                            masterArticle => SolutionProductHelper.IsNetworkCompatible(masterArticle, graph,
                                networkTypes, true)));
                    }
                }
            }
            else
            {
                networkCompatibleArticles.AddRange(
                    articles.Where(
                        article => SolutionProductHelper.IsNetworkCompatible(article, graph, networkTypes, true)));
            }
            // Distinct removes an article reached more than once.
            return networkCompatibleArticles.Distinct();
        }
    }
}
