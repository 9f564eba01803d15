#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.Model;

#endregion

namespace Cyravex.Business.SelectionTool.Helper
{
    /// <summary>
    ///     Provides helper methods for the persistence of a <see cref="UserSelections" /> instance.
    /// </summary>
    public static class UserSelectionPersistenceHelper
    {
        /// <summary>
        /// Format is "key:value;" repeated; Escape encodes these separators inside keys and values.
        /// </summary>
        private static readonly char[] PairSeparator = { ';' };
        private static readonly char[] ElementSeparator = { ':' };
        private const string PairFormat = "{0}:{1};";

        private static string Escape(string value)
        {
            // Backslash is escaped first so the escapes added afterwards are not escaped again;
            // Unescape reverses the steps in the opposite order.
            return value?.Replace(@"\", @"\\").Replace(@"'", @"\'")
                .Replace(ElementSeparator[0].ToString(), @"\58'").Replace(PairSeparator[0].ToString(), @"\59'");
        }

        /// <summary>
        /// Gets all MLFB number in user selection configurations in the given graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <returns>The distinct configured MLFB numbers.</returns>
        public static IEnumerable<string> GetAllMlfbsInUserSelectionConfigurations(ISolutionGraph graph)
        {
            // A MLFB selected in several configurations is returned once.
            return graph.GetPlantConfigurations().SelectMany(GetConfiguredMlfbs).Distinct();
        }

        /// <summary>
        /// Gets a catalog item at the root level.
        /// </summary>
        /// <returns>The root catalog item.</returns>
        public static CatalogItem GetCatalogRootItem(string mlfb)
        {
            // Position "0" marks the item as the root level.
            return new CatalogItem(mlfb, string.Empty, null, null, null)
            {
                Position = "0"
            };
        }

        private static IEnumerable<string> GetConfiguredMlfbs(Device plantConfiguration)
        {
            // Configurations without stored selections give no pairs here instead of being
            // converted.
            var userSelections = GetUserSelections(plantConfiguration, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections");

            foreach (var userSelection in userSelections)
            {
                // Only values of keys ending in ".Cpu" or ".ImMlfb" count as configured MLFBs;
                // empty values are skipped.
                if (userSelection.Key.EndsWith(".Cpu") && !string.IsNullOrEmpty(userSelection.Value))
                    yield return userSelection.Value;

                if (userSelection.Key.EndsWith(".ImMlfb") && !string.IsNullOrEmpty(userSelection.Value))
                    yield return userSelection.Value;
            }
        }

        /// <summary>
        ///     Gets the filtered fields along with their choices as id value pairs.
        /// </summary>
        /// <param name="productService">The product service.</param>
        /// <param name="solutionGraph">The solution graph.</param>
        /// <param name="currentCulture">The current culture.</param>
        /// <param name="rootItem">The hierarchy catalog item at the root level.</param>
        /// <param name="device">The target device.</param>
        /// <param name="mlfb">A selected mlfb (within a catalog) for challenging it for its accessory relationship.</param>
        /// <returns>The mlfbs of all filtered articles below the root item.</returns>
        public static IEnumerable<string> GetFilteredMlfbs(IProductService productService, ISolutionGraph solutionGraph,
            System.Globalization.CultureInfo currentCulture, CatalogItem rootItem, Device device, string mlfb)
        {
            var children = productService.GetFilteredAccessoryCatalogItems(solutionGraph, device, mlfb, rootItem,
                    currentCulture).ToList();

            // Non-article items are descended recursively, so the result is every article MLFB
            // below the root item, depth first.
            foreach (var catalogItem in children)
            {
                if (catalogItem.IsArticle)
                {
                    yield return catalogItem.Mlfb;
                }
                else
                {
                    foreach (string path in GetFilteredMlfbs(productService, solutionGraph, currentCulture, catalogItem, device, mlfb))
                        yield return path;
                }
            }
        }

        /// <summary>
        ///     Parses the user selection dictionary into the persisted form
        /// </summary>
        /// <param name="selections">The selections.</param>
        /// <returns>The persisted form of the selections.</returns>
        public static string GetFormattedUserSelections(IEnumerable<KeyValuePair<string, string>> selections)
        {
            var sb = new StringBuilder();
            foreach (var pair in selections)
            {
                // Each pair is written as "key:value;" with both parts escaped, so a null value
                // gives an empty element.
                sb.AppendFormat(PairFormat, Escape(pair.Key), Escape(pair.Value));
            }

            return sb.ToString();
        }


        public static string GetFormattedUserSelections(IBusinessObject identifiable, string propertyKey)
        {
            // Returns null when the property is missing or not a string; GetUserSelections relies
            // on that to detect older projects.
            return identifiable.Properties.ContainsKey(propertyKey) ? identifiable.Properties[propertyKey] as string : null;
        }

        private static IEnumerable<KeyValuePair<string, string>> GetReplacedUserSelections(IEnumerable<KeyValuePair<string, string>> userSelections,
            IList<KeyValuePair<string, object>> invalidMlfbsRelations)
        {
            foreach (KeyValuePair<string, string> userSelection in userSelections)
            {
                // replace if they are in the invalidation list
                if (invalidMlfbsRelations.Any(i => i.Key == userSelection.Value))
                {
                    KeyValuePair<string, object> invalidMlfbRelation = invalidMlfbsRelations.First(i => i.Key == userSelection.Value);
                    // A replacement that is not a string becomes an empty value.
                    var pathOrMlfb = invalidMlfbRelation.Value as string ?? string.Empty;
                    yield return new KeyValuePair<string, string>(userSelection.Key, pathOrMlfb);
                }
                else
                {
                    yield return userSelection;
                }
            }
        }

        /// <summary>
        ///     Gets the parsed user selections for generic business object.
        /// </summary>
        /// <param name="identifiable">The deserialized plant configuration.</param>
        /// <param name="convertOldProjectDevice">Function to convert an old project's device into key value pairs.</param>
        /// <param name="propertyKey">The property key.</param>
        /// <returns>The parsed user selections.</returns>
        public static IEnumerable<KeyValuePair<string, string>> GetUserSelections(IBusinessObject identifiable, Func<Device, IEnumerable<KeyValuePair<string,string>>> convertOldProjectDevice, string propertyKey = "UserSelections")
        {
            var userSelectionsString = GetFormattedUserSelections(identifiable, propertyKey);
            if (null == userSelectionsString)
            {
                // Null means no selections stored under the key; the callback builds them, with a
                // null device if the object is no Device.
                return convertOldProjectDevice(identifiable as Device);
            }
            return ParseUserSelections(userSelectionsString);
        }

        private static KeyValuePair<string, string> ParseCompiledPair(string pair)
        {
            // Separators inside values are escaped, so a split here gives exactly key and value.
            var split = pair.Split(ElementSeparator);
            return new KeyValuePair<string, string>(Unescape(split[0]), Unescape(split[1]));
        }

        /// <summary>
        ///     Parses the user selection dictionary out of the string as persisted from its compiled string.
        /// </summary>
        /// <param name="compiled">The compiled.</param>
        /// <returns>The parsed user selections.</returns>
        public static IEnumerable<KeyValuePair<string, string>> ParseUserSelections(string compiled)
        {
            // The trailing ';' leaves an empty last segment, which is skipped here. The query is
            // lazy, so parsing runs on enumeration.
            var ret = from pair in compiled.Split(PairSeparator)
                      where !string.IsNullOrEmpty(pair)
                      select ParseCompiledPair(pair);
            return ret;
        }

        /// <summary>
        /// Replaces all Mlfbs in user selection configurations of the given graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="invalidMlfbsRelations">The invalid mlfbs relations.</param>
        public static void ReplaceAllMlfbsInUserSelectionConfigurations(ISolutionGraph graph, IEnumerable<KeyValuePair<string, object>> invalidMlfbsRelations)
        {
            var plantConfigurations = graph.GetPlantConfigurations();
            // Materialised once because every configuration is checked against the full list.
            var invalidMlfbsRelationsCopy = invalidMlfbsRelations.ToList();
            foreach (var plantConfiguration in plantConfigurations)
            {
                if (GetFormattedUserSelections(plantConfiguration, "UserSelections") == null)
                    continue;

                var replacedUserSelections = GetReplacedUserSelections(GetUserSelections(plantConfiguration, d => Enumerable.Empty<KeyValuePair<string, string>>(), "UserSelections"), invalidMlfbsRelationsCopy);

                var formatted = GetFormattedUserSelections(replacedUserSelections);

                // Always written back under "UserSelections", whatever key they were read from.
                SetUserSelectionsProperty(plantConfiguration, formatted);
            }
        }

        /// <summary>
        /// Replaces all Mlfbs in user selection configurations of the given graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="mlfbMapping">The mlfb mapping.</param>
        /// <exception cref="ArgumentNullException">
        /// graph
        /// or
        /// mlfbMapping
        /// </exception>
        /// <remarks>
        /// The elements of the mlfbMapping dictionary are defined by the <see cref="System.Collections.Generic.KeyValuePair{TKey,TValue}.Key"/> as
        /// the mlfb which has to be replaced and the <see cref="System.Collections.Generic.KeyValuePair{TKey,TValue}.Value"/> as the mlfb which should be used instead.
        /// </remarks>
        public static void ReplaceAllMlfbsInUserSelectionConfigurations(ISolutionGraph graph, Dictionary<string, string> mlfbMapping)
        {
            if (graph == null) throw new ArgumentNullException("graph");
            if (mlfbMapping == null) throw new ArgumentNullException("mlfbMapping");

            // Values are boxed as objects so the relation-list overload can be reused.
            var pairs = mlfbMapping.Select(mapping => new KeyValuePair<string, object>(mapping.Key, mapping.Value)).ToList();

            ReplaceAllMlfbsInUserSelectionConfigurations(graph, pairs);
        }

        /// <summary>
        ///     Sets the user selections property of a device.
        /// </summary>
        /// <param name="identifiable">The business object whose user selections are set.</param>
        /// <param name="selections">The persisted user selections.</param>
        public static void SetUserSelectionsProperty(IBusinessObject identifiable, string selections)
        {
            identifiable.Properties["UserSelections"] = selections;
        }

        /// <summary>
        /// Unescapes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The unescaped value.</returns>
        private static string Unescape(string value)
        {
            // Mirror of Escape: numeric separator escapes are undone first and the backslash last,
            // so the original text is restored.
            return value?.Replace(@"\59'", PairSeparator[0].ToString()).Replace(@"\58'", ElementSeparator[0].ToString())
                .Replace(@"\'", @"'").Replace(@"\\", @"\");
        }
    }
}
