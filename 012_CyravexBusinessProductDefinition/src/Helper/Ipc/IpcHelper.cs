/*
 * Reads and edits a product definition graph in which a product type group owns configurable
 * component groups, each with a visible option list whose values carry conditioned actions that
 * write characters at MLFB indexes. Most public methods take an optional product type group,
 * reject a group that is not a product type, and otherwise fall back to the graph's selected
 * product type. MLFB text is built by starting from the base article's default MLFB, overwriting
 * the characters each selected value sets, and appending the suffixes of selected Z options.
 * Prices are summed from the same values, and the index helpers convert between the 0–17, 1–16 and
 * 1–18 index schemes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Ipc;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Logging;
using Cyravex.ServiceLocation;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    /// <summary>
    /// Stateless: every method works only on the graph and groups passed in, so callers must keep
    /// the graph consistent between calls that read and write MLFB setter operands.
    /// </summary>
    public static class IpcHelper
    {
        /// <summary>
        /// Adds one line per value returned by SelectedConfigurationOptions, after a line break, to
        /// the running summary text. For example, "Type" with selected values "A" and "B" becomes
        /// "Type", "A" and "B" on three lines. The summary grows with each component called in
        /// turn.
        /// </summary>
        private static string AppendSummaryForSelectedConfigurationOption(IProductDefinitionGraph graph, Group configurableComponent, OptionList componentOptionList, string ipcConfigAsText)
        {
            // For non-Z components this holds every value when none is selected, so the summary is
            // never empty for such a component as long as its list has values.
            var selectedOptions = SelectedConfigurationOptions(graph, configurableComponent, componentOptionList);
            var text = string.Join(Environment.NewLine, selectedOptions.Select(value => value.Value));

            return ipcConfigAsText + Environment.NewLine + text;
        }

        /// <summary>
        /// Returns the selected values of a plain component list, or all of its values when nothing
        /// is selected. This way an unconfigured component is still listed in full.
        /// </summary>
        private static IEnumerable<OptionListValue> AppendSummaryForSelectedPlainConfigurationOption(IProductDefinitionGraph graph, OptionList componentOptionList)
        {
            var selectedFromOptionValues = graph.GetOptionListValuesFromOption(componentOptionList).Where(olv => olv.Selected).ToList();
            if (!selectedFromOptionValues.Any())
            {
                // Queries the graph a second time instead of reusing the filtered list, because
                // that list is empty in this branch.
                return graph.GetOptionListValuesFromOption(componentOptionList);
            }
            return selectedFromOptionValues;
        }

        /// <summary>
        /// Z options are optional extras, so only selected ones are returned and an empty result is
        /// possible.
        /// </summary>
        private static IEnumerable<OptionListValue> AppendSummaryForSelectedZOptions(IProductDefinitionGraph graph, OptionList componentOptionList)
        {
            return graph.GetOptionListValuesFromOption(componentOptionList).Where(olv => olv.Selected);
        }

        /// <summary>
        /// Maps each MLFB index that a value's setter actions write to the character written there.
        /// For example, expressions with index operand "3" and character "X", and index "5" and
        /// "Y", give {3:"X", 5:"Y"}. Z option values and values without setter expressions yield
        /// the placeholder {0:"?"}.
        /// </summary>
        public static Dictionary<int, string> CharactersAtIndexSetByConfigurableIpcOption(IProductDefinitionGraph graph, OptionListValue listValueInCondition)
        {
            // Z option values do not overwrite fixed positions; they add a suffix, so they get the
            // placeholder instead of real indexes.
            if (IpcZOptionsHelper.IsZOption(listValueInCondition))
            {
                return new Dictionary<int, string>
                    {
                        {0, "?"}
                    };
            }
            // This throws IpcException when the value has no IpcMlfbSetter conditioned action at
            // all, so the empty branch below applies only when such actions exist but hold no
            // expressions.
            var actionExpressions = GetActionExpressionSettingMlfbCharacter(graph, listValueInCondition);

            if (!actionExpressions.Any())
            {
                return new Dictionary<int, string> { { 0, "?" } };
            }
            // Each expression gives one entry. Two expressions writing the same index make
            // ToDictionary throw, so one value may set each position only once.
            return
                actionExpressions.Select(
                    ae =>
                        new
                            {
                                operands =
                            new
                            {
                                characterOp = ConditionedActionHelper.GetMlfbSetterOperandForCharacter(graph.GetOperands(ae)),
                                indexOp = ConditionedActionHelper.GetMlfbSetterOperandForMlfbIndex(graph.GetOperands(ae))
                            }
                            })
                      .ToDictionary(operand => IntegerValueHelper.ParseToInt(operand.operands.indexOp.ConstantValue),
                                    operand => operand.operands.characterOp.ConstantValue);
        }

        /// <summary>
        /// Creates IpcProperties for the product type and attaches a pre-configured IPC built from
        /// the base MLFB below it, with both marked for delivery. The properties node is added to
        /// the graph first, because the pre-configured IPC is linked to it.
        /// </summary>
        public static IpcProperties CreateIpcPropertiesWithBaseMlfb(IProductDefinitionGraph graph, string basicEquipment,
                                                          double ePriceFactor, string baseMlfb, string nameOfBaseMlfb, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            var preConfiguredIpc = ProductDefinitionFactory.CreatePreConfiguredIpc(nameOfBaseMlfb, baseMlfb, false);
            preConfiguredIpc.Delivery = true;
            var ipcProperties = ProductDefinitionFactory.CreateIpcProperties(basicEquipment, ePriceFactor);
            ipcProperties.Delivery = true;
            graph.AddIpcProperties(selectedProductType, ipcProperties);
            graph.AddPreConfiguredIpc(ipcProperties, preConfiguredIpc);
            return ipcProperties;
        }

        /// <summary>
        ///     create a ca name for the mlfb setter, which is based on the name of the group &amp; baseSuffix (most likely the name
        ///     of an option list value)
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="componentGroup"></param>
        /// <param name="baseSuffix"></param>
        /// <returns></returns>
        public static string CreateUniqueMlfbSetterCaName(IProductDefinitionGraph graph, Group componentGroup, string baseSuffix)
        {
            // Starts from "MlfbSetter.<group name>.<suffix>" and lets GeneratedNameHelper make it
            // unique among the conditioned actions that hang directly off the product definition
            // and are defined at product type level.
            var unsafeName = "MlfbSetter." + componentGroup.Name + "." + baseSuffix;
            var allConditionedActionsFirstLevel = graph.GetNodesFromOutgoingEdges(graph.GetProductDefinition())
                                                       .OfType<ConditionedAction>()
                                                       .Where(ca => ca.DefinedIn == ProductLevels.ProductType);
            return GeneratedNameHelper.CheckAndGenerateUniqueName(unsafeName, allConditionedActionsFirstLevel);
        }

        /// <summary>
        /// Keeps a conditioned action if at least one of its expressions uses the MlfbModifier
        /// operator. Actions that only mix in such an expression also pass.
        /// </summary>
        private static IEnumerable<ConditionedAction> FilterByMlfbSetterConditionedActions(IProductDefinitionGraph graph,
                                                                                      IEnumerable<ConditionedAction> conditionedActions)
        {
            return conditionedActions.Where(ca =>
                                            graph.GetActionExpressions(ca)
                                                 .Any(ae => ae.Operator == ActionOperators.MlfbModifier));
        }

        /// <summary>
        /// Looks up the value whose Z suffix equals the given text exactly. It returns null when
        /// none matches, and the first match when several do.
        /// </summary>
        public static OptionListValue FindListOptionValueSettingZOption(IProductDefinitionGraph graph, string zOptionString, OptionList optionList)
        {
            return graph.GetOptionListValuesFromOption(optionList).FirstOrDefault(opt => IpcZOptionsHelper.GetSuffixForListValue(opt) == zOptionString);
        }

        /// <summary>
        /// Uses the index-to-component lookup to find the option list that owns charIndex and
        /// returns it through the out parameter, then yields that list's values which write
        /// mlfbCharacter at that index. An index missing from the lookup throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public static IEnumerable<OptionListValue> FindListOptionValuesSettingMlfbCharacter(IProductDefinitionGraph graph,
                                                                                            IEnumerable<Group> components, string mlfbCharacter,
                                                                                            int charIndex,
                                                                                            Dictionary<int, Group> mlfbDigitToCompLookup,
                                                                                            [SuppressMessage("Microsoft.Design",
                                                                                                             "CA1021:AvoidOutParameters",
                                                                                                             MessageId = "3#")]
                                                                                            out OptionList optionList)
        {
            optionList = GetOptionListSettingMlfbIndex(graph, charIndex, mlfbDigitToCompLookup);
            return GetOptionListValuesForMlfbCharacter(graph, optionList, charIndex, mlfbCharacter);
        }

        /// <summary>
        /// Collects the expressions of all IpcMlfbSetter actions on the value, ordered by their
        /// Sorting. It throws IpcException when the value has no such action.
        /// </summary>
        public static IEnumerable<ActionExpression> GetActionExpressionSettingMlfbCharacter(IProductDefinitionGraph graph,
                                                                                       OptionListValue listValueInCondition)
        {
            var conditionedActions = GetMlfbConditionedActionOnListValue(graph, listValueInCondition);
            return conditionedActions.SelectMany(graph.GetActionExpressions).OrderBy(act => act.Sorting);
        }

        /// <summary>
        /// Starts from the value's group and gathers the conditioned actions of every value in
        /// every option list of that group. It then keeps only actions with a condition expression
        /// that has this value as an operand target. Actions reached through several values can
        /// appear more than once.
        /// </summary>
        public static IEnumerable<ConditionedAction> GetAllConditionedActionsOnListValue(IProductDefinitionGraph graph,
                                                                                     OptionListValue listValue)
        {
            var group = graph.GetGroup(graph.GetOptionList(listValue));
            var conditedActions = GetConditionedActionsForIpcComponent(graph, group);
            return conditedActions.Where(ca => GetConditionsOnOption(graph, ca, listValue).Any());
        }

        /// <summary>
        /// Reads the values of the "InvalidMlfbTexts" list at product type level, sorted by text.
        /// It returns an empty sequence when that list does not exist.
        /// </summary>
        public static IEnumerable<string> GetAllExistingInvalidMlfbTexts(IProductDefinitionGraph graph)
        {
            var invalidMlfbOptionList = GetInvalidMlfbListOption(graph);
            if (invalidMlfbOptionList == null)
                return Enumerable.Empty<string>();
            return graph.GetOptionListValuesFromOption(invalidMlfbOptionList).Select(olv => olv.Value)
                        .OrderBy(ilv => ilv);
        }

        /// <summary>
        /// Returns every conditioned action of the component's values that contains an MlfbModifier
        /// expression. An empty result throws IpcException, so a non-Z component always reports at
        /// least one MLFB index.
        /// </summary>
        public static IEnumerable<ConditionedAction> GetAllMlfbSetterConditionedActions(IProductDefinitionGraph graph, Group ipcComponentGroup)
        {
            var conditionedActions = GetConditionedActionsForIpcComponent(graph, ipcComponentGroup);

            var mlfbSetterActions = FilterByMlfbSetterConditionedActions(graph, conditionedActions).ToList();
            if (!mlfbSetterActions.Any())
            {
                throw new IpcException("Every configurable IPC Component needs at least one action setting the MLFB");
            }
            return mlfbSetterActions;
        }

        /// <summary>
        /// Gives one entry per product type, in the order the graph returns them. A type without
        /// the TrunkMlfb property adds an empty string.
        /// </summary>
        public static IEnumerable<string> GetAllTrunkMlfbs(IProductDefinitionGraph graph)
        {
            return graph.GetAllProductTypes().Select(ipcGroup => GetTrunkMlfb(graph, ipcGroup)).ToList();
        }

        /// <summary>
        /// Requires both a base article and its DefaultMlfb and throws IpcException on either one
        /// missing, so callers can treat the result as non-null.
        /// </summary>
        public static string GetBaseMlfb(IProductDefinitionGraph graph, Group ipcTypeGroup)
        {
            var baseArticle = IpcArticleHelper.GetBaseArticle(graph, ipcTypeGroup);
            if (baseArticle == null)
            {
                throw new IpcException("No article found for " + ipcTypeGroup.Name);
            }
            if (baseArticle.DefaultMlfb == null)
            {
                throw new IpcException("Base article has no base MLFB!");
            }
            return baseArticle.DefaultMlfb;
        }

        /// <summary>
        /// Returns an empty string rather than null when the product type has no IpcProperties
        /// node.
        /// </summary>
        public static string GetBasicEquipment(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            var ipcProperties = GetIpcProperties(graph, selectedProductType);
            return ipcProperties != null ? ipcProperties.BasicEquipment : string.Empty;
        }

        /// <summary>
        /// Walks group → option lists → values → conditioned actions whose input element is that
        /// value. An action triggered by several values is returned once per value.
        /// </summary>
        private static IEnumerable<ConditionedAction> GetConditionedActionsForIpcComponent(IProductDefinitionGraph graph,
                                                                                       Group ipcComponentGroup)
        {
            var componentOptionListValues =
                graph.GetOptionsFromGroup(ipcComponentGroup).OfType<OptionList>().SelectMany(graph.GetOptionListValuesFromOption);
            return componentOptionListValues.SelectMany(graph.GetConditionedActionsFromInputElement);
        }

        /// <summary>
        /// Selects the condition expressions of the action that reference this value as an operand
        /// target.
        /// </summary>
        private static IEnumerable<ConditionExpression> GetConditionsOnOption(IProductDefinitionGraph graph, ConditionedAction ca,
                                                                          OptionListValue listValueInCondition)
        {
            return graph.GetConditionExpressions(ca).Where(ce => graph.GetOperands(ce).Any(op => op.Target == listValueInCondition));
        }

        /// <summary>
        /// Returns visible child groups ordered by Sorting. UpdateComponentGroupSorting sets
        /// Sorting to each component's lowest MLFB index and 99 for the Z options group, so after
        /// that call the order follows the MLFB positions and Z options come last.
        /// </summary>
        public static IEnumerable<Group> GetConfigurableIpcComponents(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            var groupsFromParent = graph.GetGroupsFromParent(selectedProductType);
            return groupsFromParent.Where(group => group.Visible).OrderBy(group => group.Sorting);
        }

        /// <summary>
        /// Builds the MLFB for the current selection. For example, base "ABC" with a selected value
        /// writing {1:"X"} gives "AXC", and a selected Z option with suffix "K01" then makes it
        /// "AXC-Z K01". Components are handled in Sorting order, so a later component wins where
        /// two write the same index.
        /// </summary>
        public static string GetCurrentIpcConfigurationAsMlfb(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            var mlfb = GetBaseMlfb(graph, selectedProductType);
            // Tracks whether "-Z" was already appended, so several Z option groups still produce
            // one delimiter.
            bool appendedZDelim = false;
            foreach (var componentGroup in GetConfigurableIpcComponents(graph, selectedProductType))
            {
                var componentOptionList = GetOptionListForConfigurableIpcComponent(graph, componentGroup);
                if (IpcZOptionsHelper.IsZOptionsGroup(componentGroup))
                {
                    var hasSelectedValues = graph.GetOptionListValuesFromOption(componentOptionList).Any(olv => olv.Selected);
                    // The delimiter is added only when this Z group has a selection, so an MLFB
                    // with no selected Z options carries no "-Z".
                    if (!appendedZDelim & hasSelectedValues)
                    {
                        mlfb += "-Z";
                        appendedZDelim = true;
                    }
                    mlfb = UpdateMlfbBySelectedZOptionsInternal(graph, componentOptionList, mlfb);
                }
                else
                {
                    // Non-Z components overwrite characters in place and never change the length
                    // of the MLFB.
                    mlfb = UpdateMlfbBySelectedListValuesInternal(graph, componentOptionList, mlfb);
                }
            }

            return mlfb;
        }

        /// <summary>
        /// Scans indexes 0 through 17 and returns the lowest one that any configurable component
        /// writes, or -1 when none is used. Each step recomputes every component's indexes, so the
        /// cost grows with the number of components.
        /// </summary>
        public static int GetFirstConfigurableMlfbIndex(IProductDefinitionGraph graph, Group ipcTypeGroup)
        {
            for (int i = 0; i < 18; i++)
            {
                if (IsMlfbIndexInUse(graph, i, ipcTypeGroup))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches by exact name at product type level, and returns null when no such list exists.
        /// </summary>
        public static OptionList GetInvalidMlfbListOption(IProductDefinitionGraph graph)
        {
            const string invalidMlfbOptionListName = "InvalidMlfbTexts";
            return graph.GetInputElements<OptionList>()
                        .FirstOrDefault(ol => ol.Name == invalidMlfbOptionListName && ol.DefinedIn == ProductLevels.ProductType);
        }

        /// <summary>
        /// Maps each invalid-MLFB list value to the information options tied to it by
        /// IpcInvalidMlfb actions at product type level. Every such expression must have exactly
        /// one right operand that targets an OptionListValue and exactly one left operand that
        /// targets an InformationOption, otherwise Single throws.
        /// </summary>
        public static Dictionary<OptionListValue, List<InformationOption>> GetInvalidMlfbListValueToInfoOption(
            IProductDefinitionGraph graph, Group ipcTypeGroup)
        {
            return
                graph.GetInputElements<InformationOption>()
                     .Where(io => io.DefinedIn == ProductLevels.ProductType)
                     .SelectMany(graph.GetConditionedActionsFromInputElement)
                     .Where(ca => ca.ConditionedActionType == ConditionedActionType.IpcInvalidMlfb)
                     .Distinct()
                     .SelectMany(graph.GetActionExpressions)
                     .GroupBy(
                         ae =>
                             graph.GetOperands(ae).Where(op => op.Position == OperandPositions.Right).Select(op => op.Target).
                              OfType<OptionListValue>().Single(), ae =>
                                              graph.GetOperands(ae).Where(op => op.Position == OperandPositions.Left).
                                               Select(op => op.Target).OfType<InformationOption>().Single())
                     .ToDictionary(grp => grp.Key, grp => grp.ToList());
        }

        /// <summary>
        /// Takes, for each component except the Z options group, the first value whose MLFB
        /// characters all stand in the given MLFB. Components with no such value add nothing.
        /// </summary>
        private static IEnumerable<OptionListValue> GetInvolvedOptionListValues(IProductDefinitionGraph graph, IEnumerable<Group>
                                                                                                                   components, string mlfb)
        {
            foreach (var componentGroup in components.Where(g => !IpcZOptionsHelper.IsZOptionsGroup(g)))
            {
                // A value matches when every index it sets lies inside the MLFB and holds the same
                // character. Because of the {0:"?"} placeholder, a value without setter
                // expressions matches only if the MLFB starts with "?".
                var optionValue = GetOptionListValuesListForConfigurableIpcComponent(graph, componentGroup).FirstOrDefault(olv =>
                    CharactersAtIndexSetByConfigurableIpcOption(graph, olv).All(c => c.Key < mlfb.Length && mlfb[c.Key].ToString() == c.Value));
                if (optionValue != null) yield return optionValue;
            }
        }

        /// <summary>
        /// Splits the Z part of an MLFB into individual Z options and resolves each to a value of
        /// the first Z options component. It returns nothing when the part is null, empty or
        /// shorter than three characters, or when there is no Z options component.
        /// </summary>
        private static IEnumerable<OptionListValue> GetInvolvedZOptionListValues(IProductDefinitionGraph graph, string zOptionsPart, IEnumerable<Group>
            ipcComponents, ILogger logger)
        {
            if (string.IsNullOrEmpty(zOptionsPart) || zOptionsPart.Length < 3)
            {
                return Enumerable.Empty<OptionListValue>();
            }

            var zOptionsGroup = ipcComponents.FirstOrDefault(IpcZOptionsHelper.IsZOptionsGroup);
            if (zOptionsGroup == null)
            {
                return Enumerable.Empty<OptionListValue>();
            }
            var optionList = GetOptionListForConfigurableIpcComponent(graph, zOptionsGroup);
            if (optionList == null)
            {
                throw new IpcException("No OptionList found in configurable component group!");
            }

            var individualZOptionsFromZOptionCode = IpcQueries.GetIndividualZOptionsFromZOptionsString(zOptionsPart);
            var retList = new List<OptionListValue>();
            // Unknown Z options are logged as warnings and skipped, so pricing goes on with the
            // options that were found.
            foreach (var zOption in individualZOptionsFromZOptionCode)
            {
                var optionListVal = FindListOptionValueSettingZOption(graph, zOption, optionList);
                if (optionListVal == null)
                {
                    logger.Warning(string.Format("ListOption for Z-Option {0} not found!", zOption), zOption);
                }
                else
                {
                    retList.Add(optionListVal);
                }
            }
            return retList;
        }

        /// <summary>
        /// Builds a text summary: the optional type text, then the chosen values of each component
        /// on separate lines, then the basic equipment appended directly without a line break. With
        /// includeIpcDescription set, ipcTypeGroup must not be null, because its Text is read
        /// before any fallback.
        /// </summary>
        public static string GetIpcConfigurationSummaryAsString(IProductDefinitionGraph graph, Group ipcTypeGroup, bool includeIpcDescription = false)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var ipcConfigAsText = string.Empty;
            if (includeIpcDescription) { ipcConfigAsText += ipcTypeGroup.Text; }
            foreach (var componentGroup in GetConfigurableIpcComponents(graph, ipcTypeGroup))
            {
                var componentOptionList = GetOptionListForConfigurableIpcComponent(graph, componentGroup);
                ipcConfigAsText = AppendSummaryForSelectedConfigurationOption(graph, componentGroup, componentOptionList, ipcConfigAsText);
            }
            // Passing a null ipcTypeGroup here falls back to the selected product type, the same
            // as the component lookup above.
            var ipcProperties = GetIpcProperties(graph, ipcTypeGroup);
            return ipcConfigAsText + (ipcProperties != null ? ipcProperties.BasicEquipment : string.Empty);
        }

        /// <summary>returns the ipc properties of the given group or selected product type</summary>
        /// <param name="graph"></param>
        /// <param name="ipcTypeGroup"></param>
        /// <returns></returns>
        public static IpcProperties GetIpcProperties(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            // Only the first IpcProperties node linked from the product type counts; null when
            // none is linked.
            return graph.GetNodesFromOutgoingEdges<IpcProperties>(selectedProductType).FirstOrDefault();
        }

        /// <summary>
        /// For Z option values this returns the suffix split into one-character strings, for
        /// example "K01" gives "K", "0", "1". For other values it returns the characters in
        /// index-map order, which can include the "?" placeholder.
        /// </summary>
        public static IEnumerable<string> GetMlfbCharactersSetByConfigurableIpcOption(IProductDefinitionGraph graph,
            OptionListValue listValue)
        {
            if (ListValueIsZOption(graph, listValue))
            {
                return IpcZOptionsHelper.GetSuffixForListValue(listValue).ToCharArray().Select(ch => ch.ToString()).ToList();
            }
            return CharactersAtIndexSetByConfigurableIpcOption(graph, listValue).Values;
        }

        public static IEnumerable<ConditionedAction> GetMlfbConditionedActionOnListValue(IProductDefinitionGraph graph,
                                                                                     OptionListValue listValue)
        {
            // Materialized with ToList, so the check below and callers see one evaluation.
            var conditionedActions =
                graph.GetConditionedActionsFromInputElement(listValue).Where(
                    ca => ca.ConditionedActionType == ConditionedActionType.IpcMlfbSetter).ToList();

            if (!conditionedActions.Any())
            {
                throw new IpcException("Every configurable IPC Component needs at least one action setting the MLFB");
            }
            return conditionedActions;
        }

        /// <summary>
        /// Returns the MLFB indexes written by the action's MlfbModifier expressions in ascending
        /// order. For example, expressions with index operands "12" and "3" give 3 then 12. The
        /// sequence is lazy and rereads the graph each time it is enumerated.
        /// </summary>
        public static IEnumerable<int> GetMlfbDigitsChangedByConditionedAction(IProductDefinitionGraph graph,
                                                                           ConditionedAction conditionedAction)
        {
            var mlfbSetterCharacterOperands =
                graph.GetActionExpressions(conditionedAction).Where(ae =>
                                                                    ae.Operator == ActionOperators.MlfbModifier)
                     .OrderBy(ae => int.Parse(ConditionedActionHelper.GetMlfbSetterOperandForMlfbIndex(graph.GetOperands(ae)).ConstantValue))
                     .Select(ae => ConditionedActionHelper.GetMlfbSetterOperandForMlfbIndex(graph.GetOperands(ae))).Select(
                         operand => IntegerValueHelper.ParseToInt(operand.ConstantValue));
            return mlfbSetterCharacterOperands;
        }

        /// <summary>
        /// Z options groups do not write fixed positions and return an empty list. Other components
        /// merge the indexes of all their setter actions with duplicates removed, and throw when
        /// they have no setter action.
        /// </summary>
        public static List<int> GetMlfbDigitsChangedByConfigurableIpcComponent(IProductDefinitionGraph graph,
                                                                           Group ipcComponentGroup)
        {
            if (IpcZOptionsHelper.IsZOptionsGroup(ipcComponentGroup))
            {
                return Enumerable.Empty<int>().ToList();
            }
            return GetAllMlfbSetterConditionedActions(graph, ipcComponentGroup).SelectMany(ca => GetMlfbDigitsChangedByConditionedAction(graph, ca)).Distinct().ToList();
        }

        /// <summary>
        /// Takes the first visible option list of the group. First throws InvalidOperationException
        /// when the group has none, so callers never get null from here.
        /// </summary>
        public static OptionList GetOptionListForConfigurableIpcComponent(IProductDefinitionGraph graph, Group ipcComponentGroup)
        {
            return graph.GetOptionsFromGroup(ipcComponentGroup).OfType<OptionList>().First(ol => ol.Visible);
        }

        private static OptionList GetOptionListSettingMlfbIndex(IProductDefinitionGraph graph, int charIndex,
                                                            Dictionary<int, Group> mlfbDigitToComponentLookup)
        {
            // The indexer throws KeyNotFoundException when no component writes charIndex.
            var relevantGroup = mlfbDigitToComponentLookup[charIndex];

            return GetOptionListForConfigurableIpcComponent(graph, relevantGroup);
        }

        /// <summary>
        /// Returns the first value that writes the required character at the index. When none does,
        /// it logs the characters the list can produce, joined by spaces, and returns null.
        /// </summary>
        private static OptionListValue GetOptionListValueForMlfbCharacter(IProductDefinitionGraph graph, OptionList listOption,
            int mlfbIndex,
            string requiredMlfbCharacter, ILogger logger)
        {
            var res = GetOptionListValuesForMlfbCharacter(graph, listOption, mlfbIndex, requiredMlfbCharacter).FirstOrDefault();
            if (res != null)
            {
                return res;
            }
            string potCharacters =
                graph.GetOptionListValuesFromOption(listOption).SelectMany(lov => GetMlfbCharactersSetByConfigurableIpcOption(graph, lov)).Aggregate((a, b) => a + " " + b);
            logger.Info(
                string.Format("No matching option '{0}' found in list {1}, potential characters: {2}", requiredMlfbCharacter,
                              listOption.Name, potCharacters), graph);
            return null;
        }

        /// <summary>
        /// Filters lazily: each value's index map is built when the sequence is enumerated, and a
        /// value matches only if it writes exactly requiredMlfbCharacter at mlfbIndex.
        /// </summary>
        public static IEnumerable<OptionListValue> GetOptionListValuesForMlfbCharacter(IProductDefinitionGraph graph, OptionList listOption,
                                                                                   int mlfbIndex, string requiredMlfbCharacter)
        {
            return
                graph.GetOptionListValuesFromOption(listOption)
                     .Select(olv => new { olv, possibleMlfbCharacters = CharactersAtIndexSetByConfigurableIpcOption(graph, olv) })
                     .Where(v => v.possibleMlfbCharacters.ContainsKey(mlfbIndex) && v.possibleMlfbCharacters[mlfbIndex] == requiredMlfbCharacter)
                     .Select(value => value.olv);
        }

        public static IEnumerable<OptionListValue> GetOptionListValuesListForConfigurableIpcComponent(IProductDefinitionGraph productDefinitionGraph, Group ipcComponentGroup)
        {
            var optionList = GetOptionListForConfigurableIpcComponent(productDefinitionGraph, ipcComponentGroup);
            return productDefinitionGraph.GetOptionListValuesFromOption(optionList);
        }

        /// <summary>
        ///     Get all preconfigured IPCs, independent from whether their IpcPreConfiguredValidationCondition is fulfilled or not
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="ipcTypeGroup"></param>
        /// <returns></returns>
        public static IEnumerable<PreConfiguredIpc> GetPreConfiguredIpcs(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            // Returns an empty sequence when the product type has no IpcProperties, because
            // pre-configured IPCs are linked only below that node.
            if (null != ipcTypeGroup && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();

            var ipcProperties = GetIpcProperties(graph, selectedProductType);
            if (ipcProperties == null)
            {
                return Enumerable.Empty<PreConfiguredIpc>();
            }
            var preConfiguredNodes = graph.GetNodesFromOutgoingEdges<PreConfiguredIpc>(ipcProperties);
            return preConfiguredNodes.OrderBy(preConfig => preConfig.Name);
        }

        /// <summary>
        /// Unlike the invalid-MLFB list, this list is looked up at product family level. It returns
        /// an empty sequence when it is missing.
        /// </summary>
        public static IEnumerable<string> GetPredefinedComponentTexts(IProductDefinitionGraph graph)
        {
            const string predefinedComponentTextsOptionListName = "PredefinedComponentNames";
            var predefinedComponentTextsOptionList = graph.GetInputElements<OptionList>().FirstOrDefault(
                ol => ol.Name == predefinedComponentTextsOptionListName && ol.DefinedIn == ProductLevels.ProductFamily);
            if (predefinedComponentTextsOptionList == null)
                return Enumerable.Empty<string>();
            return graph.GetOptionListValuesFromOption(predefinedComponentTextsOptionList).Select(olv => olv.Value)
                        .OrderBy(ilv => ilv);
        }

        /// <summary>
        /// Sums the CurrentPriceCents of matching-type prices over every selected value in all
        /// option lists defined at product type level. It adds the PriceCents of the product type's
        /// first price of that type. Currency comes from that base price, or is "" when there is
        /// none.
        /// </summary>
        public static Price GetTotalPriceForIpc(IProductDefinitionGraph graph, PriceType priceType, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();


            var prices = graph.GetInputElements<OptionList>().Where(ie => ie.DefinedIn == ProductLevels.ProductType).SelectMany(graph.GetOptionListValuesFromOption)
                              .Where(olv => olv.Selected).SelectMany(olv => PriceHelper.GetPricesForElement(graph, olv, 1.0)).Where(
                                  price => price.PriceType == priceType).Select(price => price.CurrentPriceCents).Sum();

            var baseIpcPrice = PriceHelper.GetPricesForElement(graph, selectedProductType, 1.0).FirstOrDefault(
                price => price.PriceType == priceType);

            return
                ProductDefinitionFactory.CreatePrice((baseIpcPrice == null ? 0 : baseIpcPrice.PriceCents) + prices, priceType,
                                                     baseIpcPrice == null ? "" : baseIpcPrice.Currency);
        }

        /// <summary>
        /// Prices an MLFB text instead of the current selection. It finds the value each component
        /// contributes by matching characters and adds the values named in the Z options part.
        /// Entries in alternativePrices keyed by element Id replace the graph prices of that
        /// element. For example, {"v1": 500} makes value v1 add 500 whatever its graph prices are.
        /// </summary>
        public static Price GetTotalPriceForIpc(IProductDefinitionGraph graph, PriceType priceType, Group ipcTypeGroup,
            string mlfb, IDictionary<string, long> alternativePrices = null)
        {
            mlfb = IpcQueries.NormalizeMlfb(mlfb, false);
            var logger = ServiceLocator.Current.GetInstance<ILogger>();
            var baseMlfb = GetBaseMlfb(graph, ipcTypeGroup);
            // An MLFB shorter than the base MLFB cannot cover all positions, so a warning is
            // logged and a zero price without currency is returned.
            if (string.IsNullOrEmpty(mlfb) || mlfb.Length < baseMlfb.Length)
            {
                logger.Warning(string.Format("Cannot compute price for invalid input MLFB {0}", mlfb), mlfb);
                return new Price(0, priceType);
            }
            // Each alternative price is built with the requested price type, so it always passes
            // the type filter below.
            var alternativePriceLookup = alternativePrices == null ? new Dictionary<string, Price>() :
                alternativePrices.ToDictionary(ap => ap.Key, ap => new Price(ap.Value, priceType));

            var ipcComponentGroups = GetConfigurableIpcComponents(graph, ipcTypeGroup);
            var componentOptionListValues = GetInvolvedOptionListValues(graph, ipcComponentGroups, mlfb).ToList();
            var zOptionsString = IpcZOptionsHelper.GetZOptionsString(mlfb);
            componentOptionListValues.AddRange(GetInvolvedZOptionListValues(graph, zOptionsString, ipcComponentGroups, logger));
            var prices = componentOptionListValues.
                            SelectMany(olv => alternativePriceLookup.ContainsKey(olv.Id) ?
                                new[] {alternativePriceLookup[olv.Id]} :
                                PriceHelper.GetPricesForElement(graph, olv, 1.0)).Where(
                                    price => price.PriceType == priceType).Select(price => price.CurrentPriceCents).Sum();

            // The base price also honours an alternative entry keyed by the product type's Id;
            // otherwise it uses the first graph price of the requested type.
            var baseIpcPrice = alternativePriceLookup.ContainsKey(ipcTypeGroup.Id) ? alternativePriceLookup[ipcTypeGroup.Id] :
                PriceHelper.GetPricesForElement(graph, ipcTypeGroup, 1.0).FirstOrDefault(price => price.PriceType == priceType);

            return ProductDefinitionFactory.CreatePrice((baseIpcPrice == null ? 0 : baseIpcPrice.PriceCents) + prices, priceType,
                                                     baseIpcPrice == null ? "" : baseIpcPrice.Currency);
        }

        /// <summary>
        /// Reads the TrunkMlfb property; a missing or non-string value yields an empty string,
        /// never null.
        /// </summary>
        public static string GetTrunkMlfb(IProductDefinitionGraph graph, Group ipcTypeGroup)
        {
            return ipcTypeGroup.GetProperty("TrunkMlfb") as string ?? string.Empty;
        }

        /// <summary>
        /// Returns the first letter from 'A' upward that no value of the component uses as its
        /// first MLFB character. For example, if values use "A" and "B", this returns "C".
        /// </summary>
        public static string GetUnusedMlfbCharacter(IProductDefinitionGraph graph, Group ipcComponentGroup)
        {
            var options =
                graph.GetOptionListValuesFromOption(GetOptionListForConfigurableIpcComponent(graph, ipcComponentGroup));
            var possibleChars = options.SelectMany(olv => GetMlfbCharactersSetByConfigurableIpcOption(graph, olv)).Select(stringChar => stringChar.First());
            var unusedChar = 'A';
            // The loop has no fixed upper bound and keeps counting up through the character range
            // while characters are taken.
            for (; possibleChars.Contains(unusedChar); unusedChar++) { }
            return new string(unusedChar, 1);
        }

        /// <summary>
        /// Starts after the trunk MLFB and moves forward past indexes any component already writes
        /// and past positions where the base MLFB holds '-'. For example, trunk length 4, index 4
        /// in use and base[5] == '-' give 6. Positions past the end of the base MLFB are skipped
        /// only if they are in use.
        /// </summary>
        public static int GetUnusedMlfbIndex(IProductDefinitionGraph graph, Group ipcTypeGroup)
        {
            var trunkMlfb = GetTrunkMlfb(graph, ipcTypeGroup);
            var baseMlfb = GetBaseMlfb(graph, ipcTypeGroup);
            var firstUnused = trunkMlfb == null ? 0 : trunkMlfb.Length;
            while (IsMlfbIndexInUse(graph, firstUnused, ipcTypeGroup) || (firstUnused < baseMlfb.Length && baseMlfb[firstUnused] == '-'))
            {
                firstUnused++;
            }
            return firstUnused;
        }

        /// <summary>
        /// Converts from the 1–16 scheme first, so any value outside 1–16 throws ArgumentException.
        /// </summary>
        public static bool IsMlfbIndex1_16InUse(IProductDefinitionGraph graph, int mlfbIndex1_16, Group ipcTypeGroup = null)
        {
            return IsMlfbIndexInUse(graph, TransformIndex1_16To0_17(mlfbIndex1_16), ipcTypeGroup);
        }

        public static bool IsMlfbIndexInUse(IProductDefinitionGraph graph, int mlfbIndex, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            // Checks whether any configurable component of the product type writes this 0-based
            // index. Each call recomputes the indexes of all components.
            return GetConfigurableIpcComponents(graph, ipcTypeGroup).SelectMany(comp => GetMlfbDigitsChangedByConfigurableIpcComponent(graph, comp)).Contains(mlfbIndex);
        }
        
        /// <summary>
        /// A product type is user-configurable unless its PreConfiguredOnly property is the text
        /// "true" in any casing. A missing property means configurable, and text that bool.Parse
        /// rejects throws FormatException.
        /// </summary>
        public static bool IsUserConfigurable(IProductDefinitionGraph productDefinitionGraph, Group ipcGroup)
        {
            if (ipcGroup == null || !ipcGroup.ProductType)
            {
                throw new IpcException("Invalid parameter: ProductType group expected");
            }
            var result = ipcGroup.GetProperty("PreConfiguredOnly") as string;
            return result == null || !bool.Parse(result);
        }

        /// <summary>
        /// A value is a Z option when its option's parent group is a Z options group; it goes value
        /// → option → group.
        /// </summary>
        private static bool ListValueIsZOption(IProductDefinitionGraph graph, OptionListValue listValue)
        {
            var option = graph.GetParent(listValue);
            return IpcZOptionsHelper.IsZOptionsGroup(graph.GetParent(option));
        }

        /// <summary>
        /// Maps each MLFB index to the component that writes it. When two components write the same
        /// index, the one later in the input wins. Z options groups add no entries.
        /// </summary>
        public static Dictionary<int, Group> MlfbDigitToComponentLookup(IProductDefinitionGraph graph,
                                                                    IEnumerable<Group> ipcComponents)
        {
            var digitComponentPairs = ipcComponents.Select(comp => new { Digits = GetMlfbDigitsChangedByConfigurableIpcComponent(graph, comp), Component = comp });

            var dictionary = new Dictionary<int, Group>();
            foreach (var lookupPair in digitComponentPairs)
            {
                lookupPair.Digits.ForEach(d => dictionary[d] = lookupPair.Component);
            }
            return dictionary;
        }

        public static void RemoveNonOptionalPreConfiguredIpcs(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            if (null != ipcTypeGroup && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            var ipcProperties = GetIpcProperties(graph, selectedProductType);
            if (ipcProperties == null)
            {
                return;
            }
            // ToList runs the query before any node is removed, so removing nodes does not change
            // the sequence while it is being read. Optional pre-configured IPCs are kept.
            graph.GetNodesFromOutgoingEdges<PreConfiguredIpc>(ipcProperties).Where(
                preConfig => !preConfig.IsOptional).ToList().ForEach(graph.RemoveNode);
        }

        /// <summary>
        /// Picks what the summary shows for a component: selected Z options, or for a plain list
        /// its selected values, falling back to all of them.
        /// </summary>
        public static IEnumerable<OptionListValue> SelectedConfigurationOptions(IProductDefinitionGraph graph,
            Group configurableComponent,
            OptionList componentOptionList)
        {
            if (!IpcZOptionsHelper.IsZOptionsGroup(configurableComponent))
            {
                return AppendSummaryForSelectedPlainConfigurationOption(graph, componentOptionList);
            }
            return AppendSummaryForSelectedZOptions(graph, componentOptionList);
        }

        /// <summary>
        /// Writes the new characters onto the value's setter expressions in ascending index order
        /// and stops when the characters run out. For example, expressions at indexes 3 and 5 with
        /// ["X","Y","Z"] set index 3 to "X" and 5 to "Y"; "Z" is not used.
        /// </summary>
        private static void SetMlfbCharacterChangedByListOptionConditionedAction(IProductDefinitionGraph graph, OptionListValue listValue, List<string> newCharacters)
        {
            var actionExpressions = GetActionExpressionSettingMlfbCharacter(graph, listValue);
            var pos = 0;
            
            // The order here follows the numeric index operand, not the Sorting used by
            // GetActionExpressionSettingMlfbCharacter, so characters line up with MLFB positions.
            foreach (var action in actionExpressions.OrderBy(ae => int.Parse(ConditionedActionHelper.GetMlfbSetterOperandForMlfbIndex(graph.GetOperands(ae)).ConstantValue)))
            {
                if (newCharacters.Count < pos)
                {
                    return;
                }
                if (pos == newCharacters.Count)
                {
                    return;
                }
                var charOp = ConditionedActionHelper.GetMlfbSetterOperandForCharacter(graph.GetOperands(action));
                charOp.ConstantValue = newCharacters[pos++];
            }
        }

        /// <summary>
        /// Requires at least one character. Plain values get their setter operands rewritten, and Z
        /// option values get the characters joined into their suffix.
        /// </summary>
        public static void SetMlfbCharacterChangedByListOptionValue(IProductDefinitionGraph graph, OptionListValue listValue, List<string> newCharacters)
        {
            if (!newCharacters.Any())
            {
                throw new IpcException("At least one character required for MLFB setting ConditonedAction");
            }
            if (!ListValueIsZOption(graph, listValue))
            {
                SetMlfbCharacterChangedByListOptionConditionedAction(graph, listValue, newCharacters);
                return;
            }
            SetMlfbCharactersSetByZListOption(listValue, newCharacters);
        }

        /// <summary>
        /// The characters are concatenated with no separator, so ["K","0","1"] becomes the suffix
        /// "K01".
        /// </summary>
        private static void SetMlfbCharactersSetByZListOption(OptionListValue listValue, IEnumerable<string> newCharacters)
        {
            var suffix = string.Join("", newCharacters);
            IpcZOptionsHelper.SetSuffixForListValue(listValue, suffix);
        }

        /// <summary>
        /// Rewrites only the index operand of the first MlfbModifier expression in the action.
        /// First throws when the action has none.
        /// </summary>
        public static void SetMlfbDigitChangedByConditionedAction(IProductDefinitionGraph graph, ConditionedAction ca,
                                                                int newMlfbIndex)
        {
            var mlfbSetterIndexActionExpression =
                graph.GetActionExpressions(ca).First(
                    ae =>
                    ae.Operator == ActionOperators.MlfbModifier);
            var mlfbSetterIndexOperand =
                ConditionedActionHelper.GetMlfbSetterOperandForMlfbIndex(
                    graph.GetOperands(mlfbSetterIndexActionExpression));
            // The index is stored as text in the operand's ConstantValue.
            mlfbSetterIndexOperand.ConstantValue = newMlfbIndex.ToString();
        }

        /// <summary>
        /// Maps 1–16 to 0–17 by leaving out 0-based indexes 7 and 13: 1–7 become 0–6, 8–12 stay the
        /// same, 13–16 become 14–17. For example, 8 gives 8 and 13 gives 14. Other input throws
        /// ArgumentException.
        /// </summary>
        public static int TransformIndex1_16To0_17(int mlfbIndex)
        {
            if (mlfbIndex >= 1 && mlfbIndex <= 7)
            {
                return mlfbIndex - 1;
            }
            if (mlfbIndex >= 8 && mlfbIndex <= 12)
            {
                return mlfbIndex;
            }

            if (mlfbIndex >= 13 && mlfbIndex <= 16)
            {
                return mlfbIndex + 1;
            }
            throw new ArgumentException(string.Format("Der angegebene Index: {0} repräsentiert nicht eine gültige MLFB Stelle", mlfbIndex),
                                        "mlfbIndex");
        }

        /// <summary>
        /// Maps 1–16 to 1–18 by leaving out positions 8 and 14: 1–7 stay the same, 8–12 become
        /// 9–13, 13–16 become 15–18. For example, 13 gives 15.
        /// </summary>
        public static int TransformIndex1_16To1_18(int mlfbIndex)
        {
            if (mlfbIndex >= 1 && mlfbIndex <= 7)
            {
                return mlfbIndex;
            }
            if (mlfbIndex >= 8 && mlfbIndex <= 12)
            {
                return mlfbIndex + 1;
            }

            if (mlfbIndex >= 13 && mlfbIndex <= 16)
            {
                return mlfbIndex + 2;
            }
            throw new ArgumentException(string.Format("Der angegebene Index: {0} repräsentiert nicht eine gültige MLFB Stelle", mlfbIndex),
                                        "mlfbIndex");
        }

        /// <summary>
        /// Inverse of TransformIndex1_16To1_18: 1–7 stay the same, 9–13 become 8–12, 15–18 become
        /// 13–16. Positions 8 and 14 have no 1–16 counterpart and throw.
        /// </summary>
        public static int TransformIndex1_18To1_16(int mlfbIndex)
        {
            if (mlfbIndex >= 1 && mlfbIndex <= 7)
            {
                return mlfbIndex;
            }
            if (mlfbIndex >= 9 && mlfbIndex <= 13)
            {
                return mlfbIndex - 1;
            }

            if (mlfbIndex >= 15 && mlfbIndex <= 18)
            {
                return mlfbIndex - 2;
            }
            throw new ArgumentException(string.Format("Der angegebene Index: {0} repräsentiert nicht eine gültige MLFB Stelle", mlfbIndex),
                                        "mlfbIndex");
        }

        /// <summary>
        /// Inverse of TransformIndex1_16To0_17: 0–6 become 1–7, 8–12 stay the same, 14–17 become
        /// 13–16. Indexes 7 and 13 throw.
        /// </summary>
        public static int TransformIndex0_17To1_16(int mlfbIndex)
        {
            if (mlfbIndex >= 0 && mlfbIndex <= 6)
            {
                return mlfbIndex + 1;
            }
            if (mlfbIndex >= 8 && mlfbIndex <= 12)
            {
                return mlfbIndex;
            }

            if (mlfbIndex >= 14 && mlfbIndex <= 17)
            {
                return mlfbIndex - 1;
            }
            throw new ArgumentException(string.Format("Die angegebene MLFB Stelle: {0} ist nicht gültig", mlfbIndex), "mlfbIndex");
        }

        /// <summary>
        /// Sets each component's Sorting to the lowest MLFB index it writes and the Z options
        /// group's to 99. This makes GetConfigurableIpcComponents return components in MLFB
        /// position order with Z options last.
        /// </summary>
        public static void UpdateComponentGroupSorting(IProductDefinitionGraph graph, Group ipcTypeGroup = null)
        {
            if (ipcTypeGroup != null && !ipcTypeGroup.ProductType)
            {
                throw new IpcException($"Usage error - group {ipcTypeGroup.Name} is not a product type!");
            }
            var selectedProductType = ipcTypeGroup ?? graph.GetSelectedProductType();
            // Unlike the other methods, this one also throws when there is no explicit group and
            // no selected product type.
            if (selectedProductType == null)
            {
                throw new IpcException("No IPC specified and file currently loaded isn't a product type.");
            }
            foreach (var ipcComponent in GetConfigurableIpcComponents(graph, selectedProductType))
            {
                if (IpcZOptionsHelper.IsZOptionsGroup(ipcComponent))
                {
                    ipcComponent.Sorting = 99;
                    continue;
                }
                // Min is safe for non-Z components because GetAllMlfbSetterConditionedActions
                // throws before an empty list could reach it.
                ipcComponent.Sorting = GetMlfbDigitsChangedByConfigurableIpcComponent(graph, ipcComponent).Min();
            }
        }

        /// <summary>
        /// Overwrites each index the selected value writes, falling back to the first value when
        /// none is selected. For example, "ABC" with {1:"X"} gives "AXC". An index at or past the
        /// end of the MLFB is ignored, so the length never changes.
        /// </summary>
        private static string UpdateMlfbBySelectedListValuesInternal(IProductDefinitionGraph graph, OptionList componentOptionList, string mlfb)
        {
            var selectedOption = graph.GetOptionListValuesFromOption(componentOptionList).FirstOrDefault(olv => olv.Selected);
            if (selectedOption == null)
            {
                // First throws when the option list has no values at all.
                selectedOption = graph.GetOptionListValuesFromOption(componentOptionList).First();
            }
            foreach (var mlfbCharForListOption in CharactersAtIndexSetByConfigurableIpcOption(graph, selectedOption))
            {
                if (mlfbCharForListOption.Key < mlfb.Length)
                {
                    mlfb = mlfb.Substring(0, mlfbCharForListOption.Key) + mlfbCharForListOption.Value +
                           mlfb.Substring(mlfbCharForListOption.Key + 1);
                }
            }
            return mlfb;
        }

        /// <summary>
        /// Appends a space and the suffix of each selected Z option in list order. For example,
        /// "AXC-Z" with suffixes "K01" and "L02" gives "AXC-Z K01 L02".
        /// </summary>
        private static string UpdateMlfbBySelectedZOptionsInternal(IProductDefinitionGraph graph, OptionList componentOptionList,
                                                                   string mlfb)
        {
            foreach (var selectedOption in graph.GetOptionListValuesFromOption(componentOptionList).Where(olv => olv.Selected))
            {
                mlfb += " " + IpcZOptionsHelper.GetSuffixForListValue(selectedOption);
            }
            return mlfb;
        }

        /// <summary>
        ///     Change the character at the index set in the conditioned action given as argument.
        ///     Fails if the index is not found
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="ca"></param>
        /// <param name="oldMlfbIndex"></param>
        /// <param name="newMlfbIndex"></param>
        public static void UpdateMlfbDigitChangedByConditionedAction(IProductDefinitionGraph graph, ConditionedAction ca,
                                                                   int oldMlfbIndex, int newMlfbIndex)
        {
            // Looks through all index operands of the action's MlfbModifier expressions and takes
            // the first one whose numeric value equals oldMlfbIndex. When none does, nothing
            // changes and no exception is thrown.
            var mlfbSetterIndexOperand =
                graph.GetActionExpressions(ca).Where(
                    ae =>
                        ae.Operator == ActionOperators.MlfbModifier).SelectMany(
                            ae =>
                            ConditionedActionHelper.GetAllMlfbSetterOperandsForMlfbIndex(graph.GetOperands(ae))).FirstOrDefault(
                                op => IntegerValueHelper.ParseToInt(op.ConstantValue) == oldMlfbIndex);
            if (mlfbSetterIndexOperand != null)
            {
                mlfbSetterIndexOperand.ConstantValue = newMlfbIndex.ToString();
            }
        }

        /// <summary>
        /// Moves every setter action of the component to the same index by rewriting the first
        /// index operand of each one. Z options groups are left alone, and a non-Z component
        /// without setter actions throws.
        /// </summary>
        public static void UpdateMlfbDigitChangedByConfigurableIpcComponent(IProductDefinitionGraph graph, Group ipcComponentGroup, int mlfbIndex)
        {
            if (IpcZOptionsHelper.IsZOptionsGroup(ipcComponentGroup))
            {
                return;
            }
            foreach (var ca in GetAllMlfbSetterConditionedActions(graph, ipcComponentGroup))
            {
                SetMlfbDigitChangedByConditionedAction(graph, ca, mlfbIndex);
            }
        }
    }
}
