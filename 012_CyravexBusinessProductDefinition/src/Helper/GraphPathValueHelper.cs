using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Graph.GraphPathValues;
using Cyravex.Logging;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// Converts user choices in a product graph into path/attribute pairs and restores them again.
    /// Attribute keys must match the names used by the value setter when restoring.
    /// </summary>
    public class GraphPathValueHelper
    {
        private const string Active = "Active";
        private const string Count = "Count";
        private const string Name = "Name";
        private const string Selected = "Selected";
        private const string Value = "Value";
        private const string Visible = "Visible";

        /// <summary>
        /// Takes a graph and select a subset of options and count associations to be added to a PathValue list. 
        /// </summary>
        /// <param name="graph">
        /// The graph to select options from.
        /// </param>
        /// <param name="selectMode">
        /// Determines which options will be included in the result. Available values:
        /// SelectNonDefaultOptionValuesAndValues:                  Gets all options with values. For the purposes of this method
        ///                                                         a user input value is always preferred over a default value.
        /// SelectOptionsWithUserInputOrNonDefaultOptionValuesOnly: Gets all option values with a user input or 
        ///                                                         gets all options having a non-default user input value.
        /// </param>
        /// <returns>
        /// A collection of graph paths, each with the attribute values to store for it.
        /// </returns>
        public static IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GetGraphPathValues(
            IProcessableGraph graph,
            GraphPathValuesSelectMode selectMode)
        {
            // get an id to node lookup for the variable part of the copy:
            var copiedElementToTemplateGroupElementIndexMap = graph.GetCopiedElementToTemplateGroupElementIndexMap();

            var graphPathFactory = new GraphPathFactory<Cyravex.Graph.IXGraph, Cyravex.Graph.IXNode, Cyravex.Graph.IXEdge>();
            var result = new Dictionary<string, IScalarTypeDictionary<string, object>>();

            // Yields null when the graph is not a ProductDefinitionGraph, and GetSelectedObjects
            // then fails on the null.
            var selectedObjects = GetSelectedObjects(graph.Graph as ProductDefinitionGraph, selectMode);

            foreach (var selectedObject in selectedObjects)
            {
                var graphElementType = selectedObject.Key.GetType();

                // Exact type comparison, so a subclass of these option types falls through every
                // branch and is silently left out.
                if (graphElementType == typeof(OptionBool)
                    || graphElementType == typeof(OptionNumber)
                    || graphElementType == typeof(OptionText))
                {
                    var option = (Option)selectedObject.Key;
                    var p = graphPathFactory.CreateDirectNodeGraphPath(TemplateCopyLookup(option, copiedElementToTemplateGroupElementIndexMap));
                    var atts = new ScalarTypeDictionary<string, object>
                        {
                            { Value, option.Value.ToString() }
                        };
                    // Visibility and activity are stored only when they differ from their
                    // defaults, which keeps the stored set small.
                    if (option.Visible != option.DefaultVisible)
                        atts.Add(Visible, option.Visible);
                    if (option.Active != option.DefaultActive)
                        atts.Add(Active, option.Active);

                    result.Add(p, atts);
                }
                else if (graphElementType == typeof(OptionList)
                         || graphElementType == typeof(ArticleOption)
                         || graphElementType == typeof(GraphicOption))
                {
                    var option = (Option)selectedObject.Key;
                    var p = graphPathFactory.CreateDirectNodeGraphPath(TemplateCopyLookup(option, copiedElementToTemplateGroupElementIndexMap));
                    var opAtts = new ScalarTypeDictionary<string, object>();
                    if (option.Visible != option.DefaultVisible)
                        opAtts.Add(Visible, option.Visible);
                    if (option.Active != option.DefaultActive)
                        opAtts.Add(Active, option.Active);

                    // Each selected option value gets its own path, and the owning option's entry
                    // is added after them. Add throws if two entries resolve to the same path.
                    foreach (OptionValue optionValue in selectedObject.Value)
                    {
                        var vp = graphPathFactory.CreateDirectNodeGraphPath(TemplateCopyLookup(optionValue, copiedElementToTemplateGroupElementIndexMap));
                        var valAtts = new ScalarTypeDictionary<string, object>
                            {
                                { Selected, optionValue.Selected.ToString(CultureInfo.InvariantCulture) }
                            };

                        result.Add(vp, valAtts);
                    }

                    // Added even when empty, so an option listed only for its values still
                    // produces a path entry.
                    result.Add(p, opAtts);
                }
                else if (graphElementType == typeof(CountAssociation))
                {
                    var countAssoc = (CountAssociation)selectedObject.Key;
                    var sourceLocator = TemplateCopyLookup(countAssoc.Source, copiedElementToTemplateGroupElementIndexMap);
                    // The count is located by an edge path to the parent group, with the source
                    // node resolved through the template copy map.
                    var p = graphPathFactory.CreateEdgePathToParent<Group>(graph.Graph, countAssoc, sourceLocator, true, true, Name);
                    var atts = new ScalarTypeDictionary<string, object>
                        {
                            { Count, countAssoc.Count + string.Empty }
                        };

                    result.Add(p, atts);
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs each chosen element with its chosen option values. The second item is null for
        /// everything except list-like options.
        /// </summary>
        public static IEnumerable<KeyValuePair<GraphElement, IEnumerable<GraphElement>>> GetSelectedObjects(IProductDefinitionGraph graph, GraphPathValuesSelectMode selectMode)
        {
            var selectedGraphObjects = graph
                .GetInputElements<OptionBool>()
                .Where(o => HasUserSelection(o, selectMode)).Select(optionBool => new KeyValuePair<GraphElement, IEnumerable<GraphElement>>(optionBool, null)).ToList();

            var selectedOptionNumber = graph
                .GetInputElements<OptionNumber>()
                .Where(o => HasUserSelection(o, selectMode));

            selectedGraphObjects.AddRange(selectedOptionNumber.Select(optionNumber => new KeyValuePair<GraphElement, IEnumerable<GraphElement>>(optionNumber, null)));

            // Text options are never compared with a default. The fallback mode takes any
            // non-empty user value.
            var selectedOptionText = selectMode == GraphPathValuesSelectMode.SelectOptionsWithUserInputOrNonDefaultOptionValuesOnly || selectMode == GraphPathValuesSelectMode.UseHasUserValue
                                         ? graph.GetInputElements<OptionText>().Where(o => o.HasUserValue)
                                         : graph.GetInputElements<OptionText>().Where(o => !String.IsNullOrEmpty(o.UserValue));

            selectedGraphObjects.AddRange(selectedOptionText.Select(optionText => new KeyValuePair<GraphElement, IEnumerable<GraphElement>>(optionText, null)));

            var options = new List<Option>();
            options.AddRange(graph.GetInputElements<OptionList>());
            options.AddRange(graph.GetInputElements<ArticleOption>());
            options.AddRange(graph.GetInputElements<GraphicOption>());

            foreach (var option in options)
            {
                // A list option is kept if its visibility or activity changed, even when no value
                // was picked by the user.
                var optionChanged = option.Visible != option.DefaultVisible || option.Active != option.DefaultActive;
                // Only non-default edges are considered, so a user pick of the default value is
                // not recorded.
                var optionValues = graph.GetOutgoingEdges(option, AggregationType.None)
                                        .OfType<DefaultAssociation>()
                                        .Where(edge => !edge.IsDefault)
                                        .Select(edge => edge.Target)
                                        .OfType<OptionValue>()
                                        .Where(HasUserSelection)
                                        .ToList();
                if (optionChanged || optionValues.Any())
                    selectedGraphObjects.Add(new KeyValuePair<GraphElement, IEnumerable<GraphElement>>(option, optionValues));
            }

            var countAssociations = graph
                .GetIdentifiableAssociations<CountAssociation>()
                .Where(a => a.Count > 0);

            selectedGraphObjects.AddRange(countAssociations.Select(identifiableAssociation => new KeyValuePair<GraphElement, IEnumerable<GraphElement>>(identifiableAssociation, null)));

            return selectedGraphObjects;
        }

        private static bool HasUserSelection(OptionValue optionValue)
        {
            return optionValue.UserSelected;
        }

        private static bool HasUserSelection(OptionNumber o, GraphPathValuesSelectMode selectMode)
        {
            if (selectMode == GraphPathValuesSelectMode.SelectOptionsWithUserInputOrNonDefaultOptionValuesOnly || selectMode == GraphPathValuesSelectMode.UseHasUserValue)
                return o.HasUserValue;

            return !string.IsNullOrEmpty(o.UserValue) && !o.DefaultValue.Equals(ParseDouble(o.UserValue));
        }

        private static bool HasUserSelection(OptionBool o, GraphPathValuesSelectMode selectMode)
        {
            if(selectMode == GraphPathValuesSelectMode.SelectOptionsWithUserInputOrNonDefaultOptionValuesOnly || selectMode == GraphPathValuesSelectMode.UseHasUserValue)
                return o.HasUserValue;

            if (string.IsNullOrEmpty(o.UserValue)) return false;
            // An explicit user "Null" counts as a change only when a default exists.
            if (o.UserValue == NullableBoolValues.Null.ToString() && o.DefaultValue != null) return true;
            // Any other text must parse as a bool, or bool.Parse throws.
            return o.UserValue != NullableBoolValues.Null.ToString()
                                         && bool.Parse(o.UserValue) != o.DefaultValue;
        }

        /// <summary>
        /// Converts a value in double-format to double, using the invariant culture.
        /// </summary>
        private static double ParseDouble(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }

            return 0;
        }

        /// <summary>
        /// Iterates throug the Graphpath values and tries to set all of them in the provided graph.
        /// </summary>
        /// <param name="graph">The graph that will be manipulated.</param>
        /// <param name="graphPathValues">The source graph path values</param>
        /// <param name="processor">A ConditionedActionProcessor. The processor will be used to obtain the correct
        /// copied element for each found element.</param>
        /// <param name="logger">An optional logger for warnings.</param>
        /// <returns>False if every node was found</returns>
        public static bool SetProductDefinitionGraphValues(IProductDefinitionGraph graph, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, ConditionedActionProcessor processor, ILogger logger = null)
        {
            // A null graph or null input yields false, the same result as a full restore.
            if (graph == null || graphPathValues == null) return false;

            var somethingNotFound = false;

            // Entries with null attribute maps are skipped without being counted as not found.
            foreach (var graphPathGraphPathValuePair in graphPathValues.Where(gpv => gpv.Value != null))
            {
                // With a processor, each element found is mapped to its copy for the given
                // instance index. A non-input element becomes null in the "as" cast.
                var elements =
                    GraphPathHelper<Cyravex.Graph.IXGraph, Cyravex.Graph.IXNode, Cyravex.Graph.IXEdge>.GetGraphElements(graph, graphPathGraphPathValuePair.Key,
                        (ge, index) => processor == null
                            ? ge
                            : processor.GetCopiedObject(ge as InputElement, true, index))
                        .ToList();

                // An ambiguous path is skipped, not applied to every match, and is reported like a
                // missing element.
                if (elements.Count > 1)
                {
                    if (logger != null)
                        logger.Warning($"Found more than one element for GraphPathValue \"{graphPathGraphPathValuePair.Key}\". The GraphPathValue was ignored."
                                       , graph);
                    somethingNotFound = true;
                    continue;
                }
                var element = elements.FirstOrDefault();

                if (element == null)
                {
                    if (logger != null)
                        logger.Warning($"Element could not be restored for GraphPathValue \"{graphPathGraphPathValuePair.Key}\"."
                                       , graph);
                    somethingNotFound = true;
                    continue;
                }

                foreach (var graphPathValue in graphPathGraphPathValuePair.Value)
                {
                    ProcessorValueHelper.SetBusinessObjectValue(graph, element, graphPathValue.Key, graphPathValue.Value, true);
                }
            }
            // True means at least one entry was ambiguous or not restored; it does not mean
            // success.
            return somethingNotFound;
        }

        /// <summary>
        /// Given a node in a copied graph return an <see cref="GraphElementInstanceId"/>.
        /// </summary>
        /// <param name="copiedNode">A node in the copied graph.</param>
        /// <param name="instanceToTemplateGroupElementMap">Copy instance to template map.</param>
        /// <returns>
        /// A <see cref="GraphElementInstanceId"/> with the node from the template graph and the index to parent the copied element to.
        /// If there is no instance index dictonary, the element is copied from a regular group and an empty index is returned.
        /// </returns>
        private static GraphElementInstanceId TemplateCopyLookup(Cyravex.Graph.IXNode copiedNode, Dictionary<Cyravex.Graph.IXNode, GraphElementInstanceId>  instanceToTemplateGroupElementMap)
        {
            // An empty map means the graph holds no variable copies, so every node stands for
            // itself.
            if (!instanceToTemplateGroupElementMap.Any())
            {
                // The item has been copied from a regular group, it is not a variable copy:
                return new GraphElementInstanceId(copiedNode);
            }

            GraphElementInstanceId templateTargetIndex;

            // Any node may be looked up here; count associations pass their source node.
            if (!instanceToTemplateGroupElementMap.TryGetValue(copiedNode, out templateTargetIndex))
            {
                // is standard option that has been copied outside of variable copies, return no index:
                return new GraphElementInstanceId(copiedNode);
            }

            return templateTargetIndex;
        }
    }
}
