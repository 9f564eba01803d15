/*
 * Static helpers over a product definition graph that compute group completion and element
 * visibility by walking up to parent groups and options, load an XML graph file and merge it into
 * an existing graph, prune nodes and properties before handover, and stamp mapping modes. Loading
 * runs in a fixed order: the file is deserialized, the selected product type may be deleted,
 * SetMappingMode is applied to the loaded graph, the target is cleared for family files, the
 * target's level is set, and finally MergeGraphs merges and calls Replace. The removal helpers
 * first copy their node or edge query into a list and only then call RemoveNode, so no loop
 * enumerates a live graph query while the graph is being changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Business.ProductDefinition.Model.Associations;

namespace Cyravex.Business.ProductDefinition.Helper
{
    public static class ProductDefinitionGraphHelper
    {
        /// <summary>
        /// Calculates the current completion state for the group based on the contained options.
        /// Should be called after each change to an option. Returns incomplete if any option of the group
        /// is incomplete and the given group is visible and active.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="group"></param>
        public static CompletionState GetGroupCompletionState(IProductDefinitionGraph graph, Group group)
        {
            // Incomplete needs all three conditions: an incomplete option, and a group that is
            // both visible and active. A hidden or inactive group counts as complete even when its
            // options are not. A group with no options also yields complete, because Any is false.
            if (graph.GetOptionsFromGroup(group).Any(option => option.Status == CompletionState.incomplete) && group.Visible && group.Active)
                return CompletionState.incomplete;
            return CompletionState.complete;
        }

        private static InputElement GetParentInputElement(InputElement currentElement)
        {
            // The parent is the source of the first composite edge whose target is this element.
            // The element must have such an edge, because First throws InvalidOperationException
            // when none exists. If the source is not an InputElement, the cast yields null.
            return currentElement.Edges.First(ed => ed.Aggregation == AggregationType.Composite && ed.Target == currentElement).Source as InputElement;
        }

        /// <summary>
        /// Iterates up the Composition-Aggregation-Hierarchy to find the first instance of the given Type.
        /// </summary>
        /// <param name="sourceElement">Start point as element.</param>
        public static T GetParentOfType<T>(InputElement sourceElement) where T : InputElement
        {
            // The search starts at the parent, so sourceElement itself is never returned, even
            // when it is already a T.
            InputElement currentElement = GetParentInputElement(sourceElement);

            // The loop stops at the first ancestor that is a T. If a parent comes back as null,
            // the method returns null through the final cast.
            while (!(currentElement is T) && currentElement != null)
            {
                currentElement = GetParentInputElement(currentElement);
            }

            return currentElement as T;
        }

        public static bool IsParentVisible(IProductDefinitionGraph productDefinitionGraph, ProductDefinitionElement currentElement)
        {
            // A null element counts as not visible. Any element that is not an Option, a Group or
            // an OptionValue falls through with result true.
            if (currentElement == null)
                return false;

            var result = true;

            // For an option, its owning group must exist and be visible, and the check then
            // recurses upward from that group. Trace for an OptionValue: its option is visible,
            // the option's group is visible, and that group has no parent group, so the result is
            // true.
            if (currentElement is Option)
            {
                var parentGroup = productDefinitionGraph.GetGroup(currentElement as Option);

                if (parentGroup == null)
                    return false;

                if (!parentGroup.Visible)
                    return false;

                result = IsParentVisible(productDefinitionGraph, parentGroup);
            }
            else if (currentElement is Group)
            {
                // For a group, its own Visible flag counts, not only its parents' flags. A
                // top-level group with no parent group is visible exactly when it is visible
                // itself.
                if (!currentElement.Visible)
                    return false;

                var parentGroup = productDefinitionGraph.GetParentGroup(currentElement as Group);
                if (parentGroup == null)
                    return true;

                result = IsParentVisible(productDefinitionGraph, parentGroup);
            }
            else if (currentElement is OptionValue)
            {
                var parentOption = productDefinitionGraph.GetOption(currentElement as OptionValue);

                if (parentOption == null)
                    return false;

                // An option marked Internal makes its values count as visible at once. Its own
                // Visible flag and its ancestors are not checked.
                if (parentOption.Internal)
                    return true;

                if (!parentOption.Visible)
                    return false;

                result = IsParentVisible(productDefinitionGraph, parentOption);
            }

            return result;
        }

        /// <summary>
        /// Load a graph in XML-Format from disk and deserialize it to the given graph type.
        /// </summary>
        /// <param name="productDefinitionGraph">Graph that will be filled with deserialized data from file.</param>
        /// <param name="fileName">The file to load from.</param>
        /// <param name="fileIsProductFamily">Set to true if the file contains a definition of a product family.</param>
        /// <param name="mappingMode"></param>
        public static void LoadGraphFromFile(IProductDefinitionGraph productDefinitionGraph, string fileName, 
            bool fileIsProductFamily, ProductLevels currentProductLevel, MappingMode mappingMode)
        {
            // Only XGraph instances are accepted. Any other IProductDefinitionGraph throws
            // ProductDefinitionGraphException before the file is read.
            if (!(productDefinitionGraph is XGraph))
            {
                throw new ProductDefinitionGraphException("Graph is not of type XGraph");
            }

            // A family file always loads at ProductFamily level. Otherwise the caller's current
            // level is used, both for the deserializer's factory and for the target graph's
            // ProductLevel.
            var tgtProductType = fileIsProductFamily ? ProductLevels.ProductFamily : currentProductLevel;
            var newGraph = XGraphXmlSerializer.Deserialize(fileName, new ProductDefinitionGraphFactory(tgtProductType));
            // A null result raises NullReferenceException. A graph that does not implement
            // IProductDefinitionGraph raises a plain Exception.
            if (newGraph == null) throw new NullReferenceException("Deserialized graph is null");

            var newProductDefinitionGraph = newGraph as IProductDefinitionGraph;
            if (newProductDefinitionGraph == null)
                throw new Exception("newGraph is not an IProductDefinitionGraph");

            // The selected product type is deleted from the loaded graph only when loading at
            // Mapping level in MappingSource or MappingTarget mode. This happens before the
            // mapping mode is applied and before the merge.
            if ((mappingMode == MappingMode.MappingSource || mappingMode == MappingMode.MappingTarget)
                && (tgtProductType == ProductLevels.Mapping))
            {
                newProductDefinitionGraph.DeleteSelectedProductType();
            }

            // Mapping modes are stamped on the freshly loaded graph, not on the target, so the
            // merged elements carry the new mode.
            SetMappingMode(tgtProductType, mappingMode, newProductDefinitionGraph);

            if (fileIsProductFamily)
            {
                // A family load empties the target first, so the merge starts from nothing. Loads
                // at other levels merge into the existing content.
                productDefinitionGraph.Clear();
            }

            productDefinitionGraph.ProductLevel = tgtProductType;

            MergeGraphs(productDefinitionGraph, mappingMode, tgtProductType, newProductDefinitionGraph);
        }

        private static void MergeGraphs(IProductDefinitionGraph productDefinitionGraph, MappingMode mappingMode, 
            ProductLevels pLevel, IProductDefinitionGraph newProductDefinitionGraph)
        {            
            // if we load a graph into a symbol, some elements that already exist on the product family or product type level must not be overridden
            var levelForPredicate = pLevel;
            // Trace: Mapping level with MappingSource gives levelForPredicate = ProductType.
            // Mapping with any other mode keeps Mapping, and non-Mapping levels use pLevel
            // unchanged.
            if (pLevel == ProductLevels.Mapping)
            {
                if ((mappingMode == MappingMode.MappingSource) || (mappingMode == MappingMode.MappingTarget))
                {
                    levelForPredicate = ProductLevels.ProductType;
                }
            }

            // The node predicate is true only for input elements whose DefinedIn differs from
            // levelForPredicate. It is false for every other kind of node. The edge predicate
            // casts every edge to IdentifiableAssociation, so an edge of any other type throws
            // InvalidCastException. Example: with levelForPredicate ProductType, an element
            // defined at ProductType gives false and one defined at ProductFamily gives true.
            MergeTool.Merge(productDefinitionGraph, newProductDefinitionGraph,
                MergeTool.MergeAction.replaceRefrenceOfOldElementByNew,
                n => n is InputElement && ((InputElement)n).DefinedIn != levelForPredicate,
                e => ((IdentifiableAssociation)e).DefinedIn != levelForPredicate);

            // Runs after the merge, with the loaded graph passed first and the target second.
            XGraphHelper.Replace(newProductDefinitionGraph, productDefinitionGraph);
        }

        private static void RemoveConditionedActionsOnRemovedListValue(IProductDefinitionGraph productDefinitionGraph, OptionListValue listValue)
        {
            // Distinct ensures each conditioned action is passed to RemoveNode only once, even if
            // the lookup reports it several times for the same list value.
            var caList = Helper.Ipc.IpcHelper.GetAllConditionedActionsOnListValue(productDefinitionGraph, listValue).Distinct().ToList();
            foreach (ConditionedAction ca in caList.ToList())
            {
                productDefinitionGraph.RemoveNode(ca);
            }
        }

        /// <summary>
        /// When removing a TypeGroup for a base article with no parent type, idft will create a default article. It would be 
        /// better for idft to behave like capd and create articles only for the selected type. But to be compatible,
        /// idqt will remove default articles only for group-instances with no other type. This is done because it will remove standard idft articles,
        /// but in special cases we could also remove manual created idft articles. 
        /// </summary>
        /// <param name="productDefinitionGraph"></param>
        /// <param name="ipcTypeGroup">TypeGroup for base articles</param>
        public static void RemoveDefaultArticleForIpcTypeGroup(IProductDefinitionGraph productDefinitionGraph, Group ipcTypeGroup)
        {
            // Without a base article for the type group, nothing is removed.
            var article = Helper.Ipc.IpcArticleHelper.GetBaseArticle(productDefinitionGraph, ipcTypeGroup);
            if (article == null) return;

            //try to find a default article for this article. If it exists remove it from graph
            var defaultArticle = productDefinitionGraph.GetArticles().FirstOrDefault(art => art != article && art.DefaultMlfb == article.DefaultMlfb);
            if (defaultArticle == null) return;
            productDefinitionGraph.RemoveNode(defaultArticle);
        }

        /// <summary>
        /// WARNING: This method assumes that there exists no edgeproperty such as BaseArticleComponentLevel and will delete
        /// all properties!!!
        /// </summary>
        /// <param name="productDefinitionGraph"></param>
        public static void RemoveEdgePropertiesNotForCapd(IProductDefinitionGraph productDefinitionGraph)
        {
            var removedProperties = new HashSet<string>();
            var edgesList = productDefinitionGraph.GetIdentifiableAssociations<IdentifiableAssociation>().ToList();
            foreach (var edge in edgesList)
            {
                // Properties are copied to a list before removal, so the collection is not changed
                // while it is being enumerated. Every property on every identifiable association
                // is removed; there is no key filter.
                if (!edge.Properties.Any()) continue;
                var properties = edge.Properties.ToList();
                properties.ForEach(prop => edge.Properties.Remove(prop));
                properties.Where(p => !removedProperties.Contains(p.Key)).ToList().ForEach(pp => removedProperties.Add(pp.Key));
            }
        }

        /// <summary>
        /// Remove all elements from the graph that are set to &lt; Anlieferung PMD = false &gt;
        /// </summary>
        /// <param name="productDefinitionGraph">The graph to modify</param>
        public static void RemoveNoPmdDeliveryElements(IProductDefinitionGraph productDefinitionGraph)
        {
            // Delegates with the property key that RemoveNonDeliveryElements reads as a boolean
            // string.
            RemoveNonDeliveryElements(productDefinitionGraph, "DeliveryPmd");
        }

        /// <summary>
        /// Remove all elements from the graph that are set to &lt; DeliveryTst = false &gt;
        /// </summary>
        /// <param name="productDefinitionGraph">The graph to modify</param>
        public static void RemoveNoTstDeliveryElements(IProductDefinitionGraph productDefinitionGraph)
        {
            // Same removal as for PMD, driven by the DeliveryTst property instead.
            RemoveNonDeliveryElements(productDefinitionGraph, "DeliveryTst");
        }

        public static void RemoveElementsNotToBeDelivered(IProductDefinitionGraph productDefinitionGraph)
        {
            // Elements are removed one at a time. If a later element throws, the elements removed
            // earlier in the loop stay removed.
            foreach (var element in productDefinitionGraph.GetInputElements<DeliveryElement>().ToList())
            {
                if (!element.Delivery)
                {
                    var condActions = productDefinitionGraph.GetConditionedActions(element).ToList();
                    // An element still used by conditioned actions is not removed. Instead an
                    // exception is raised whose message names each action on its own line.
                    if (condActions.Any())
                    {
                        string message = string.Format("Element {0}-{1} has Delivery set to <false> but is currently used by the following ConditionedActions:\r\n\r\n", element.Id, element.Name);
                        condActions.ForEach(ca => message += ca.Name + "\r\n");
                        throw new GraphHelperException(message);
                    }

                    productDefinitionGraph.RemoveNode(element);
                }
            }
        }

        /// <summary>
        /// Remove all input-element's properties that were flagged by isd not to be transferred to capd.
        /// </summary>
        /// <param name="productDefinitionGraph"></param>
        public static void RemoveInputElementPropertiesNotForCapd(IProductDefinitionGraph productDefinitionGraph)
        {
            var propertiesWhiteList = new HashSet<string>
            { 
                "HideInAssistent",
                "TextShort",
                "UseUnpluggedArticlesForNetworking",
                "Image",
                "IsNew",        
                "PreConfiguredOnly",
                "DeliveryTst",
                "FactoryFlagSewc",
                "FactoryFlagAcus",
                "PassMarkRating",
                "PerformanceAssistantOption",
                "PerformanceFactor",            
                "PerformanceGroup",
                "PerformanceFactorIsPureCoefficient",
                "PerformanceFactorIsReciprocal",
                "PerformanceFactorIsInverse",
                "IsBaseArticle",   
                "TrunkMlfb",          
                "ZOptionsGroup",   
                "ZOptionMlfbSuffixProperty",
                "CompareOperator",
                "DontCacheAccessoriesSelection",
                "ModuleOpenersKey",
                "ModuleClosersKey",
                "ModuleSwitchersKey",
                "AccessoryOpenersKey",
                "AccessoryClosersKey",
                "AccessorySwitchersKey",
                "MaxAllowedClosers"
            };
            var inputElementList = productDefinitionGraph.GetInputElements<InputElement>().ToList();
            foreach (var element in inputElementList)
            {
                if (!element.Properties.Any()) continue;

                // A property survives if its key is in the whitelist or starts with
                // "AssistantDefinitionPrefix". For example, "TextShort" and
                // "AssistantDefinitionPrefixX" are kept, while any other key is removed.
                var propertiesToRemove = element.Properties.Where(prop => !propertiesWhiteList.Contains(prop.Key))
                    .Where(prop => !prop.Key.StartsWith("AssistantDefinitionPrefix")).ToList();
                
                propertiesToRemove.ForEach(prop => element.Properties.Remove(prop));
            }
        }

        private static void RemoveNonDeliveryElements(IProductDefinitionGraph productDefinitionGraph, string propertyName)
        {
            foreach (var element in productDefinitionGraph.GetInputElements<DeliveryElement>().ToList())
            {
                // A missing or non-string property leaves the element in place. bool.Parse keeps
                // "true" or "True", removes on "false", and throws FormatException for any other
                // text.
                var xmlVal = element.GetProperty(propertyName) as string;
                if (xmlVal == null || bool.Parse(xmlVal)) continue;

                // The parent is looked up before the element is removed, so it can later be
                // checked for an OptionList that may now be empty.
                var parentElement = productDefinitionGraph.GetParent(element);

                if (element is OptionListValue)
                {
                    // Conditioned actions attached to a list value are removed before the value
                    // itself.
                    RemoveConditionedActionsOnRemovedListValue(productDefinitionGraph, element as OptionListValue);
                }

                productDefinitionGraph.RemoveNode(element);

                if (parentElement is OptionList)
                {
                    // Removing the last remaining value of a list can also remove the list and the
                    // list's parent.
                    RemoveOptionListIfAllListValuesRemoved(productDefinitionGraph, parentElement as OptionList);
                }
            }
        }

        public static void RemoveNoOpConditionedActions(IProductDefinitionGraph productDefinitionGraph)
        {
            // Only actions flagged DontExecute are removed. No other condition is checked, and the
            // actions' own references are not inspected.
            var noOpCaList = productDefinitionGraph.GetInputElements<ConditionedAction>().Where(ca => ca.DontExecute).ToList();
            foreach (var ca in noOpCaList.ToList())
            {
                productDefinitionGraph.RemoveNode(ca);
            }
        }

        private static void RemoveOptionListIfAllListValuesRemoved(IProductDefinitionGraph productDefinitionGraph, OptionList optionList)
        {
            var activeListValues = productDefinitionGraph.GetOptionListValuesFromOption(optionList).ToList();
            // If any list value is still present, both the list and its parent are kept.
            if (activeListValues.Any()) return;

            var parentElement = productDefinitionGraph.GetParent(optionList);
            // Without a parent the list is kept as well. Otherwise the list and then its parent
            // node are removed together.
            if (parentElement == null) return;

            productDefinitionGraph.RemoveNode(optionList);
            productDefinitionGraph.RemoveNode(parentElement);
        }

    /// <summary>
        /// Removes all product types but the selected one. Should only be used for family-graphs!
        /// </summary>
        /// <param name="productDefinitionGraph"></param>
        public static void RemoveOtherProductTypes(IProductDefinitionGraph productDefinitionGraph)
        {
            Group currentType = productDefinitionGraph.GetSelectedProductType();

            // Nothing is pruned when no type is selected or when the selected type is a mapping.
            if (null == currentType) return;
            if (currentType.IsMapping) return;
            
            // Candidates are every product-type group except the selected one.
            var groupsToRemove = productDefinitionGraph.GetInputElements<Group>().Where(grp => grp.ProductType && grp != currentType).ToList();
            
            foreach (var groupToRemove in groupsToRemove.ToList())
            {
                var incomingEdges = productDefinitionGraph.GetIncomingAssociations<Operand>(groupToRemove, AggregationType.REFERENCE).ToList();
                // A candidate is kept if it is the target of any Operand reference association, or
                // if it is itself a mapping group.
                if (incomingEdges.Any()) continue;
                if (groupToRemove.IsMapping) continue;
                productDefinitionGraph.RemoveNode(groupToRemove);                
            }
        }

        /// <summary>
        /// Removes all familiy/type-elements which are not referenced in the type/mapping-graph. 
        /// </summary>
        /// <param name="productDefinitionGraph"></param>
        public static void RemoveUnreferencedFamilyElements(IProductDefinitionGraph productDefinitionGraph)
        {
            var currentType = productDefinitionGraph.GetSelectedProductType();

            // The selected type is used only as a guard here: with no type selected, no articles
            // are removed.
            if (null == currentType) return;
            
            // Remove articles with no incoming reference-edge of type or family-level
            var articlesList = productDefinitionGraph.GetInputElements<Article>().ToList();
            foreach (var article in articlesList)
            {
                var incRefList = article.GetIncomingEdges(AggregationType.REFERENCE).OfType<IdentifiableAssociation>().
                    Where(edge => edge.DefinedIn == ProductLevels.ProductType || edge.DefinedIn == ProductLevels.ProductFamily);
                var incCampList = article.GetIncomingEdges(AggregationType.Composite).OfType<IdentifiableAssociation>();
                // An article is kept if it has an incoming reference edge defined at type or
                // family level, or an incoming composite edge defined at ProductType. Only
                // articles with neither are removed.
                if (!incCampList.Any(edge => edge.DefinedIn == ProductLevels.ProductType) && !incRefList.Any())
                    productDefinitionGraph.RemoveNode(article);
            }
            
        }

        public static void UpdateGroupCompletionState(IProductDefinitionGraph productDefinitionGraph, Group startGroup)
        {
            if (startGroup == null)
                return;

            // The start group comes first, followed by all its nested groups. Each group's state
            // depends only on its own options and flags, so this order does not change any result.
            var groupList = new List<Group>
                { startGroup };
            groupList.AddRange(productDefinitionGraph.GetGroupsRecursive(startGroup));
            
            foreach (var group in groupList)
            {
                // Template groups are skipped and keep whatever Status they already have.
                if (group.Template)
                    continue;

                // Sets Status to the value returned by GetGroupCompletionState for that group.
                group.Status = GetGroupCompletionState(productDefinitionGraph, group);
            }
        }

        public static void SetMappingMode(ProductLevels pLevel, MappingMode mappingMode, IProductDefinitionGraph productDefinitionGraph)
        {
            // Mapping level applies the mode to selected conditioned actions or to input elements.
            // Every other level overwrites the mode of every conditioned action.
            if (pLevel == ProductLevels.Mapping)
            {
                UpdateMappingModeForMappingLevel(mappingMode, productDefinitionGraph);
            }
            else
                UpdateMappingModeForFamilyOrType(mappingMode, productDefinitionGraph);
        }

        private static void UpdateMappingModeForFamilyOrType(MappingMode mappingMode, IProductDefinitionGraph productDefinitionGraph)
        {
            // Every conditioned action found by the recursive search gets the given mode, whatever
            // mode it had before.
            var condActions = productDefinitionGraph.GetConditionedActions(GraphSearchLevels.Recursive).ToList();
            foreach (var condAct in condActions)
            {
                condAct.MappingMode = mappingMode;
            }
        }

        private static void UpdateMappingModeForMappingLevel(MappingMode mappingMode, IProductDefinitionGraph productDefinitionGraph)
        {
            // In MappintItSelf mode, only conditioned actions currently in Family mode are
            // switched. Actions in any other mode keep their mode.
            if (mappingMode == MappingMode.MappintItSelf)
            {
                var condActions = productDefinitionGraph.GetConditionedActions(GraphSearchLevels.Recursive).ToList();
                foreach (var condAct in condActions)
                {
                    if (condAct.MappingMode == MappingMode.Family)
                    {
                        condAct.MappingMode = mappingMode;
                    }
                }
            }
            else
            {
                // In any other mode, every InputElement node whose mode is not Family takes the
                // new mode. Elements in Family mode are left unchanged, and conditioned actions
                // are not searched separately here.
                var inputElementList = productDefinitionGraph.Nodes.OfType<InputElement>().ToList();

                foreach (InputElement inputElement in inputElementList)
                {
                    if (inputElement.MappingMode != MappingMode.Family)
                    {
                        inputElement.MappingMode = mappingMode;
                    }
                }
            }
        }
    }
}
