using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.DeviceTypes;
using Cyravex.Business.SelectionTool.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    /// This class can be used to get all kinds of information about MLFBs.
    /// </summary>
    public class MlfbHelper
    {
        #region Private static methods

        /// <summary>
        /// This method accepts a collection of mlfbs and checks if they are really valid.
        /// </summary>
        /// <param name="allMlfbs">Collection of mlfbs that have to be checked.</param>
        /// <returns>Returns collection of invalid mlfbs.</returns>
        private static IEnumerable<string> CheckInvalidMlfbs(IEnumerable<string> allMlfbs, IProductService productService)
        {
            if (null == allMlfbs) { return new List<string>(); }

            var allAvailableMlfbs = productService.GetAllMlfb(EditionsFilterMode.NoRefferedArticle);
            // Except also removes duplicates, so each invalid MLFB is reported only once.
            var invalidMlfbs = allMlfbs.Except(allAvailableMlfbs);

            return invalidMlfbs;
        }

        /// <summary>
        /// This method accepts a collection of mlfbs and gets detailed information about them (= product states).
        /// </summary>
        /// <param name="mlfbs">Collection of mlfbs for which the detailed information is to be obtained.</param>
        /// <returns>Returns collection of product states = detailed information about mlfbs.</returns>
        private static IEnumerable<ProductStatus> GetProductStates(IEnumerable<string> mlfbs, IProductService productService)
        {
            var productStates = productService.GetProductStatus(mlfbs);

            return productStates;
        }

        private static bool IsIgnoredInMlfbConverter(IProductService productService, string mlfb)
        {
            return productService.IsMemberOfArticleGroup(mlfb, "IgnoredInMlfbConverter");
        }

        private static bool IsNotInIgnoredDevice(ISolutionGraph graph, Article art)
        {
            var device = graph.GetParent<Device>(art);

            if (null == device) { return true; }

            // Articles without a parent device are still checked. Articles under drive technology
            // or unknown device types are skipped.
            return false == DriveTechnology.All.Contains(device.DeviceTypeId) && "UnknownDeviceType" != device.DeviceTypeId;
        }

        private static IEnumerable<string> RemoveIpcMlfbs(IEnumerable<string> mlfbs, IProductService productService)
        {
            mlfbs = mlfbs.ToList();
            var ipcBasicMlfbs = MlfbConfigurationHelper.GetConfiguredIpcMlfbs(productService).ToList();
            // IPC candidates are matched on the first six characters only. Shorter MLFBs are
            // skipped so that Substring cannot throw.
            var ipcMlfbs = mlfbs.Where(mlfb => mlfb.Length >= 6 && ipcBasicMlfbs.Any(ipcBasicMlfb => ipcBasicMlfb.AsString(null).Substring(0, 6) == mlfb.Substring(0, 6)));
            // A prefix match alone is not enough; the product service must also confirm the MLFB
            // is an IPC article.
            ipcMlfbs = ipcMlfbs.Where(productService.IsIpc);

            // IPC MLFBs are left out of the invalid list because their configured variants are
            // built from a basic MLFB plus options and are not listed in the catalogue.
            return mlfbs.Where(x => !ipcMlfbs.Contains(x));
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// This method accepts a solution graph with a predicate - search criteria -, and returns all mlfbs, which fulfill that specific criteria.
        /// </summary>
        /// <param name="graph">Solution graph.</param>
        /// <param name="predicate">Search criteria for finding desired mlfbs.</param>
        /// <returns>Returns list of all mlfbs which are included in the graph and fulfill a specific criteria.</returns>
        public static IEnumerable<string> GetAllMlfbs(ISolutionGraph graph, Func<Article, bool> predicate = null)
        {
            var articles = graph.GetIdentifiables<Article>().ToList();

            if (false == articles.Any()) { return new List<string>(); }

            if (null != predicate)
            {
                articles = articles.Where(predicate).ToList();
            }

            return articles.Select(article => article.Mlfb).Distinct();
        }

        /// <summary>
        /// This method accepts a solution graph and detects invalid mlfbs that it contains, and returns their information.
        /// </summary>
        /// <param name="graph">Solution graph</param>
        /// <returns>Return information about detected invalid mlfbs.</returns>
        public static IEnumerable<ProductStatus> GetInvalidMlfbs(ISolutionGraph graph, IProductService productService)
        {
            /// All mlfbs present in the graph which do not belong to an ignored device
            var allMlfbs = GetAllMlfbs(graph, a => IsNotInIgnoredDevice(graph, a));

            /// All mlfbs present in UserSelectionConfiguration devices
            var allUserSelectionMlfbs = UserSelectionPersistenceHelper.GetAllMlfbsInUserSelectionConfigurations(graph);

            // Articles in the article group "IgnoredInMlfbConverter" are never reported, even when
            // they are missing from the catalogue.
            var allMlfbsToCheck = allMlfbs.Concat(allUserSelectionMlfbs).Distinct()
                .Where(mlfb => !IsIgnoredInMlfbConverter(productService, mlfb));

            var invalidMlfbs = CheckInvalidMlfbs(allMlfbsToCheck, productService);

            // The list is materialized so the catalogue lookup runs once and is not repeated by
            // later enumerations.
            invalidMlfbs = RemoveIpcMlfbs(invalidMlfbs.ToList(), productService);

            return GetProductStates(invalidMlfbs.ToList(), productService).ToList();
        }

        /// <summary>
        /// This method accepts an invalid mlfb, searches a valid mlfb - which can be its successor - in a list of valid
        /// mlfbs and returns a product state based on that.
        /// </summary>
        /// <param name="originalMlfb">Invalid mlfb that its successor is to be found.</param>
        /// <param name="allMlfbs">List of valid mlfbs in which the successor is to be searched.</param>
        /// <returns>Returns the possible successor of the invalid mlfb, based on the provided list of valid mlfbs.</returns>
        public static IEnumerable<ProductStatus> GetPossibleMlfbs(string originalMlfb, IEnumerable<string> allMlfbs)
        {
            if (string.IsNullOrEmpty(originalMlfb)) { return new List<ProductStatus>(); }

            var mlfbs = allMlfbs.ToList();
            if (false == mlfbs.Any())
            {
                return new List<ProductStatus>();
            }

            // Any valid MLFB that starts with the original is offered as a successor, so one old
            // MLFB can produce several suggestions.
            var productStatusCollection = mlfbs.Where(allMlfb => allMlfb.StartsWith(originalMlfb)).Select(item => new ProductStatus(null, item, "CalculatedReplace")).ToList();

            if (false == productStatusCollection.Any())
            {
                // If nothing matches, the last character is dropped and the search is repeated.
                // For example, "ABCDE" is tried, then "ABCD", then "ABC", until some prefix
                // matches. It stops with an empty result once the prefix becomes empty.
                productStatusCollection.AddRange(GetPossibleMlfbs(originalMlfb.Substring(0, originalMlfb.Length - 1), mlfbs));
            }

            return productStatusCollection;
        }

        /// <summary>
        /// This method accepts a solution graph and a dictionary containing invalid mlfbs as its keys and their replacements (or null) as its
        /// values, and replaces the invalid mlfbs with their given new values (or removes their articles if new mlfb is null) inside graph.
        /// </summary>
        /// <param name="graph">Solution graph.</param>
        /// <param name="mlfbMappings">Replacement dictionary for invalid mlfbs.</param>
        public static void ReplaceMlfbs(ISolutionGraph graph, IEnumerable<KeyValuePair<string, object>> mlfbMappings)
        {
            // The product service is resolved before the null checks, so resolution happens even
            // for calls that will go on to throw.
            var productService = Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<IProductService>();

            if (null == graph) { throw new ArgumentNullException("graph"); }
            if (null == mlfbMappings) { throw new ArgumentNullException("mlfbMappings"); }

            foreach (var mapping in mlfbMappings)
            {
                object newMlfb = mapping.Value;

                // ToList snapshots the matching articles because the loop removes articles and
                // devices from the graph.
                foreach (Article article in graph.GetIdentifiables<Article>().Where(a => a.Mlfb == mapping.Key).ToList())
                {
                    /// Set new mlfb if exists
                    if (!string.IsNullOrEmpty(newMlfb as string))
                    {
                        SetMlfb(article, newMlfb as string);
                        continue;
                    }

                    var device = graph.GetDevice(article);

                    /// Remove article, if its device can't be found in the graph
                    if (null == device)
                    {
                        graph.Remove(article);
                        continue;
                    }

                    DeviceFamily family = productService.GetDeviceFamily(device.DeviceTypeId);
                    // Removing only the article would leave a device that cannot exist without
                    // one, so the whole device is removed instead.
                    var value = productService.GetPropertyValueById(family.Name, "NeedArticleForDeviceCreation", false);
                    bool isIpcDevice = DeviceFamilies.IpcSubDeviceFamilies.GetAll().Contains(family.Name);

                    /// If there is no new mlfb, remove the device, if an article is required for its creation or it is an IPC device
                    if (value.AsBool() || isIpcDevice)
                    {
                        graph.Remove(device);
                    }
                    /// otherwise remove only the article
                    else
                    {
                        graph.Remove(article);
                    }
                }
            }
        }

        /// <summary>
        /// This method accepts a solution graph and a dictionary containing invalid mlfbs as its keys and their replacements (or null) as its
        /// values, and replaces the invalid mlfbs with their given new values (or removes their articles if new mlfb is null) inside graph.
        /// </summary>
        /// <param name="graph">Solution graph.</param>
        /// <param name="mlfbMapping">Replacement dictionary for invalid mlfbs.</param>
        public static void ReplaceMlfbs(ISolutionGraph graph, Dictionary<string, string> mlfbMapping)
        {
            if (null == graph) { throw new ArgumentNullException("graph"); }
            if (null == mlfbMapping) { throw new ArgumentNullException("mlfbMapping"); }

            // Values are widened to object so both overloads share one replacement routine.
            var mappings = mlfbMapping.Select(mapping => new KeyValuePair<string, object>(mapping.Key, mapping.Value)).ToList();
            ReplaceMlfbs(graph, mappings);
        }

        #region SolutionParser

        /// <summary>
        /// This method accepts a solution element and a dictionary containing invalid mlfbs as its keys and their replacements (or null) as its
        /// values, and replaces the invalid mlfbs with their given new values.
        /// </summary>
        /// <param name="element">Solution element.</param>
        /// <param name="mlfbMappings">Replacement dictionary for invalid mlfbs.</param>
        /// <param name="invalidMlfbConverter">Converter used for invalid mlfbs without a replacement.</param>
        public static void ReplaceMlfbs(XElement element, IEnumerable<KeyValuePair<string, object>> mlfbMappings, Func<string, object> invalidMlfbConverter)
        {
            if (null == element) { throw new ArgumentNullException("element"); }
            if (null == mlfbMappings) { throw new ArgumentNullException("mlfbMappings"); }

            var mlfbs = element.Descendants("MLFB").ToList();

            mlfbMappings = mlfbMappings.ToList();

            /// Trying to find and replace mlfbs in XML element
            foreach (var mlfbElement in mlfbs)
            {
                // When nothing matches, FirstOrDefault returns a default pair with a null key, and
                // that element is left unchanged.
                var mapping = mlfbMappings.FirstOrDefault(kvp => kvp.Key == mlfbElement.Value);

                if (!string.IsNullOrEmpty(mapping.Key))
                {
                    // An empty replacement hands the old MLFB to the converter, whose result must
                    // be a string or the cast throws.
                    if (mapping.Value.IsStringAndNullOrEmpty())
                    {
                        mlfbElement.Value = (string)invalidMlfbConverter(mapping.Key);
                    }
                    else
                    {
                        mlfbElement.Value = mapping.Value as string;
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// This method accepts an article and a new mlfb, and sets the mlfb into article.
        /// </summary>
        /// <param name="article">Article to be set.</param>
        /// <param name="mlfb">MLFB to set in article.</param>
        private static void SetMlfb(Article article, string mlfb)
        {
            if (null == article) { throw new ArgumentNullException("article"); }
            article.Mlfb = mlfb;
        }

        public static string ConvertSimpleMlfbToSeperatedMlfb(string mlfb)
        {
            /// no seperated mlfb...
            if (mlfb.Length != 16)
            {
                return mlfb;
            }

            var mlfbs = new[] { mlfb.Substring(0, 7), mlfb.Substring(7, 5), mlfb.Substring(12, 4) };
            return string.Join("-", mlfbs);
        }
        #endregion
    }
}
