/*
 * Orders the conditioned actions (rules) of a product definition graph by how they depend on each
 * other. For each relevant rule, the write operands of its action expressions are mapped to the
 * operands they affect, and the rules owning those operands become its dependents. A
 * TopologicalSorter turns these links into an order, and keeps a Marking per rule that this sorter
 * stores in _markings. Sort reuses the stored Sorting indices once the product definition is
 * flagged as sorted; SetSortingInGraph writes fresh indices and sets that flag. A detected cycle
 * is rethrown as CyclicConditionedActionException naming the rules involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Algorithms.TopologicalSort;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;

namespace Cyravex.Business.ProductDefinition.Helper.ConditionedActionSortingHelper
{
    /// <summary>
    /// Sortiert <see cref="ConditionedAction"/>-Objekte aufgrund ihrer wechselseitigen Abhängigkeit im Graph eines <see cref="ProductDefinition"/>-Objektes.
    /// </summary>
    public class ConditionedActionSorter
    {
        /// <summary>
        /// Groups operators whose relative order does not change a price result: additions and
        /// subtractions commute among themselves, as do multiplications and divisions.
        /// GetOperandsDependentOnPrice uses this to drop links between such price writes. Operators
        /// with no key here (Setting, Percentage, rounding, filters) never count as commutative.
        /// </summary>
        private static readonly Dictionary<ActionOperators, ISet<ActionOperators>> CommutativeActionOperators =
            new Dictionary<ActionOperators, ISet<ActionOperators>>
            {
                { ActionOperators.Addition, new HashSet<ActionOperators>
                {
                    ActionOperators.Addition, ActionOperators.Substruction
                } },
                { ActionOperators.Substruction, new HashSet<ActionOperators>
                {
                    ActionOperators.Addition, ActionOperators.Substruction
                } },
                { ActionOperators.Multiplication, new HashSet<ActionOperators>
                {
                    ActionOperators.Multiplication, ActionOperators.Division
                } },
                { ActionOperators.Division, new HashSet<ActionOperators>
                {
                    ActionOperators.Multiplication, ActionOperators.Division
                } }
            };

        /// <summary>
        /// Created on first use through Cache and then reused for all lookups of this sorter.
        /// </summary>
        private SorterCache _cache;
        private readonly IProductDefinitionGraph _graph;
        /// <summary>
        /// One Marking per rule Id for the topological sorter, created on first request and kept
        /// for the life of this instance.
        /// </summary>
        private readonly IDictionary<string, Marking> _markings = new Dictionary<string, Marking>();
        /// <summary>
        /// Mapping mode of the order, matched against each rule's MappingMode flags in IsRelevant.
        /// </summary>
        private readonly MappingMode _mappingMode;

        /// <summary>
        /// Initialisiert einen neuen Sortierer mit dem angegebenen Graph.
        /// </summary>
        /// <param name="graph">Der zu sortierende <see cref="IProductDefinitionGraph"/>-Graph.</param>
        /// <param name="mappingMode">Der <see cref="MappingMode"/> des Auftrags.</param>
        public ConditionedActionSorter(IProductDefinitionGraph graph, MappingMode mappingMode)
        {
            // Nothing is computed here; all graph analysis happens lazily when Sort or
            // SetSortingInGraph runs.
            _graph = graph;
            _mappingMode = mappingMode;
        }

        private SorterCache Cache => _cache ?? (_cache = new SorterCache(_graph));

        private static bool AccessesVisibility(Operand operand)
        {
            return operand.Key == "Visible";
        }

        private IEnumerable<ActionExpression> GetActionExpressions(ConditionedAction conditionedAction)
        {
            // Breadth-first search from the rule over its outgoing nodes, keeping only action
            // expressions; the condition search below passes AggregationType.All instead of the
            // default.
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(_graph, conditionedAction).OfType<ActionExpression>();
        }

        private IEnumerable<Expression> GetConditionExpressions(ConditionedAction conditionedAction)
        {
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(_graph, conditionedAction, AggregationType.All)
                .OfType<ConditionExpression>();
        }

        private IEnumerable<ConditionedAction> GetDependentConditionedActions(ConditionedAction conditionedAction)
        {
            // A rule whose writes feed its own reads or its own conditions is listed as its own
            // dependent. Allowed self-assignments are excluded inside IsDependentOnItself.
            if (IsDependentOnItself(conditionedAction))
            {
                yield return conditionedAction;
            }

            var dependentOperands = GetWriteOperands(conditionedAction).SelectMany(GetOperandsDependentOn);

            // The rule itself is filtered out here so that self-dependence is decided only by the
            // stricter check above. Otherwise every allowed form such as price = price + 500 would
            // link the rule to itself.
            var dependentConditionedActions = GetParentConditionedActions(dependentOperands)
                .Where(parent => parent != conditionedAction);

            foreach (var dependentConditionedAction in dependentConditionedActions)
            {
                yield return dependentConditionedAction;
            }
        }

        private IEnumerable<Expression> GetDependentExpressions(ActionExpression writeExpression)
        {
            // Maps affected operands back to their owning expressions, which IsDependentOnItself
            // compares with the rule's condition expressions.
            return GetDependentOperands(writeExpression).Select(operand => operand.Source).OfType<Expression>();
        }

        private IEnumerable<Operand> GetDependentOperands(ActionExpression writeExpression)
        {
            return GetWriteOperands(writeExpression).SelectMany(GetOperandsDependentOn);
        }

        private IEnumerable<Operand> GetFilterArticleOptionOperandsWritingTo(InputElement target)
        {
            // Only article options and their values can carry filter writes; any other target
            // yields nothing.
            if (!(target is ArticleOption || target is ArticleOptionValue)) return Enumerable.Empty<Operand>();

            // For an ArticleOptionValue the owning ArticleOption is fetched from the cache, so a
            // filter on the option counts as a write to each of its values.
            return
                ((target as ArticleOption) ?? Cache.GetArticleOption((ArticleOptionValue) target)).Edges
                .OfType<Operand>()
                .Where(IsWriteOperand)
                .Where(IsFilterArticleOptionOperand);
        }

        private Marking GetMarking(ConditionedAction conditionedAction)
        {
            var id = conditionedAction.Id;
            // Creates the Marking on first request, so the topological sorter never sees a missing
            // entry.
            if (!_markings.ContainsKey(id))
            {
                _markings.Add(id, new Marking());
            }
            return _markings[id];
        }

        /// <summary>
        /// Picks the affected operands by the kind of write, and the first matching test wins, so
        /// the order of tests matters. A "CurrentPriceCents" write goes to the price rule, while a
        /// "Value" write on an OptionBool counts as a plain property write. Because
        /// ModifiesSelfAndChildElements accepts every target that is not an internal Option, the
        /// last two tests only see writes to internal Options.
        /// </summary>
        private IEnumerable<Operand> GetOperandsDependentOn(Operand writeOperand)
        {
            var target = writeOperand.Target as InputElement;

            if (IsFilterArticleOptionOperand(writeOperand))
            {
                return GetOperandsDependentOnFilterArticleOptionExpression(target);
            }

            if (AccessesVisibility(writeOperand))
            {
                return GetOperandsDependentOnVisibility(target);
            }

            if (ModifiesArticleOptionCount(writeOperand))
            {
                return GetOperandsDependentOnArticleOptionCount(target);
            }

            if (ModifiesPrice(writeOperand))
            {
                return GetOperandsDependentOnPrice(writeOperand);
            }

            if (ModifiesOnlyProperty(writeOperand))
            {
                return GetOperandsDependentOnProperty(writeOperand);
            }

            if (ModifiesTemplateCount(writeOperand))
            {
                return GetOperandsDependentOnTemplateCount(target);
            }

            if (ModifiesSelfAndChildElements(writeOperand))
            {
                var property = GetOperandsReadingFrom(target);
                var predecessors = GetOperandsReadingFromChildren(target);

                return property.Concat(predecessors);
            }

            if (ModifiesParentElement(writeOperand))
            {
                return GetOperandsDependentOnListSelection(target);
            }

            // Reached for an internal Option target that is not an OptionValue and that no earlier
            // test claimed.
            throw new NotSupportedException("Operand type not supported.");
        }

        private IEnumerable<Operand> GetOperandsDependentOnArticleOptionCount(InputElement articleOption)
        {
            // Changing an article option's count affects every read on any of its articles (taken
            // from the cache). Distinct removes operands reached through more than one article.
            return Cache.GetArticles(articleOption as ArticleOption).SelectMany(GetOperandsReadingFrom).Distinct();
        }

        private IEnumerable<Operand> GetOperandsDependentOnFilterArticleOptionExpression(InputElement target)
        {
            var articleOption = target as ArticleOption;
            // Only an ArticleOption target leads to dependents here; a filter write whose target
            // is an ArticleOptionValue yields none.
            if (null == articleOption) return Enumerable.Empty<Operand>();

            var outgoingNodes = GetOperandsReadingFrom(target)
                .Concat(GetOperandsReadingFromChildren(target));

            return outgoingNodes;
        }

        private IEnumerable<Operand> GetOperandsDependentOnListSelection(InputElement optionValue)
        {
            // Selecting an option value changes its list, so the affected reads are those of the
            // parent list's "Value" plus every read below that list. The parent is the first
            // incoming ListOptionBase, and First throws if there is none.
            var parent = GetParentListOption(optionValue as OptionValue);

            return GetOperandsReadingFrom(parent).Where(operand => operand.Key == "Value")
                .Concat(GetOperandsReadingFromChildren(parent));
        }

        private IEnumerable<Operand> GetOperandsDependentOnPrice(Operand writeOperand)
        {
            var writeOperator = GetOperatorOfWriteOperand(writeOperand);

            // Materialised once because it is split into two subsets below.
            var readOperands = GetOperandsReadingFrom(writeOperand.Target as InputElement).ToList();

            // Price reads from action expressions, that is, other price calculations.
            var readReassignPriceAndExpression = readOperands.Where(operand => operand.Source is ActionExpression)
                .ToList();

            // The remaining reads, such as from conditions, which always depend on the price
            // regardless of key or operator.
            var readReassignPriceExpression = readOperands.Except(readReassignPriceAndExpression);

            // A calculation depends on this write only if it uses the same key and its operator is
            // not commutative with the writer's. Example: writer Addition, reader Subtraction on
            // "CurrentPriceCents" gives no link, while reader Multiplication or Setting does.
            // Calculation reads with a different key are dropped.
            var readAndReassignPriceExpression = readReassignPriceAndExpression
                .Where(readOperand => readOperand.Key == writeOperand.Key)
                .Where(operand => !HasCommutativeOperator(operand, writeOperator));

            return readReassignPriceExpression.Concat(readAndReassignPriceExpression);
        }

        private IEnumerable<Operand> GetOperandsDependentOnProperty(Operand writeOperand)
        {
            // A plain property write affects only reads of the same key on the same target. For
            // example, writing "Active" does not affect reads of "Value".
            return GetOperandsReadingFrom(writeOperand.Target as InputElement)
                .Where(readOperand => readOperand.Key == writeOperand.Key);
        }

        private IEnumerable<Operand> GetOperandsDependentOnTemplateCount(InputElement templateGroup)
        {
            // A group count change affects reads of the group, reads anywhere below it and writes
            // anywhere below it.
            var countReadingFrom = GetOperandsReadingFrom(templateGroup);
            var sucsessorsWritingTo = GetOperandsReadingFromChildren(templateGroup);
            var predecessorsReadingFrom = GetOperandsWritingToChildren(templateGroup);

            return countReadingFrom.Concat(sucsessorsWritingTo.Concat(predecessorsReadingFrom));
        }

        private IEnumerable<Operand> GetOperandsDependentOnVisibility(InputElement target)
        {
            //Eingehende Kanten
            var reads = GetOperandsReadingFrom(target);
            // Changing visibility affects everything that reads the element or its descendants,
            // and also every rule that writes into the element or its descendants. Other
            // visibility writes on the element itself are excluded. Distinct removes operands
            // collected through several of these paths.
            var sucsessorsReadingFrom = GetOperandsReadingFromChildren(target);

            //Ausgehende Kanten
            var writes = GetOperandsWritingTo(target).Where(operand => !AccessesVisibility(operand));
            var predecessorsWritingTo = GetOperandsWritingToChildren(target);

            var incomingEdges = reads.Concat(sucsessorsReadingFrom);
            var outgoingEdges = writes.Concat(predecessorsWritingTo);

            var incomingAndOutgoingEdges = incomingEdges.Concat(outgoingEdges);

            return incomingAndOutgoingEdges.Distinct();
        }

        private IEnumerable<Operand> GetOperandsReadingFrom(InputElement node)
        {
            // Direct reads on the node, plus count-article operands from the cache that also read
            // from it. Distinct drops operands found both ways.
            var readOperands = node.Edges.OfType<Operand>().Where(IsReadOperand);
            var countArticlesOperands = Cache.GetCountArticlesOperandsReadingFrom(node);

            return readOperands.Concat(countArticlesOperands).Distinct();
        }

        private IEnumerable<Operand> GetOperandsReadingFromChildren(InputElement root)
        {
            // Reads on every InputElement reached by a breadth-first search over the nodes
            // outgoing from root.
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(_graph, root).OfType<InputElement>().SelectMany(GetOperandsReadingFrom);
        }

        private IEnumerable<Operand> GetOperandsWritingTo(InputElement target)
        {
            var filterArticleOptionOperands = GetFilterArticleOptionOperandsWritingTo(target);
            // Direct writes on the target plus filter writes on the owning article option, so
            // filters take part in visibility and template-count dependencies.
            return target.Edges.OfType<Operand>().Where(IsWriteOperand).Concat(filterArticleOptionOperands).Distinct();
        }

        private IEnumerable<Operand> GetOperandsWritingToChildren(InputElement root)
        {
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(_graph, root).OfType<InputElement>().SelectMany(GetOperandsWritingTo);
        }

        private static ActionOperators GetOperatorOfWriteOperand(Operand writeOperand)
        {
            // The cast throws if Source is not an ActionExpression. Callers pass write operands,
            // or reads already filtered to action-expression sources.
            return ((ActionExpression)writeOperand.Source).Operator;
        }

        private IEnumerable<ConditionedAction> GetParentConditionedActions(IEnumerable<Operand> operands)
        {
            // The owning rules are found by walking incoming nodes from each operand's expression.
            // Irrelevant rules are dropped, and Distinct keeps a rule reached through several
            // operands only once.
            return operands.SelectMany(operand => Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(_graph, operand.Source).OfType<ConditionedAction>())
                .Where(IsRelevant)
                .Distinct();
        }

        private ListOptionBase GetParentListOption(OptionValue optionValue)
        {
            return Search<IXGraph, IXNode, IXEdge>.BreathFirst.IncomingNodes(_graph, optionValue).OfType<ListOptionBase>().First();
        }

        private static IEnumerable<Operand> GetReadOperands(ActionExpression actionExpression)
        {
            // Excludes constants, unlike GetRightOperands below, which IsAllowedSelfAssignment
            // needs in order to detect constant operands.
            return actionExpression.Edges.OfType<Operand>().Where(IsReadOperand);
        }

        private IEnumerable<ConditionedAction> GetRelevantConditionedActions()
        {
            return _graph.Nodes.OfType<ConditionedAction>().Where(IsRelevant);
        }

        private static IEnumerable<Operand> GetRightOperands(ActionExpression expression)
        {
            return
                expression.Edges.OfType<Operand>()
                    .Where(op => op.Position == OperandPositions.Right);
        }

        private IEnumerable<ActionExpression> GetWriteExpressions(ConditionedAction conditionedAction)
        {
            // Keeps only the action expressions with at least one write operand among their strict
            // outgoing edges.
            return
                GetActionExpressions(conditionedAction)
                    .Where(
                        actionExpression =>
                        actionExpression.GetOutgoingEdges(AggregationType.Strict).OfType<Operand>().Any(IsWriteOperand));
        }

        private IEnumerable<Operand> GetWriteOperands(ConditionedAction conditionedAction)
        {
            return GetActionExpressions(conditionedAction).SelectMany(GetWriteOperands);
        }

        private static IEnumerable<Operand> GetWriteOperands(ActionExpression actionExpression)
        {
            return actionExpression.Edges.OfType<Operand>().Where(IsWriteOperand);
        }

        private static bool HasCommutativeOperator(Operand writeOperand, ActionOperators writeOperator)
        {
            // A writer without a commutative group, such as Setting, always keeps the link.
            if (!CommutativeActionOperators.ContainsKey(writeOperator)) return false;
            // The reader's own operator, taken from its action-expression source.
            var readOperator = GetOperatorOfWriteOperand(writeOperand);
            return CommutativeActionOperators[writeOperator].Contains(readOperator);
        }

        /// <summary>
        /// Recognises self-updates that do not make a rule depend on itself. For arithmetic,
        /// exactly two right operands are needed: one with the left operand's target and key, and
        /// another that is a constant or lies on a different target. Example: A.CurrentPriceCents =
        /// A.CurrentPriceCents + 500 is allowed, while A.Price = A.Price + A.Price is not. Rounding
        /// and Setting are allowed only as x = op(x) with one right operand.
        /// </summary>
        private static bool IsAllowedSelfAssignment(ActionExpression writeExpression)
        {
            var writeOperator = writeExpression.Operator;
            var leftOperand = GetWriteOperands(writeExpression).FirstOrDefault();
            if (null == leftOperand || IsConstant(leftOperand)) return false;

            var rightOperands = GetRightOperands(writeExpression).ToList();

            if (IsArithmeticOperator(writeOperator))
            {
                if (rightOperands.Count != 2) return false;

                var referenceOperand =
                    rightOperands.FirstOrDefault(ro => ro.Target == leftOperand.Target && ro.Key == leftOperand.Key);

                var relativeFlatOperand = rightOperands.FirstOrDefault(IsConstant);

                // A constant's target is its own expression, so a constant operand also matches
                // here.
                var absoluteFlatOperand = rightOperands.FirstOrDefault(ro => ro.Target != leftOperand.Target);

                if (null == referenceOperand) return false;

                return (null != relativeFlatOperand && referenceOperand != relativeFlatOperand)
                       || (null != absoluteFlatOperand && referenceOperand != absoluteFlatOperand);
            }

            if (!IsRoundOperator(writeOperator) && writeOperator != ActionOperators.Setting) return false;

            return rightOperands.Count == 1 && leftOperand.Target == rightOperands[0].Target &&
                   leftOperand.Key == rightOperands[0].Key;
        }

        private static bool IsArithmeticOperator(ActionOperators actionOperator)
        {
            return
                actionOperator == ActionOperators.Addition ||
                actionOperator == ActionOperators.Division ||
                actionOperator == ActionOperators.Multiplication ||
                actionOperator == ActionOperators.Percentage ||
                actionOperator == ActionOperators.Substruction;
        }

        private static bool IsConstant(Operand operand)
        {
            return operand.Source == operand.Target;
        }

        private bool IsDependentOnItself(ConditionedAction conditionedAction)
        {
            // Both lists are materialised because they are scanned once per write expression.
            var writeExpressions = GetWriteExpressions(conditionedAction).ToList();
            var condiationExpressions = GetConditionExpressions(conditionedAction).ToList();

            foreach (var writeExpression in writeExpressions)
            {
                if (IsDependentOnItself(writeExpression))
                {
                    return true;
                }

                var dependentExpressions = GetDependentExpressions(writeExpression).ToList();
                // A write that affects one of the rule's own condition expressions makes the rule
                // depend on itself, e.g. a condition on option X with an action that sets X's
                // Value.
                if (dependentExpressions.Intersect(condiationExpressions).Any())
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsDependentOnItself(ActionExpression writeExpression)
        {
            // Allowed forms such as price = price + 500 read their own target by design and are
            // not treated as a loop.
            if (IsAllowedSelfAssignment(writeExpression)) return false;

            var dependentOperands = GetDependentOperands(writeExpression);
            var readOperands = GetReadOperands(writeExpression);

            // The expression depends on itself when an operand it affects is one of its own reads.
            var intersection = dependentOperands.Intersect(readOperands);

            return intersection.Any();
        }

        private static bool IsFilterArticleOptionOperand(Operand operand)
        {
            // The null-conditional yields null for non-action sources, so those compare false.
            return
                ((operand.Source as ActionExpression)?.Operator == ActionOperators.FilterByProperty) ||
                ((operand.Source as ActionExpression)?.Operator == ActionOperators.FilterByRegex);
        }

        private static bool IsReadOperand(Operand operand)
        {
            // Constant operands never count. Right-side operands of action expressions count, and
            // so does every operand of a condition expression regardless of position.
            return
                !IsConstant(operand) &&
                ((operand.Source is ActionExpression && operand.Position == OperandPositions.Right) ||
                 operand.Source is ConditionExpression);
        }

        /// <summary>
        /// A rule takes part only when it is executable and its mapping mode is included in the
        /// order's mapping mode flags; an optional rule takes part in every order.
        /// </summary>
        private bool IsRelevant(ConditionedAction conditionedAction)
        {
            return !conditionedAction.DontExecute && (conditionedAction.MappingMode == MappingMode.Optional || _mappingMode.HasFlag(conditionedAction.MappingMode));
        }

        private static bool IsRoundOperator(ActionOperators actionOperator)
        {
            return
                actionOperator == ActionOperators.RoundDown ||
                actionOperator == ActionOperators.RoundToNearest ||
                actionOperator == ActionOperators.RoundUp;
        }

        private static bool IsWriteOperand(Operand operand)
        {
            // Only the left side of an action expression writes, and a constant operand is never a
            // write.
            return !IsConstant(operand) && operand.Source is ActionExpression && operand.Position == OperandPositions.Left;
        }

        private static bool ModifiesArticleOptionCount(Operand operand)
        {
            return operand.Key == "Count" && operand.Target is ArticleOption;
        }

        private static bool ModifiesOnlyProperty(Operand operand)
        {
            // Plain property writes: visibility of internal options, "Active" and
            // "ProductTypeInformations" on any target, an Article's "Count", and "Value" of bool,
            // number and text options.
            var option = operand.Target as Option;
            if (option != null && option.Internal && AccessesVisibility(operand)) return true;

            if (operand.Key == "Active" || operand.Key == "ProductTypeInformations") return true;

            if (operand.Target is Article && operand.Key == "Count") return true;

            return
                (operand.Key == "Value" &&
                 (operand.Target is OptionBool || operand.Target is OptionNumber || operand.Target is OptionText));
        }

        private static bool ModifiesParentElement(Operand operand)
        {
            return operand.Target is OptionValue;
        }

        private static bool ModifiesPrice(Operand operand)
        {
            return operand.Key == "CurrentPriceCents";
        }

        private static bool ModifiesSelfAndChildElements(Operand operand)
        {
            // Limits and step size on any target, a list option's selection, and counts on
            // anything but article options and groups affect the element and its descendants.
            if (operand.Key == "MaxValue" || operand.Key == "MinValue" || operand.Key == "StepSize") return true;
            if (operand.Key == "Value" && operand.Target is ListOptionBase) return true;
            if (operand.Key == "Count" && !(operand.Target is ArticleOption) && !(operand.Target is Group)) return true;
            if (operand.Key == "ProductTypeInformations") return false;

            var option = operand.Target as Option;

            // Any other write counts too, unless its target is an internal Option.
            return option == null || !option.Internal;
        }

        private static bool ModifiesTemplateCount(Operand writeOperand)
        {
            return writeOperand.Key == "Count" && writeOperand.Target is Group;
        }

        /// <summary>
        /// Setzt die Sortierung im Graphen in place.
        /// </summary>
        public void SetSortingInGraph()
        {
            // Only relevant rules get an index; the query runs when it is sorted.
            var conditonedActions = GetRelevantConditionedActions();
            var sorted = SortByDependencies(conditonedActions);

            var index = 0;
            // Indices run from 0 in dependency order, so a later Sort can restore the order by
            // ordering on Sorting alone.
            foreach (var conditionedAction in sorted)
            {
                conditionedAction.Sorting = index;
                index++;
            }

            // Makes later Sort calls reuse these indices instead of recomputing dependencies.
            _graph.GetProductDefinition().ConditionedActionsSorted = true;
        }

        /// <summary>
        /// Sortiert die im Graph eines <see cref="ProductDefinition"/> vorhanden <see cref="ConditionedAction"/>-Objekte jeweils abhängig
        /// voneinander. Im ersten Schritt wird der Graph daraufhin untersucht, ob er bereits sortiert ist.
        /// </summary>
        /// <returns>Gibt eine nach Abhängigkeiten sortierte Liste von <see cref="ConditionedAction"/>-Objekten zurück.</returns>
        public IEnumerable<ConditionedAction> Sort()
        {
            var conditionedActions = GetRelevantConditionedActions();

            // The relevance filter is applied first, so gaps in the stored indices do not matter.
            // OrderBy is stable, so equal indices keep graph order.
            if (_graph.GetProductDefinition().ConditionedActionsSorted)
                return conditionedActions.OrderBy(conditionedAction => conditionedAction.Sorting);

            return SortByDependencies(conditionedActions);
        }

        private IEnumerable<ConditionedAction> SortByDependencies(IEnumerable<ConditionedAction> conditionedActions)
        {
            // The sorter receives the rules, the dependent-rule function that defines the edges,
            // and the Marking accessor for its per-rule state.
            var topologicalSorter = new TopologicalSorter<ConditionedAction>(conditionedActions,
                GetDependentConditionedActions, GetMarking);

            try
            {
                return topologicalSorter.Sort();
            }
            catch (DetectedCycleException<ConditionedAction> e)
            {
                var msg = new StringBuilder();
                msg.AppendLine("Es wurde eine zyklische Abhängigkeit in den ConditionedActions festgestellt.");
                msg.AppendLine("Die ConditionedAction:");

                // Lists the rules in cycle order, each except the last followed by "ist abhängig
                // von:". For a cycle A, B, C this gives A, ist abhängig von:, B, ist abhängig
                // von:, C.
                foreach (var conditionedAction in e.Cycle.Take(e.Cycle.Count - 1))
                {
                    msg.AppendLine(conditionedAction.Name);
                    msg.AppendLine("ist abhängig von:");
                }

                msg.AppendLine(e.Cycle.Last().Name);

                // The cycle exception is kept as the inner exception.
                throw new CyclicConditionedActionException(msg.ToString(), e);
            }
        }
    }
}
