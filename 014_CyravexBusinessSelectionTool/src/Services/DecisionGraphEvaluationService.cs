/*
 * Works out which identifiables (device type names or article ids) match the options chosen in a
 * decision graph of selection groups, categories and options, using property values that
 * IProductService returns for the table columns the graph names. GetFilteredIdentifiables is the
 * main path. It gathers candidates from the root device family or family layer and loads their
 * properties for the columns from GetFilterProperties. It then narrows them category by category
 * through GetResultForCategory and GetResultForOption, intersecting each category's ids with the
 * running list. GetCountOfIdentifiablesForOption previews how many ids would remain if one more
 * option were picked, with separate rules for Single, Multi-AND and Multi-OR categories.
 * CreateSubGraph turns the filtered ids into a solution graph of devices or articles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Services
{
    public class DecisionGraphEvaluationService : IDecisionGraphEvaluationService
    {
        /// <summary>
        /// Backing field for ProductService; it stays null until that property is first read.
        /// </summary>
        private IProductService _productService;

        #region OptionType

        /// <summary>
        /// Property keys and values matched against node properties with plain string ==, so the
        /// comparisons are exact and case-sensitive.
        /// </summary>
        private const string Multi = "Multi";
        private const string OptionType = "OptionType";
        private const string OR = "OR";
        private const string SelectionCategoryType = "SelectionCategoryType";
        private const string Single = "Single";
        private const string Value = "Value";
        private const string AND = "AND";

        #endregion OptionType

        #region Values

        /// <summary>
        /// Keys and type names used to find table columns, to pick category nodes among a node's
        /// parents, and to recognise the free-text search option.
        /// </summary>
        private const string TableColumn = "TableColumn";
        private const string SelectionCategoryString = "SelectionCategory";
        private const string SearchOption = "SearchOption";

        #endregion Values

        /// <summary>
        /// Resolves IProductService through the service locator on first access and stores it in
        /// _productService, so later reads reuse the same instance.
        /// </summary>
        private IProductService ProductService => _productService ?? (_productService = ServiceLocator.Current.GetInstance<IProductService>());

        /// <summary>
        /// Addition of selection option value with target selection option value.
        /// </summary>
        /// <param name="decisionGraph">The decision graph.</param>
        /// <param name="value">The value.</param>
        /// <param name="targetSelectionOptionId">The target selection option.</param>
        /// <param name="selectionOption">The selection option.</param>
        /// <returns></returns>
        private static double AdditionSelectionOption(IDecisionGraph decisionGraph, double value, string targetSelectionOptionId, SelectionOption selectionOption)
        {
            // Starts from the category that owns the spinner option and looks among that
            // category's outgoing option nodes for the sibling whose SelectionTypeId equals the
            // target id.
            SelectionCategory connectSelectionCategory = decisionGraph.GetSelectionCategory(selectionOption);
            INode connectSelectionSelectionOption = decisionGraph.GetNodesFromOutgoingEdges(connectSelectionCategory)
                .FirstOrDefault(o => ((SelectionOption)o).SelectionTypeId == targetSelectionOptionId);

            // When no sibling has the target id, the spinner value is used unchanged.
            if (null == connectSelectionSelectionOption)
            {
                return value;
            }

            // The sibling's Value is parsed with invariant culture and added, e.g. spinner value
            // 10 plus a sibling Value of "2.5" gives 12.5 for the later comparison.
            double targetValue = Convert.ToDouble(connectSelectionSelectionOption.Properties.GetKeyValue(Value), CultureInfo.InvariantCulture);
            value += targetValue;
            return value;
        }

        /// <summary>
        /// Compares the specified selection option value with the article value.
        /// </summary>
        /// <param name="value1">The property value.</param>
        /// <param name="value2">The value to compare.</param>
        /// <param name="condition">Comparison condition, possible options are "Equal", "Bigger", "Smaller", "BiggerOrEqual" and "SmallerOrEqual".</param>
        /// <returns>Whether the compare operation was successfull.</returns>
        private static bool AreValueEquals(string value1, string value2, string condition = "Equal")
        {
            // Two null or empty values count as a match under every condition, including the
            // numeric ones.
            if (string.IsNullOrEmpty(value1) && string.IsNullOrEmpty(value2))
            {
                return true;
            }

            // if one of the values are null, but the other no, they cant be equal
            if (string.IsNullOrEmpty(value1) || string.IsNullOrEmpty(value2))
            {
                return false;
            }

            // Equal compares as text and ignores case through ToUpper, so "abc" matches "ABC" but
            // "10" does not match "10.0".
            if (condition == "Equal")
            {
                return value1.ToUpper() == value2.ToUpper();
            }

            // The ordered conditions need both sides to parse as invariant-culture doubles under
            // NumberStyles.Any; if either does not, e.g. "n/a", the result is false.
            if (!double.TryParse(value1, NumberStyles.Any, CultureInfo.InvariantCulture, out double d1) ||
                !double.TryParse(value2, NumberStyles.Any, CultureInfo.InvariantCulture, out double d2))
            {
                return false;
            }

            // value1 is the article's value and value2 the option's, so "Bigger" keeps articles
            // above the option value, e.g. article "24" with option "12" passes BiggerOrEqual.
            switch (condition)
            {
                case "BiggerOrEqual":
                    return d1 >= d2;

                case "Bigger":
                    return d1 > d2;

                case "Smaller":
                    return d1 < d2;

                case "SmallerOrEqual":
                    return d1 <= d2;
            }

            // Any other condition string, including null, gives false.
            return false;
        }

        /// <summary>
        /// Requires decisionGraph to be a DecisionGraph instance, because RootNodes is read through
        /// a direct cast that throws InvalidCastException otherwise.
        /// </summary>
        public ISolutionGraph CreateSubGraph(IDecisionGraph decisionGraph, CultureInfo currentCulture, bool isSingleDeviceType)
        {
            // The first root node sets the target device type: a DeviceFamily supplies its name;
            // otherwise a CatalogItem supplies the name of its device family or, if it has none,
            // its own Id.
            DeviceFamily deviceFamily = ((DecisionGraph)decisionGraph).RootNodes.FirstOrDefault() as DeviceFamily;
            CatalogItem deviceFamilyLayer = ((DecisionGraph)decisionGraph).RootNodes.FirstOrDefault() as CatalogItem;
            string targetDeviceType;

            if (null != deviceFamily)
            {
                targetDeviceType = deviceFamily.Name;
            }
            else if (null != deviceFamilyLayer)
            {
                deviceFamily = deviceFamilyLayer.TryGetDeviceFamily();
                targetDeviceType = null != deviceFamily ? deviceFamily.Name : deviceFamilyLayer.Id;
            }
            else
            {
                // With no usable root node the method returns null rather than an empty graph, so
                // callers must check for null.
                return null;
            }

            // The NeedArticleForDeviceCreation property of the target device type chooses between
            // device mode and article mode; a missing value counts as false.
            bool newArticleExistsAndIsFormWeb = ProductService.GetArticlePropertyValue(targetDeviceType, "NeedArticleForDeviceCreation")?.AsBool() ?? false;
            // The ids are the same filtered result that GetFilteredIdentifiables gives for the
            // current selection.
            IEnumerable<string> identifiables = GetFilteredIdentifiables(decisionGraph, currentCulture);

            // The new graph holds one solution with one project, and every device created below
            // goes into the first project of that solution.
            ISolutionGraph subGraph = SolutionFactory.CreateGraphWithSolutionAndProject("SubGraphSolution", "SubGraphProject");
            Project generatedProject = subGraph.GetProjects(subGraph.GetSolution()).FirstOrDefault();

            if (!newArticleExistsAndIsFormWeb)
            {
                // In device mode each id is used as both the device type id and the device name,
                // giving one device per id.
                foreach (string deviceId in identifiables)
                {
                    subGraph.CreateDevice(generatedProject, deviceId, deviceId);
                }
            }
            else
            {
                foreach (string articleId in identifiables)
                {
                    // In article mode each id is treated as an article, mapped to a device type,
                    // and skipped if no device type fits.
                    DeviceType deviceType = this.GeTargetDeviceType(articleId, isSingleDeviceType, targetDeviceType, deviceFamily);
                    if (null == deviceType) continue;
                    // Devices are shared per device type: the first article of a type creates the
                    // device and later articles attach to it, e.g. articles A and B of type T give
                    // one device T with two modules.
                    Device device = subGraph.GetDevices(generatedProject).FirstOrDefault(n => n.DeviceTypeId == deviceType.Name);

                    // No device with the order no exists, create a new one
                    if (null == device)
                    {
                        device = subGraph.CreateDevice(generatedProject, deviceType.Name, deviceType.Name);
                    }

                    Module module = SolutionFactory.CreateModule(articleId);
                    // The module takes over the device's IsOrder flag before it is attached
                    // through DeviceHelper.
                    module.IsOrder = device.IsOrder;
                    DeviceHelper.AddArticle(subGraph, device, module);
                }
            }

            return subGraph;
        }

        /// <summary>
        /// Chooses among the device types the product service lists for the article: with
        /// isSingleDeviceType the one named targetDeviceType, else one whose family name matches
        /// targetDeviceFamily, else simply the first; the result is null when nothing fits, and a
        /// null or empty id throws ArgumentNullException.
        /// </summary>
        private DeviceType GeTargetDeviceType(string id, bool isSingleDeviceType, string targetDeviceType, DeviceFamily targetDeviceFamily)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentNullException(nameof(id));
            DeviceType deviceType;
            IEnumerable<DeviceType> allDeviceTypes = ProductService.GetDeviceTypesForArticle(id);
            if (isSingleDeviceType)
            {
                deviceType = allDeviceTypes
                    .FirstOrDefault(dt => dt.Name == targetDeviceType);
            }
            else if (null != targetDeviceFamily)
            {
                deviceType = allDeviceTypes
                    .FirstOrDefault(dt => dt.DeviceFamily.Name == targetDeviceFamily.Name);
            }
            else
            {
                deviceType = allDeviceTypes
                   .FirstOrDefault();
            }
            return deviceType;
        }

        /// <summary>
        /// Compares the spinner value with the article values of the table column, using the value condition.
        /// </summary>
        /// <param name="value">The spinner value.</param>
        /// <param name="valueCondition">The comparison condition.</param>
        /// <param name="tableColumn">The table column to compare.</param>
        /// <param name="filteredProperties">The filtered properties.</param>
        /// <returns>The ids of the matching identifiables.</returns>
        private static List<string> EvaluateSpinnerOption(double value, string valueCondition, string tableColumn, IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties)
        {
            // Keeps rows whose key is tableColumn and then compares with the spinner value on the
            // left, so BiggerOrEqual keeps article values up to the spinner value, e.g. spinner 10
            // keeps 8 and 10 but not 12; this is the reverse order from AreValueEquals.
            switch (valueCondition)
            {
                case "BiggerOrEqual":
                    return filteredProperties
                        .Where(property => property.Key == tableColumn && value >= property.Value.AsDouble())
                        .Select(n => n.Id).ToList();

                case "SmallerOrEqual":
                    return filteredProperties
                        .Where(property => property.Key == tableColumn && value <= property.Value.AsDouble())
                        .Select(n => n.Id).ToList();

                // With a spinner value of zero the key test is skipped too, so every row passes
                // and the ids of all rows in filteredProperties are returned, once per row;
                // otherwise it behaves like SmallerOrEqual.
                case "SmallerOrEqualOrNull":
                    return filteredProperties
                        .Where(property => DoubleExtension.IsZero(value) || (property.Key == tableColumn && value <= property.Value.AsDouble()))
                        .Select(n => n.Id).ToList();

                // A difference below double.Epsilon in effect requires the two doubles to be
                // identical.
                case "Equal":
                    return filteredProperties
                        .Where(property => property.Key == tableColumn && Math.Abs(value - property.Value.AsDouble()) < double.Epsilon)
                        .Select(n => n.Id).ToList();

                case "Bigger":
                    return filteredProperties
                        .Where(property => property.Key == tableColumn && value > property.Value.AsDouble())
                        .Select(n => n.Id).ToList();

                case "Smaller":
                    return filteredProperties
                        .Where(property => property.Key == tableColumn && value < property.Value.AsDouble())
                        .Select(n => n.Id).ToList();
            }

            // An unknown or null condition returns an empty list, so the option matches nothing.
            return new List<string>();
        }

        /// <summary>
        /// Copies the values of the referenced selection options into the selection options that refer to them.
        /// </summary>
        /// <param name="decisionGraph">
        /// The decision graph containing the selection options.
        /// </param>
        /// <returns>
        /// The decision graph containing the copied values.
        /// </returns>
        public IDecisionGraph ExecuteSelectionOptionCopies(IDecisionGraph decisionGraph)
        {
            // Options carrying all three CopySelectionOptionPath keys name, by type ids, a group,
            // a category and an option elsewhere in the graph whose Value is to be copied into
            // them.
            IEnumerable<SelectionOption> selectionOptionCopies = decisionGraph.GetSelectionOptions().
                Where(n => n.Properties.ContainsKey("CopySelectionOptionPath.SelectionGroupTypeId") &&
                            n.Properties.ContainsKey("CopySelectionOptionPath.SelectionCategoryTypeId") &&
                            n.Properties.ContainsKey("CopySelectionOptionPath.SelectionOptionTypeId"));

            foreach (SelectionOption copySelectionOption in selectionOptionCopies)
            {
                // The three ids are read with as string, so a non-string value becomes null. The
                // lookup then walks device family, groups, categories and options, and only the
                // first group and first category with a matching id are searched.
                string copiedSelectionGroup = copySelectionOption.Properties.GetKeyValue("CopySelectionOptionPath.SelectionGroupTypeId") as string;
                string copiedSelectionCategory = copySelectionOption.Properties.GetKeyValue("CopySelectionOptionPath.SelectionCategoryTypeId") as string;
                string copiedSelectionOption = copySelectionOption.Properties.GetKeyValue("CopySelectionOptionPath.SelectionOptionTypeId") as string;

                // Filter the selection option to copy, using the three ids.
                SelectionOption targetSelectionOption = decisionGraph.GetSelectionOptions(
                    decisionGraph.GetSelectionCategories(
                        decisionGraph.GetSelectionGroups(decisionGraph.GetDeviceFamily())
                            .FirstOrDefault(g => g.SelectionTypeId == copiedSelectionGroup)).FirstOrDefault(c => c.SelectionTypeId == copiedSelectionCategory))
                    .FirstOrDefault(o => o.SelectionTypeId == copiedSelectionOption);

                // Only when the targetSelectionOption as well as the value of the selection option are not null, the value of the showen selection option is overriden by the value of the target selection option.
                if ((null != targetSelectionOption) && (null != targetSelectionOption.Properties.GetKeyValue(Value)))
                {
                    // Set the found value form the copied selection group to the selection option
                    copySelectionOption.Properties.SetKeyValue(Value, targetSelectionOption.Properties.GetKeyValue(Value) as string);
                }
            }
            // The copied values are written into the graph passed in, and that same instance is
            // returned.
            return decisionGraph;
        }

        /// <summary>
        /// Counts how many ids would match if selectionOption were picked, with properties loaded
        /// only for the columns named by GetFilterProperties.
        /// </summary>
        public int GetCountOfIdentifiablesForOption(IEnumerable<string> identifiables, SelectionOption selectionOption, IDecisionGraph decisionGraph, CultureInfo currentCulture)
        {
            HashSet<string> filterProperties = GetFilterProperties(decisionGraph).ToHashSet();
            // Materialised once so the list can be handed to the product service and the helpers
            // without enumerating the source again.
            IList<string> identifiablesList = identifiables as IList<string> ?? identifiables.ToList();
            IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties = ProductService.GetPropertiesFromIdentifiables(identifiablesList, filterProperties);
            // The option's category is taken as its first parent node.
            INode selectionCategory = decisionGraph.GetNodesFromIncomingEdges(selectionOption).FirstOrDefault();

            if (null == selectionCategory)
            {
                // An option with no parent node counts as zero.
                return 0;
            }

            // Multi categories need OptionType AND or OR and Single categories need nothing more;
            // any other combination, such as Multi with no OptionType, falls through to 0.
            if (selectionCategory.Properties.GetKeyValue(SelectionCategoryType) as string == Multi)
            {
                if (selectionCategory.Properties.GetKeyValue(OptionType) as string == AND)
                {
                    // And operation
                    return GetCountOfResultDeviceForAnd(filteredProperties, selectionOption, selectionCategory as SelectionCategory, identifiablesList, decisionGraph, currentCulture);
                }
                else if (selectionCategory.Properties.GetKeyValue(OptionType) as string == OR)
                {
                    // or operation
                    return GetCountOfResultDeviceForOr(filteredProperties, selectionOption, selectionCategory as SelectionCategory, identifiablesList, decisionGraph, currentCulture);
                }
            }
            else if (selectionCategory.Properties.GetKeyValue(SelectionCategoryType) as string == Single)
            {
                // Single counting leaves out the option's own category when applying the current
                // selection, so an existing pick in that category does not restrict the count.
                return GetCountOfResultDeviceForSingle(filteredProperties, selectionOption, selectionCategory as SelectionCategory, decisionGraph);
            }

            return 0;
        }

        private int GetCountOfResultDeviceForAnd(IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties, SelectionOption selectionOption, SelectionCategory selectionCategory, IEnumerable<string> identifiables, IDecisionGraph decisionGraph, CultureInfo currentCulture)
        {
            // The current result of all selections, computed afresh from the graph.
            List<string> resultList = GetFilteredIdentifiables(decisionGraph, currentCulture).ToList();

            IEnumerable<string> result = GetResultForOption(selectionOption, selectionCategory, filteredProperties, decisionGraph);

            // For AND the count is the option's matches that also pass the current selection, e.g.
            // option {A,B,C} and current {B,C,D} gives 2; an empty current result gives 0.
            return result.Intersect(resultList).Count();
        }

        private int GetCountOfResultDeviceForOr(IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties, SelectionOption selectionOption, SelectionCategory selectionCategory, IEnumerable<string> identifiables, IDecisionGraph decisionGraph, CultureInfo currentCulture)
        {
            // Collects the categories of options that carry a Value, other than the option's own
            // category.
            List<SelectionCategory> selectedCategories = new List<SelectionCategory>();

            /// Search for Selection Options and their scategories in the decision graph which are:
            /// -not the current category AND NOT Search options
            /// -selcetd AND NOT Search options
            foreach (SelectionOption selectedOption in decisionGraph.Nodes.Where(n => (SelectionOptionTypes.GetAllOptionTypes().Contains(n.Type)) && n.Properties.ContainsKey(Value)).Select(n => n as SelectionOption))
            {
                SelectionCategory category;
                // The search option has no category node of its own, so it is represented by a new
                // category of type SearchOption.
                if (selectedOption.Type != SearchOption)
                {
                    category = decisionGraph.GetNodesFromIncomingEdges(selectedOption).FirstOrDefault(n => n.Type == SelectionCategoryString) as SelectionCategory;
                }
                else
                {
                    category = new SelectionCategory(String.Empty, SearchOption, String.Empty);
                }
                if (!selectedCategories.Contains(category) && category != selectionCategory)
                {
                    selectedCategories.Add(category);
                }
            }

            // The current result of every selection, used at the end to bound the count.
            List<string> absoluteFilter = GetFilteredIdentifiables(decisionGraph, currentCulture).ToList();

            /// Get selected options for the currently selected category
            List<INode> selectedOptions = decisionGraph.GetNodesFromOutgoingEdges(selectionCategory).Where(n => n.Properties.ContainsKey(Value)).ToList();

            // Matches of the options already chosen in this OR category are united, because
            // choosing another option in an OR category widens the result.
            List<string> resultList = new List<string>();

            /// Do the same filtering of identifiables as selection is done up to now.
            if (selectedOptions.Count != 0)
            {
                foreach (INode option in selectedOptions)
                {
                    resultList = resultList.Union(GetResultForOption(option as SelectionOption, selectionCategory, filteredProperties, decisionGraph)).ToList();
                }
            }

            // The candidate option's matches are added to the existing picks, e.g. picks {A} plus
            // candidate {B} against a current result of {A,B,C} gives 2.
            IEnumerable<string> result = GetResultForOption(selectionOption, selectionCategory, filteredProperties, decisionGraph);
            if (resultList.Count != 0)
            {
                result = resultList.Union(result).Distinct();
            }

            // The current result bounds the count only when it is non-empty; with an empty current
            // result the united matches are counted as they are.
            if (absoluteFilter.Count != 0)
            {
                result = result.Intersect(absoluteFilter).Distinct();
            }

            // Distinct is applied whenever a union or intersection ran; otherwise the option's own
            // list is counted as returned.
            return result.Count();
        }

        private int GetCountOfResultDeviceForSingle(IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties, SelectionOption selectionOption, SelectionCategory selectionCategory, IDecisionGraph decisionGraph)
        {
            // Holds the categories of every option that has a Value, except the option's own
            // category, for the filtering below.
            List<SelectionCategory> selectedCategories = new List<SelectionCategory>();

            /// Search for Selection Options and their Selection Categories in the Decision Graph which are:
            /// -not the current category AND NOT search options
            /// -selected AND NOT search option
            foreach (SelectionOption selectedOption in decisionGraph.Nodes.Where(n => (SelectionOptionTypes.GetAllOptionTypes().Contains(n.Type)) && n.Properties.ContainsKey(Value)).Select(n => n as SelectionOption))
            {
                SelectionCategory category;
                // A search option is represented by a new category of type SearchOption so that
                // the filter applies the search text.
                if (selectedOption.Type != SearchOption)
                {
                    category = decisionGraph.GetNodesFromIncomingEdges(selectedOption).FirstOrDefault(n => n.Type == SelectionCategoryString) as SelectionCategory;
                }
                else
                {
                    category = new SelectionCategory(String.Empty, SearchOption, String.Empty);
                }
                if (!selectedCategories.Contains(category) && category != selectionCategory)
                {
                    selectedCategories.Add(category);
                }
            }

            /// Do the same filtering of identifiables as selection is done up to now.
            List<string> resultList = GetFilteredIdentifiablesForSingle(selectedCategories, decisionGraph, filteredProperties).ToList();

            // The candidate option's matches before the other selections are applied.
            IEnumerable<string> result = GetResultForOption(selectionOption, selectionCategory, filteredProperties, decisionGraph);
            // The other selections restrict the result only when they produced ids, e.g. others
            // {A,B} and option {B,C} gives 1; with none, the option's own count is returned.
            if (resultList.Count() != 0)
            {
                result = result.ToList().Intersect(resultList);
            }

            // Counts the ids left after the optional intersection.
            return result.Count();
        }

        /// <summary>
        /// Gets the identifiables filtered by the selected categories and the search text.
        /// </summary>
        /// <param name="decisionGraph">
        /// The decision graph.
        /// </param>
        /// <param name="currentCulture">
        /// The culture used for the id texts.
        /// </param>
        /// <returns>
        /// The filtered identifiables.
        /// </returns>
        public IEnumerable<string> GetFilteredIdentifiables(IDecisionGraph decisionGraph, CultureInfo currentCulture)
        {
            // Only the table columns the graph refers to are loaded, which keeps the property
            // query to what the option evaluation reads.
            HashSet<string> filterProperties = GetFilterProperties(decisionGraph).ToHashSet();
            DeviceFamily currentDeviceFamily = decisionGraph.GetDeviceFamily();
            CatalogItem currentDeviceFamilyLayer = decisionGraph.GetDeviceFamilyLayer();
            List<string> resultList = new List<string>();
            bool singleDeviceType;
            IEnumerable<string> identifiables = null;
            SelectionOption searchOption = null;

            // A device family root is preferred over a family layer, and candidates are
            // de-duplicated before properties are loaded.
            if (null != currentDeviceFamily)
            {
                identifiables = GetIdentifiables(decisionGraph, currentDeviceFamily, out singleDeviceType).Distinct();
                searchOption = decisionGraph.GetSearchOption(currentDeviceFamily);
            }
            else if (null != currentDeviceFamilyLayer)
            {
                identifiables = GetIdentifiables(decisionGraph, currentDeviceFamilyLayer, currentCulture, out singleDeviceType).Distinct();
                searchOption = decisionGraph.GetSearchOption(currentDeviceFamilyLayer);
            }

            // Only categories in Filter groups and the search option take part, as chosen by
            // GetSelectedCategories.
            List<SelectionCategory> selectedCategories = GetSelectedCategories(decisionGraph).ToList();

            // With neither a device family nor a family layer in the graph there are no candidates
            // and an empty list is returned.
            if (identifiables == null)
            {
                return resultList;
            }

            // The rows are materialised once because they are filtered repeatedly below.
            List<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties = ProductService.GetPropertiesFromIdentifiables(identifiables, filterProperties).ToList();

            // With no selection, every id that has at least one row for a filter column is
            // returned, so candidates with none of those properties drop out.
            if (selectedCategories.Count > 0)
            {
                foreach (SelectionCategory selectedCategoryItem in selectedCategories)
                {
                    if (selectedCategoryItem.SelectionCategoryType == SearchOption)
                    {
                        // Search text is matched case-insensitively against the id (search text
                        // trimmed) or against the localised id text from GetIdText (search text
                        // not trimmed).
                        if (searchOption.Properties.TryGetValue(Value, out object searchValue))
                        {
                            string searchText = (string)searchValue;
                            IEnumerable<string> currentResultDevices = filteredProperties.Where(identifiable =>
                                identifiable.Id.ToUpper().Contains(searchText.Trim().ToUpper())
                                || ProductService.GetIdText(identifiable.Id, currentCulture).ToUpper().Contains(searchText.ToUpper()))
                                .Select(identifiable => identifiable.Id).Distinct();

                            // While resultList is empty this step's ids are taken as they are;
                            // otherwise only ids present in both survive, e.g. {A,B,C} then
                            // {B,C,D} leaves {B,C}.
                            if (resultList.Count == 0)
                            {
                                resultList = currentResultDevices.ToList();
                            }
                            else
                            {
                                resultList = currentResultDevices.Intersect(resultList).ToList();
                            }

                            // The rows are cut down to the surviving ids so that later categories
                            // only evaluate those; the HashSet gives fast membership checks.
                            HashSet<string> resultSet = new HashSet<string>(resultList);
                            filteredProperties = filteredProperties
                                .Where(filteredAssiProp => resultSet.Contains(filteredAssiProp.Id)).ToList();
                        }
                    }
                    else
                    {
                        // A regular category's ids come from its selected options combined by the
                        // category's AND or OR rule.
                        IEnumerable<string> currentResultDevices = GetResultForCategory(selectedCategoryItem, filteredProperties, decisionGraph);

                        if (resultList.Count == 0)
                        {
                            resultList = currentResultDevices.ToList();
                        }
                        else
                        {
                            resultList = currentResultDevices.Intersect(resultList).ToList();
                        }

                        HashSet<string> resultSet = new HashSet<string>(resultList);
                        filteredProperties = filteredProperties
                            .Where(filteredAssiProp => resultSet.Contains(filteredAssiProp.Id)).ToList();
                    }
                }
            }
            else
            {
                // Distinct is needed because each id has one row per loaded property.
                resultList = filteredProperties.Select(prop => prop.Id).Distinct().ToList();
            }

            // An empty list is returned both when no candidates exist and when the selection
            // matches nothing.
            return resultList;
        }

        /// <summary>
        /// Gets the filtered identifiables.
        /// </summary>
        /// <param name="selectedCategories">
        /// The selected Categories.
        /// </param>
        /// <param name="decisionGraph">
        /// The decision graph.
        /// </param>
        /// <param name="filteredProperties">
        /// The filtered properties.
        /// </param>
        /// <returns>
        /// The filterd identifiables for single.
        /// </returns>
        private IEnumerable<string> GetFilteredIdentifiablesForSingle(IEnumerable<SelectionCategory> selectedCategories, IDecisionGraph decisionGraph,
            IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties)
        {
            // Mirrors GetFilteredIdentifiables but uses the categories and rows handed in instead
            // of those taken from the graph.
            List<string> resultList = new List<string>();
            // The device family comes from the graph or else from its family layer; with neither,
            // nothing is returned.
            DeviceFamily rootElement = decisionGraph.GetDeviceFamily() ?? decisionGraph.GetDeviceFamilyLayer().TryGetDeviceFamily();
            if (null == rootElement)
            {
                return resultList;
            }

            // The search option is looked up under the device family even when the graph's root is
            // a family layer.
            SelectionOption searchOption = decisionGraph.GetSearchOption(rootElement);

            if (selectedCategories.Any())
            {
                foreach (SelectionCategory selectedCategoryItem in selectedCategories)
                {
                    if (selectedCategoryItem.SelectionCategoryType == SearchOption)
                    {
                        // Unlike GetFilteredIdentifiables, the search text is compared only
                        // against the id, not the localised text, and it is not trimmed.
                        if (searchOption.Properties.TryGetValue(Value, out object searchText))
                        {
                            // Case is ignored by upper-casing both the id and the search text.
                            IEnumerable<string> currentResultDevices = filteredProperties.Where(devices =>
                                devices.Id.ToUpper().Contains(((string)searchText).ToUpper()))
                                .Select(devices => devices.Id).Distinct();

                            if (resultList.Count == 0)
                            {
                                resultList = currentResultDevices.ToList();
                            }
                            else
                            {
                                resultList = currentResultDevices.Intersect(resultList).ToList();
                            }

                            // The rows are narrowed to the surviving ids with List.Contains, so
                            // later categories only see those ids.
                            filteredProperties = filteredProperties
                                .Where(filteredAssiProp => resultList.Contains(filteredAssiProp.Id)).ToList();
                        }
                    }
                    else
                    {
                        IEnumerable<string> currentResultDevices = GetResultForCategory(selectedCategoryItem, filteredProperties, decisionGraph);

                        /// Copy the selected properties into the result list and filter the properties by this list
                        if (resultList.Count == 0)
                        {
                            resultList = currentResultDevices.ToList();
                        }
                        else
                        {
                            resultList = currentResultDevices.Intersect(resultList).ToList();
                        }

                        filteredProperties = filteredProperties
                            .Where(filteredAssiProp => resultList.Contains(filteredAssiProp.Id)).ToList();
                    }
                }
            }
            else
            {
                // With no categories to apply, every distinct id in the supplied rows is returned.
                resultList = (filteredProperties.Select(prop => prop.Id)).Distinct().ToList();
            }

            return resultList;
        }

        /// <summary>
        /// Gets the filter properties from the assigned order options of the root node.
        /// </summary>
        /// <param name="decisionGraph">
        /// The decision graph.
        /// </param>
        /// <returns>
        /// The names of the filtered properties.
        /// </returns>
        public IEnumerable<string> GetFilterProperties(IDecisionGraph decisionGraph)
        {
            // Get all selection categories from SelectionGroup -> After filtering → now just one SelectionGroup for each SelectionCategoryType is needed.
            List<string> orderOptions = new List<string>();
            // Columns are gathered from the groups of the device family if present, else from
            // those of the family layer.
            DeviceFamily currentDeviceFamily = decisionGraph.GetDeviceFamily();
            CatalogItem currentDeviceFamilyLayer = decisionGraph.GetDeviceFamilyLayer();
            IEnumerable<SelectionCategory> selectionCategories = null;
            // When the graph has neither, an empty list is returned.
            if (null != currentDeviceFamily)
            {
                selectionCategories = decisionGraph.GetSelectionGroups(currentDeviceFamily).SelectMany(decisionGraph.GetSelectionCategories);
            }
            else if (null != currentDeviceFamilyLayer)
            {
                selectionCategories = decisionGraph.GetSelectionGroups(currentDeviceFamilyLayer).SelectMany(decisionGraph.GetSelectionCategories);
            }
            // Skipped only when neither a device family nor a family layer exists.
            if (selectionCategories == null)
            {
                return orderOptions;
            }

            foreach (SelectionCategory selectionCategory in selectionCategories)
            {
                // A category's own non-empty TableColumn covers all its options, so its options
                // are read only when it has none.
                if (selectionCategory.Properties.ContainsKey(TableColumn)
                    && !string.IsNullOrEmpty(selectionCategory.Properties.GetKeyValue(TableColumn) as string))
                {
                    orderOptions.Add(selectionCategory.Properties.GetKeyValue(TableColumn) as string);
                }
                else
                {
                    // but first all the columns of the selection options need to be read.
                    foreach (SelectionOption selectionOption in decisionGraph.GetSelectionOptions(selectionCategory))
                    {
                        // An option's TableColumn is added whenever the key exists, even if its
                        // value is empty or not a string (then null).
                        if (selectionOption.Properties.ContainsKey(TableColumn))
                        {
                            orderOptions.Add(selectionOption.Properties.GetKeyValue(TableColumn) as string);
                        }
                        // Composite list options also need their second column loaded so that both
                        // halves can be compared.
                        if (selectionOption.Properties.ContainsKey("CompositeValueAdditionalTableColumn"))
                        {
                            orderOptions.Add(selectionOption.Properties.GetKeyValue("CompositeValueAdditionalTableColumn") as string);
                        }
                    }   
                }
            }
            // The list may hold duplicates; both callers turn it into a HashSet.
            return orderOptions;
        }

        /// <summary>
        /// Gets the filtered identifiables
        /// </summary>
        /// <param name="decisionGraph">
        /// The decision graph. To filter the identifiables.
        /// </param>
        /// <param name="currentDeviceFamily">
        /// The device family with the identifiables assigned.
        /// </param>
        /// <param name="singleDeviceType">
        /// Flag, whether or not is the current device family assigned to the root node.
        /// </param>
        /// <returns>
        /// Device names as string list.
        /// </returns>
        public IEnumerable<string> GetIdentifiables(IDecisionGraph decisionGraph, DeviceFamily currentDeviceFamily, out bool singleDeviceType)
        {
            // Device types and the ShowArticles flag come from the graph's root device family;
            // currentDeviceFamily is only used in the fallback below.
            DeviceFamily rootDeviceFamily = decisionGraph.GetDeviceFamily();
            bool displayArticles = false;
            if (rootDeviceFamily != null)
            {
                // A missing or unparsable ShowArticles value leaves displayArticles false.
                Boolean.TryParse(rootDeviceFamily.Properties.GetKeyValue("ShowArticles") as string, out displayArticles);
            }

            // Set before any return so the out parameter is always assigned.
            singleDeviceType = false;

            // Device type names come from the product service with both editions visible.
            List<string> identifiables = ProductService.GetDeviceTypes(rootDeviceFamily, EditionsFilterMode.BothVisible).Select(n => n.Name).ToList();

            // The fallback runs when the root family has no device types, or when it is the
            // IndustrialControls family.
            if (!identifiables.Any() || IsSpecialDeviceFamily(rootDeviceFamily))
            {
                // For IndustrialControls two fixed ids are appended to whatever device types were
                // found.
                if ("IndustrialControls" == currentDeviceFamily.Name)
                {
                    identifiables.Add("SimocodeProV");
                    identifiables.Add("SimocodeProS");
                }
                else
                {
                    // Otherwise the family's own name becomes the identifiable and
                    // singleDeviceType reports that case.
                    identifiables.Add(currentDeviceFamily.Name);
                    singleDeviceType = true;
                }
            }

            // Without ShowArticles the device type names are returned directly.
            if (!displayArticles)
            {
                return identifiables;
            }

            // With ShowArticles, each device type not flagged HideInAssistent adds the single
            // string that GetArticlesForDeviceType returns for it.
            List<string> filteredIdentifiablesWithArticles = new List<string>();
            // no order option is assigned to the root we want to give concrete articles, but first we have to check if the ordernumber is to be hide
            foreach (string identifiable in identifiables)
            {
                // A missing HideInAssistent value counts as not hidden.
                ValueWithUnit hideInAssistent = ProductService.GetArticlePropertyValue(identifiable, "HideInAssistent");
                if (hideInAssistent == null || !hideInAssistent.AsBool())
                {
                    filteredIdentifiablesWithArticles.Add(ProductService.GetArticlesForDeviceType(identifiable, true, EditionsFilterMode.BothVisible, true));
                }
            }

            return filteredIdentifiablesWithArticles;
        }

        /// <summary>
        /// Builds the catalog tree under parentCatalogItem recursively, passing parentId unchanged
        /// to each level.
        /// </summary>
        public IEnumerable<CatalogItem> GetDeviceTypesStructureFromCatalog(string parentId, CatalogItem parentCatalogItem)
        {
            List<CatalogItem> devices = new List<CatalogItem>();

            foreach (CatalogItem nextCatalogItem in ProductService.GetCatalog(parentId, parentCatalogItem))
            {
                // Items flagged CanNotBeCreatedAsDevice are dropped together with their subtree,
                // since recursion only descends into items that are kept.
                ValueWithUnit canNotBeCreatedAsDevice = ProductService.GetArticlePropertyValue(nextCatalogItem.Id, "CanNotBeCreatedAsDevice");
                // The item is kept when the flag is missing or false.
                if (!(null != canNotBeCreatedAsDevice) || !canNotBeCreatedAsDevice.AsBool())
                {
                    // Children are replaced by the filtered subtree before the item is added.
                    nextCatalogItem.Children = GetDeviceTypesStructureFromCatalog(parentId, nextCatalogItem).ToList();
                    devices.Add(nextCatalogItem);
                }
            }
            return devices;
        }

        /// <summary>
        /// Gets the filtered identifiables
        /// </summary>
        /// <param name="decisionGraph">
        /// The decision graph. To filter the identifiables.
        /// </param>
        /// <param name="currentDeviceFamilyLayer">
        /// The device family layer with the identifiables assigned.
        /// </param>
        /// <param name="currentCulture"></param>
        /// <param name="singleDeviceType">
        /// Flag, whether or not is the current device family assigned to the root node.
        /// </param>
        /// <returns>
        /// Device names as string list.
        /// </returns>
        public IEnumerable<string> GetIdentifiables(IDecisionGraph decisionGraph, CatalogItem currentDeviceFamilyLayer, CultureInfo currentCulture, out bool singleDeviceType)
        {
            // Device types, articles and ShowArticles come from the graph's root family layer;
            // without one an empty list is returned.
            CatalogItem rootDeviceFamilyLayer = decisionGraph.GetDeviceFamilyLayer();
            singleDeviceType = false;

            if (null == rootDeviceFamilyLayer)
            {
                return new List<string>();
            }

            bool displayArticles;

            // A missing or unparsable ShowArticles value leaves displayArticles false.
            Boolean.TryParse(rootDeviceFamilyLayer.Properties.GetKeyValue("ShowArticles") as string, out displayArticles);

            IEnumerable<CatalogItem> catalogItems;
            // When the graph has no filtered items yet, the layer's children are added to the
            // graph, so later calls reuse them instead of loading them again.
            if (!decisionGraph.HasFilteredItem)
            {
                List<CatalogItem> children = CatalogItemHelper.GetChildren(ProductService, currentDeviceFamilyLayer).ToList();
                decisionGraph.Add(children);
            }

            // Only catalog items that are articles or device types are considered.
            catalogItems = decisionGraph.GetFilteredCatalogItems().Where(catalogItem => (catalogItem.IsArticle || catalogItem.IsDeviceType));

            // Without ShowArticles, device type ids are returned minus those flagged
            // HideInAssistent; a missing flag counts as not hidden.
            if (!displayArticles)
            {
                IEnumerable<string> identifiables = catalogItems
                    .Where(catalogItem => catalogItem.IsDeviceType)
                    .Select(catalogItem => catalogItem.Id);
                List<string> filteredIdentifiables = new List<string>();
                foreach (string identifiable in identifiables)
                {
                    ValueWithUnit hideInAssistent = ProductService.GetArticlePropertyValue(identifiable, "HideInAssistent");
                    if (hideInAssistent == null || !hideInAssistent.AsBool())
                    {
                        filteredIdentifiables.Add(identifiable);
                    }
                }
                return filteredIdentifiables;
            }
            else
            {
                // With ShowArticles, article ids are returned as a deferred query with no
                // HideInAssistent check; it is evaluated each time it is enumerated.
                return catalogItems
                    .Where(catalogItem => catalogItem.IsArticle)
                    .Select(catalogItem => catalogItem.Id);
            }
        }

        /// <summary>
        /// Depth-first search of the catalog subtree for a child whose Mlfb equals the article.
        /// </summary>
        private bool FoundArticleInCatalog(string article, CatalogItem catalogItem)
        {
            foreach (CatalogItem nextCatalogItem in catalogItem.Children)
            {
                // The comparison is exact and case-sensitive, and the first hit ends the search.
                if (nextCatalogItem.Mlfb == article)
                {
                    return true;
                }

                // Only children with their own children are searched further.
                if (nextCatalogItem.Children.Count != 0 && FoundArticleInCatalog(article, nextCatalogItem))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the devices through the selection categories returned in the same order as the selection categories
        /// </summary>
        /// <param name="selectedCategoryItem">The selection category.</param>
        /// <param name="filteredProperties">The filtered properties with the selected options.</param>
        /// <param name="decisionGraph">The decision graph.</param>
        /// <returns>A list of strings with the ids of the results of the category.</returns>
        private static IEnumerable<string> GetResultForCategory(SelectionCategory selectedCategoryItem, IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties, IDecisionGraph decisionGraph)
        {
            // Only options that carry a Value, i.e. are selected, take part, and they are
            // evaluated in the order the graph returns them.
            IEnumerable<SelectionOption> selectionOptions = decisionGraph.GetNodesFromOutgoingEdges(selectedCategoryItem).Where(n => n.Properties.ContainsKey(Value)).Select(n => n as SelectionOption);
            // Materialised once so that each option's evaluation does not re-run a deferred query.
            IList<IdentifiableKeyValuePair<string, string, ValueWithUnit>> mergedProperties = filteredProperties as IList<IdentifiableKeyValuePair<string, string, ValueWithUnit>> ?? filteredProperties.ToList();

            List<string> resultList = new List<string>();
            // Counts evaluated options so the first one can seed the result.
            int i = 0;

            // Options combine by the category's OptionType: OR takes the union and anything else
            // the intersection, e.g. matches {A,B} and {B,C} give {A,B,C} for OR and {B}
            // otherwise.
            foreach (SelectionOption option in selectionOptions)
            {
                IEnumerable<string> currentResult = GetResultForOption(option, selectedCategoryItem, mergedProperties, decisionGraph);

                // merge the first option result to the resultList
                if (i == 0)
                {
                    if (currentResult != null)
                    {
                        // The first option's matches are de-duplicated to seed the list.
                        resultList = currentResult.Distinct().ToList();
                    }
                }
                else
                {
                    // OptionType is compared exactly with "OR"; a missing value leads to
                    // intersection.
                    if ((selectedCategoryItem.Properties.GetKeyValue(OptionType) as string) == OR)
                    {
                        resultList = resultList.Union(currentResult).ToList();
                    }
                    else
                    {
                        resultList = resultList.Intersect(currentResult).ToList();
                    }
                }
                i++;
            }

            return resultList;
        }

        /// <summary>
        /// Gets the result list for the selected selection option with the filtered properties and by the value in the selection option
        /// </summary>
        /// <param name="selectionOption">The selection option.</param>
        /// <param name="selectionCategory">The selection category.</param>
        /// <param name="filteredProperties">The filtered properties with the selected options.</param>
        /// <param name="decisionGraph">The decision graph.</param>
        /// <returns>The Identifiable names with the result for the selected selection option.</returns>
        private static IEnumerable<string> GetResultForOption(SelectionOption selectionOption, SelectionCategory selectionCategory, IEnumerable<IdentifiableKeyValuePair<string, string, ValueWithUnit>> filteredProperties, IDecisionGraph decisionGraph)
        {
            // The three type checks are independent, and an option of any other type yields an
            // empty list.
            List<string> resultList = new List<string>();

            /// Get the result devices by filtering the properties - depending on the selection option
            /// Spinner options are using a value compare of the article value with the value in the option -> with the condition.
            /// List options are using a value compare of the first article value with the value in the option -> with the condition.
            /// Ist the list option used for the normal selection editor, no condition is used -> the selected value is an equal comparison.
            /// Ist the list option used for a composite selection editor, the two composite value comparsions are splited.
            if (selectionOption.Type == "SpinnerOption")
            {
                // The spinner Value is parsed with invariant culture, and a null string converts
                // to 0.
                double selectionOptionValue = Convert.ToDouble(selectionOption.Properties.GetKeyValue(Value) as string, CultureInfo.InvariantCulture);
                // For the Addition evaluation type, the named sibling option's value is added
                // before comparing.
                if (selectionOption.Properties.ContainsKey("SelectionOptionEvalution.EvaluationType"))
                {
                    string selectionOptionEvaluationType = selectionOption.Properties.GetKeyValue("SelectionOptionEvalution.EvaluationType") as string;
                    string selectionOptionTargetSelectionId = selectionOption.Properties.GetKeyValue("SelectionOptionEvalution.TargetSelectionOptionTypeId") as string;
                    if ((null != selectionOptionEvaluationType) && (null != selectionOptionTargetSelectionId) && (selectionOptionEvaluationType == "Addition"))
                    {
                        // Both the evaluation type and the target id must be present for the
                        // addition to apply.
                        selectionOptionValue = AdditionSelectionOption(decisionGraph, selectionOptionValue, selectionOptionTargetSelectionId, selectionOption);
                    }
                }
                // Spinner options use only their own TableColumn, without falling back to the
                // category's column.
                resultList = EvaluateSpinnerOption(selectionOptionValue, ((SpinnerOption)selectionOption).ValueCondition,
                    selectionOption.TableColumn, filteredProperties);
            }

            if (selectionOption.Type == "BooleanOption")
            {
                // A boolean option uses its own column if set, else the category's.
                string tableColumn = String.IsNullOrEmpty(selectionOption.TableColumn)
                    ? selectionCategory.TableColumn
                    : selectionOption.TableColumn;
                // The column may list several names separated by ';', and a row matches under any
                // of them.
                string[] tableColumns = tableColumn.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Line breaks are removed and case is ignored, so a TableValue of "yes" matches a
                // row value of "YES" in column ColB of "ColA;ColB".
                string tableValue = selectionOption.TableValue.Replace("\r\n", string.Empty).ToUpper();
                // Rows are compared through the ToString text of their value.
                resultList = filteredProperties.Where(property => tableColumns.Contains(property.Key)
                                                                    && property.Value.ToString().Replace("\r\n", string.Empty).ToUpper() == tableValue)
                    .Select(n => n.Id).ToList();
            }

            if (selectionOption.Type == "ListOption")
            {
                // The direct cast requires ListOption nodes to have the ListOption type.
                ListOption listOption = (ListOption)selectionOption;
                string tableColumn = String.IsNullOrEmpty(listOption.TableColumn)
                    ? selectionCategory.TableColumn
                    : listOption.TableColumn;

                // With a target unit, article values are converted to that unit before comparing.
                Unit targetUnit = listOption.TargetUnit;

                // Composite options carry two values in one string, split at the first non-blank
                // character of the separator, e.g. separator " x " with value "24xAC" gives "24"
                // and "AC".
                if (selectionOption.Properties.ContainsKey("CompositeValueAdditionalTableColumn")
                    && selectionOption.Properties.ContainsKey("CompositeValueSeperator"))
                {
                    string additionalTableColumn = selectionOption.Properties.GetKeyValue("CompositeValueAdditionalTableColumn") as string;
                    string compositeValueSeperator = selectionOption.Properties.GetKeyValue("CompositeValueSeperator") as string;

                    /// The listoption value is splited at the separator into the first value for the primary table column and into the second value for the additional table column.
                    string[] values = listOption.Value.Split(new[] { compositeValueSeperator.Trim()[0] });
                    // Only a split into exactly two parts is evaluated; otherwise the option
                    // matches nothing.
                    if (values.Count() == 2)
                    {
                        /// Get the result lists for both values; with a target unit the first value is compared in that unit.
                        List<string> resultsFirstValue = filteredProperties
                            .Where(property => property.Key == tableColumn &&
                                               (targetUnit != null ? property.Value.AsUnit(targetUnit).AsString() : property.Value.ToString()).ToUpper() == values[0].ToUpper())
                            .Select(n => n.Id).ToList();

                        // The second part is compared case-insensitively as text with the
                        // additional column, and an id must match on both columns to be kept.
                        List<string> resultsSecondValue = filteredProperties
                            .Where(property => property.Key == additionalTableColumn &&
                                               property.Value.ToString().ToUpper() == values[1].ToUpper())
                            .Select(n => n.Id).ToList();

                        /// Select the devices in both levels (first and second value)
                        resultList = resultsFirstValue.Intersect(resultsSecondValue).ToList();
                    }
                }
                else
                {
                    // Without a target unit the option's ValueCondition is passed on, so ordered
                    // comparisons are possible.
                    if (targetUnit == null)
                    {
                        resultList = filteredProperties
                            .Where(property => property.Key == tableColumn && AreValueEquals(property.Value.ToString(), listOption.Value, listOption.ValueCondition))
                            .Select(n => n.Id).ToList();
                    }
                    else
                    {
                        // With a target unit the converted value is compared with the default
                        // Equal condition, so ValueCondition plays no part in this branch.
                        resultList = filteredProperties
                            .Where(property => property.Key == tableColumn && AreValueEquals(property.Value.AsUnit(targetUnit).AsString(), listOption.Value))
                            .Select(n => n.Id).ToList();
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// A list of all selected categories.
        /// </summary>
        /// <returns>A list of SelectionCategories</returns>
        private static IEnumerable<SelectionCategory> GetSelectedCategories(IGraph decisionGraph)
        {
            // Collects one category per selected option, and a category already collected is
            // skipped.
            List<SelectionCategory> selectedCategories = new List<SelectionCategory>();
            /// Search for selected options in filter groups and for the search option and collect their categories.
            foreach (SelectionOption selectedOption in decisionGraph.Nodes
                .Where(n => (SelectionOptionTypes.GetAllOptionTypes().Contains(n.Type)) &&
                            n.Properties.ContainsKey(Value)).Select(n => n as SelectionOption))
            {
                // An option counts as a filter when any parent of its first parent, cast directly
                // to SelectionGroup, has SelectionGroupType "Filter".
                bool isFilter = decisionGraph.GetNodesFromIncomingEdges(decisionGraph.GetNodesFromIncomingEdges(selectedOption)
                                                                    .FirstOrDefault())
                                                    .Any(g => ((SelectionGroup)g).SelectionGroupType == "Filter");
                SelectionCategory category = null;
                // The non-short-circuit & evaluates both sides; options outside Filter groups that
                // are not search options add nothing.
                if (selectedOption.Type != SearchOption & isFilter)
                {
                    category = decisionGraph.GetNodesFromIncomingEdges(selectedOption).FirstOrDefault(n => n.Type == SelectionCategoryString) as SelectionCategory;
                }
                else if (selectedOption.Type == SearchOption)
                {
                    // The search option always adds a category of type SearchOption, whatever
                    // group it sits in.
                    category = new SelectionCategory(String.Empty, SearchOption, String.Empty);
                }
                // Contains uses the category type's equality to skip repeats.
                if (category != null && !selectedCategories.Contains(category))
                {
                    selectedCategories.Add(category);
                }
            }

            return selectedCategories;
        }

        /// <summary>
        /// True only when the name is exactly "IndustrialControls" (ordinal, case-sensitive).
        /// </summary>
        private static bool IsSpecialDeviceFamily(DeviceFamily currentDeviceFamily)
        {
            if ("IndustrialControls" == currentDeviceFamily.Name)
            {
                return true;
            }
            return false;
        }
    }
}
