/*
 * Evaluates the conditioned actions of a product definition graph and applies their effects to it.
 * Process resets counts, elements, articles and prices to user or default values, undoes template
 * and additional-type effects, then runs every cached conditioned action once in the order the
 * sorting helper returned. It finishes by clearing values of invisible options, zeroing invisible
 * article counts and folding per-instance article counts into their associations. Conditions
 * become LINQ expression trees over constant operand values, which are compiled and invoked;
 * actions resolve their left operand by reflection and write the computed right value. Template
 * groups are cloned into the graph on demand, and the clones are kept in
 * _templateGroupsMappingList and _rootGroupCache across calls, so later runs can resolve operands
 * per template instance index and add, remove or hide copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Cyravex.Business.ProductDefinition.Debugging;
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Helper.ConditionedActionSortingHelper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Article;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;
using Cyravex.Collections;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Graph.GraphPathValues;
using Cyravex.Logging;
using Cyravex.Text;
using Cyravex.Units;
using Article = Cyravex.Business.ProductDefinition.Model.Article;
using Expression = System.Linq.Expressions.Expression;

namespace Cyravex.Business.ProductDefinition.Services
{
	public class ConditionedActionProcessor
	{
		/// <summary>
		/// Prefix of the per-instance property keys stored on article count associations, formed as
		/// "TemplateCount_{index}"; HandleArticleAssociations sums and removes every key that
		/// starts with it.
		/// </summary>
		private const string ArticleTemplateCountName = "TemplateCount";

		/// <summary>
		/// Expressions that wrote a per-instance count onto an article count association during the
		/// current run; HandleArticleAssociations folds their values at the end of Process and then
		/// empties this list.
		/// </summary>
		private readonly List<CacheExpression> _articleCountExpressions = new List<CacheExpression>();

		/// <summary>
		/// Wrapped conditioned actions in execution order, as returned by
		/// ConditionedActionSortingHelper. Process rebuilds the list when the mapping mode changes
		/// or the list is empty; Update and Reset empty it.
		/// </summary>
		private readonly List<CacheConditionedAction> _cachedConditionedActions = new List<CacheConditionedAction>();

		/// <summary>
		/// For each action expression that set a template group's Count, the root groups of the
		/// clones it created, in creation order. HandleExistingTemplateGroups compares the list
		/// size with the requested count, and ClearTemplateGroups removes entries from the end.
		/// </summary>
		private readonly Dictionary<ActionExpression, List<Group>> _rootGroupCache = new Dictionary<ActionExpression, List<Group>>();


		/// <summary>
		/// Maps a template input element to its copies in instance order, so position i in the list
		/// is template instance i. GetCopiedObject resolves operands through it, and keys whose
		/// list becomes empty are removed.
		/// </summary>
		private readonly Dictionary<InputElement, List<InputElement>> _templateGroupsMappingList =
			new Dictionary<InputElement, List<InputElement>>();

		/// <summary>
		/// Count associations of article option values whose Count an action changed outside
		/// MappintItSelf mode; the next Process subtracts their counts from the article
		/// associations before any action runs again.
		/// </summary>
		private readonly ISet<CountAssociation> _articleOptionValueCountAssociations = new HashSet<CountAssociation>();

		private readonly ILogger _logger;
		
		private readonly IBaseProductService _baseProductService;
		/// <summary>
		/// Mode the action cache was built for. MappingMode.None makes the next Process rebuild the
		/// cache whatever mode it is given.
		/// </summary>
		private MappingMode _currentMappingMode;
		/// <summary>
		/// Index passed in as indexFromOutside for one Process call. While set, templated actions
		/// run once with this index instead of once per instance. It is reset in the finally block
		/// of Process.
		/// </summary>
		private int? _fixTemplateInstanceIndex;
		/// <summary>
		/// Debug snapshot of the current run only; it stays null unless IsSnapshotRecordingEnabled
		/// is true when Process starts.
		/// </summary>
		private DebugSnapshot _snapshot;
		
		private readonly ArticleOptionFilter _articleOptionFilter;

		/// <summary>
		/// The empty action cache together with MappingMode.None makes the first Process call build
		/// the cache. The article option filter receives the graph given here.
		/// </summary>
		public ConditionedActionProcessor(IProductDefinitionGraph productDefinitionGraph, ILogger logger, IBaseProductService baseProductService)
		{
			ProductDefinitionGraph = productDefinitionGraph;
			_logger = logger;
			_baseProductService = baseProductService;
			_currentMappingMode = MappingMode.None;
			IsSnapshotRecordingEnabled = false;
			_articleOptionFilter = new ArticleOptionFilter(ProductDefinitionGraph, baseProductService);
		}

		public bool IsSnapshotRecordingEnabled { get; set; }

		public IProductDefinitionGraph ProductDefinitionGraph { get; private set; }

		/// <summary>
		/// Hands the ordered article identifiers, the current graph and this processor to a new
		/// SelectionRestorer.
		/// </summary>
		public void RestoreSelection(IEnumerable<string> orderedArticles)
		{
			SelectionRestorer selectionRestorer = new SelectionRestorer();
			selectionRestorer.RestoreSelection(orderedArticles, ProductDefinitionGraph, this);
		}

		/// <summary>
		/// Raised in ValidateAndExecuteConditionedAction for every evaluation with the condition
		/// result. It fires for false results too, and once per template instance index for
		/// templated actions.
		/// </summary>
		public event Action<ConditionedAction, bool> ConditionedActionEvaluated;

		/// <summary>
		/// Clears all current CountAssociations for ArticleOptionValues.
		/// </summary>
		private void ClearArticleOptionValueCountAssociations()
		{
			foreach (var articleOptionValueCountAssociation in _articleOptionValueCountAssociations)
			{
				var currentAssociation = ProductDefinitionGraph.GetArticleAssociation(articleOptionValueCountAssociation.Target as ArticleOptionValue);
				
				// Undoes the contribution of the previous run, floored at zero: an article
				// association Count of 5 with a tracked count of 3 becomes 2, and with a tracked
				// count of 7 it becomes 0.
				currentAssociation.Count -= articleOptionValueCountAssociation.Count;
				if (currentAssociation.Count < 0)
				{
					currentAssociation.Count = 0;
				}

				articleOptionValueCountAssociation.Count = 0;
			}

			// Process calls this before resetting to user or default values, so each run starts
			// without the article option value counts that earlier actions added.
			_articleOptionValueCountAssociations.Clear();
		}

		/// <summary>
		/// Runs after the actions in Process. For each cached action whose action operands refer to
		/// an article count association with Count above zero, it evaluates the condition again and
		/// zeroes that count where the condition is now false. It runs before
		/// HandleArticleAssociations, so zeroed per-instance values are the ones that get summed.
		/// </summary>
		private void ClearInvisibleCountAssociations()
		{
			var associationsToCheck = ProductDefinitionGraph.GetIdentifiableAssociations<CountAssociation>().
				Where(countAss => countAss.Count > 0 && countAss.Target is Article.Article).ToList();

			foreach (var cachedConditionedAction in _cachedConditionedActions)
			{
				CountAssociation associationToReset = null;
				foreach (CacheExpression actionExpression in cachedConditionedAction.ActionExpressions)
				{
					// The operands are cast to CountAssociation before looking them up in the list
					// of positive article counts.
					var cacheCountOperand = actionExpression.Operands.FirstOrDefault(operand => associationsToCheck.Contains((CountAssociation) operand.Operand));

					if (cacheCountOperand != null)
						associationToReset = cacheCountOperand.Operand;
					
					// Only the first matching association of an action is reset; later expressions
					// of the same action are not searched.
					if (associationToReset != null)
						break;
				}

				if (associationToReset == null)
					continue;

				int? templateCount = FindTemplateCountForConditionedAction(cachedConditionedAction);
						
				if (templateCount.HasValue)
				{
					for (int i = 0; i < templateCount; i++)
					{
						// Evaluated without debug info, so this check is not recorded in the
						// snapshot. A true condition leaves that instance's count in place.
						if (ValidateCondition(cachedConditionedAction.RootLogicalOperator, null, i))
							continue;

						var propertyKey = string.Format("{0}_{1}", ArticleTemplateCountName, i);

						// Only instances that already have a stored per-instance key are zeroed;
						// no new key is added here.
						if (associationToReset.Properties.ContainsKey(propertyKey))
							associationToReset.Properties[propertyKey] = "0";
					}
				}
				else
				{
					// Without a template count the association's Count itself is set to 0 when the
					// condition fails.
					if (!ValidateCondition(cachedConditionedAction.RootLogicalOperator))
						ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, associationToReset, "Count", 0, false);
				}
			}
		}

		/// <summary>
		/// Sets all non visible values to invisible value
		/// </summary>
		public void ClearInvisibleValues()
		{
			// The option nodes are copied into a list first, but the visibility filter is still
			// applied lazily per option, after the defaults of earlier options have been set.
			foreach (var option in ProductDefinitionGraph
				.Nodes.OfType<Option>()
				.ToList()
				.Where(option => !IsOptionVisible(option)))
			{
				ProcessorValueHelper.SetDefaultValue(ProductDefinitionGraph, option);
			}
		}

		private Expression ConditionExpressionToLinqExpression(
			CacheExpression cacheExpression, int? templateInstanceIndex)
		{
			// The first and last operand become left and right; with a single operand, as for
			// IsNull, both sides are the same value.
			Expression left = OperandToConstantExpression(cacheExpression.Operands.First(), templateInstanceIndex);
			Expression right = OperandToConstantExpression(cacheExpression.Operands.Last(), templateInstanceIndex);

			var conditionExpression = cacheExpression.Expression as ConditionExpression;
			if (null != conditionExpression)
				return CreateOperatorExpression(left, right, conditionExpression.Operator, conditionExpression);

			// Null is returned when the wrapped expression is not a ConditionExpression.
			return null;
		}

		/// <summary>
		/// Builds the boolean tree recursively: the operator's own conditions come first and nested
		/// operators follow in order. For example, And over conditions A and B with a nested Or
		/// over C and D yields A &amp;&amp; B &amp;&amp; (C || D). With no children the result is
		/// null, which ValidateCondition treats as true.
		/// </summary>
		private Expression ConditionExpressionsAsLinqExpression(
			CacheLogicalOperator logicalOperator, int? templateInstanceIndex, ConditionedActionDebugInfo caDebugInfo)
		{
			//iterate over all conditions and convert them into LinqExpressions, then  concat them with the logical operator
			var linqExpressions = new List<Expression>();

			foreach (var ce in logicalOperator.ConditionExpressions)
			{
				Expression linqExpression = ConditionExpressionToLinqExpression(ce, templateInstanceIndex);
				// Each condition is recorded in the debug snapshot when one exists.
				DebuggingHelper.RecordExpressionDebugInfo(_snapshot, linqExpression, ce.Expression, caDebugInfo);
				linqExpressions.Add(linqExpression);
			}

			IEnumerable<Expression> subExpressions =
				logicalOperator.LogicalOperators.Select(
					lo => ConditionExpressionsAsLinqExpression(lo, templateInstanceIndex, caDebugInfo));
			linqExpressions.AddRange(subExpressions);

			Expression resultExpression = null;
			foreach (Expression le in linqExpressions)
			{
				if (resultExpression == null)
				{
					// Not negates the first operand. Nand and Nor combine all operands first and
					// negate the combined result once.
					if (logicalOperator.LogicalOperator.Operator == LogicalOperators.Not)
					{
						resultExpression = Expression.Not(le);
					}
					else
					{
						resultExpression = le;
					}
				}
				else
				{
					resultExpression = GetExpressionByLogicalOperator(resultExpression, le, logicalOperator);
				}
			}

			// Nand over A and B gives !(A && B), and Nor gives !(A || B);
			// GetExpressionByLogicalOperator combines them like And and Or before this single
			// negation.
			if (resultExpression != null &&
			    (logicalOperator.LogicalOperator.Operator == LogicalOperators.Nand ||
			     logicalOperator.LogicalOperator.Operator == LogicalOperators.Nor))
			{
				resultExpression = Expression.Not(resultExpression);
			}

			return resultExpression;
		}

		/// <summary>
		/// Maps a compare operator onto an expression tree node. The constants carry the runtime
		/// type of their parsed values, and Expression.Equal, LessThan and the others throw when no
		/// operator exists for the two types, for example a double compared with a string.
		/// </summary>
		private Expression CreateOperatorExpression(Expression left, Expression right,
			CompareOperators expressionOperator, ConditionExpression conditionExpression)
		{
			switch (expressionOperator)
			{
				case CompareOperators.Equal:
					return Expression.Equal(left, right);
				case CompareOperators.GreaterThan:
					return Expression.GreaterThan(left, right);
				case CompareOperators.GreaterThanOrEqual:
					return Expression.GreaterThanOrEqual(left, right);
				// IsNull and IsNotNull ignore the right side and are decided right away, so they
				// yield a bool constant rather than a comparison node.
				case CompareOperators.IsNotNull:
					return Expression.Constant(!IsLinqExpressionNull(left));
				case CompareOperators.IsNull:
					return Expression.Constant(IsLinqExpressionNull(left));
				case CompareOperators.LessThan:
					return Expression.LessThan(left, right);
				case CompareOperators.LessThanOrEqual:
					return Expression.LessThanOrEqual(left, right);
				case CompareOperators.NotEqual:
					return Expression.NotEqual(left, right);
				// Reads the left constant as an MLFB string, looks up PropertyKey for it through
				// the base product service, and compares that value with the right side using
				// Comparator. Comparator may not be PropertyValue itself, because that would enter
				// this branch again.
				case CompareOperators.PropertyValue:
					if (conditionExpression.Comparator == null || string.IsNullOrEmpty(conditionExpression.PropertyKey))
						throw new InvalidOperationException(
							"conditionExpression.Comparator or conditionExpression.PropertyKey is null");
					if (conditionExpression.Comparator == CompareOperators.PropertyValue)
						throw new InvalidOperationException("Comparator cannot be 'PropertyValue'");

					var mlfb = (left as ConstantExpression)?.Value as string;
					left = GetPropertyValue(mlfb, conditionExpression.PropertyKey);
					return CreateOperatorExpression(left, right, conditionExpression.Comparator.Value,
						conditionExpression);
				default:
					throw new InvalidOperationException(expressionOperator.ToString());
			}
		}

		/// <summary>
		/// Yields a null constant when the MLFB is empty or the service returns a null value.
		/// Number-unit values become double constants; other values go through
		/// TryParseValueToDouble, and the constant's type follows the parsed result.
		/// </summary>
		private Expression GetPropertyValue(string mlfb, string propertyKey)
		{
			if (string.IsNullOrEmpty(mlfb))
				return Expression.Constant(null);

			ValueWithUnit propertyValue = _baseProductService.GetPropertyValueById(mlfb, propertyKey);

			if (propertyValue.IsNull)
				return Expression.Constant(null);

			if (propertyValue.Unit.IsNumberUnit())
				return Expression.Constant(propertyValue.AsDouble(), typeof (double));

			var parsedValue = DoubleValueHelper.TryParseValueToDouble(propertyValue.AsString());
			return Expression.Constant(parsedValue, parsedValue.GetType());
		}

		/// <summary>
		/// Writes one action expression. The right value is computed first, then the left operand
		/// object and its reflected property are resolved, and SetValue decides how the value is
		/// stored.
		/// </summary>
		private void ExecuteAction(CacheExpression expression, int? templateInstanceIndex,
							ActionExpressionChangeTracker changeTracker)
		{
			CacheOperand leftOperand = expression.Operands.First(op => op.Operand.Position == OperandPositions.Left);
			object rightValue = GetRightValue(expression, templateInstanceIndex);

			//Don't execute action on left side operands with the wrong index
			var templateInstanceIndexOperand = leftOperand.Operand as TemplateInstanceIndexOperand;
			// An operand pinned to a template instance only acts in that instance; an operand
			// pinned to index 1 is skipped when the loop runs with index 0 or 2.
			if (templateInstanceIndexOperand != null && templateInstanceIndexOperand.TemplateInstanceIndex != templateInstanceIndex)
				return;

			IGraphElement leftOperandObject = GetOperandObject(leftOperand.Operand, templateInstanceIndex);
			PropertyInfo leftProperty = leftOperandObject.GetType().GetProperty(leftOperand.Operand.Key);

			// Options are only changed when they are internal, already visible, or when the
			// property written is Visible. Options inside a template group structure are never
			// changed, as CanChangePropertyForOption shows.
			if (leftOperandObject is Option && !CanChangePropertyForOption((Option) leftOperandObject, leftProperty))
				return;

			SetValue(expression, templateInstanceIndex, leftOperand, leftOperandObject, rightValue, leftProperty,
				changeTracker);
		}

		/// <summary>
		/// One pass over the cached actions in their sorted order; nothing is repeated until values
		/// settle. A templated action runs once for each index from 0 up to its template count, and
		/// any other action runs once with the fixed index or with null.
		/// </summary>
		private void ExecuteConditionedActionsOnce()
		{
			DebuggingHelper.RecordLoopDebugInfo(_snapshot);

			foreach (var conditionedAction in _cachedConditionedActions)
			{
				var templateCount = FindTemplateCountForConditionedAction(conditionedAction);

				//force processor to fix index for templatehandling
				if (_fixTemplateInstanceIndex.HasValue && templateCount.HasValue)
				{
					// A fixed index from outside replaces the per-instance loop, so the action
					// runs only for that index.
					templateCount = null;
				}

				if (templateCount.HasValue)
				{
					// A template count of 0 runs the loop zero times, so the action is then not
					// evaluated at all.
					for (int i = 0; i < templateCount; i++)
					{
						ProtectedExecuteConditionedAction(conditionedAction, i);
					}
				}
				else
				{
					ProtectedExecuteConditionedAction(conditionedAction, _fixTemplateInstanceIndex);
				}
			}

            // After the pass the delivery elements are recorded in the debug snapshot when one
            // exists.
            DebuggingHelper.RecordDeliveryElementsDebugInfo(ProductDefinitionGraph, _snapshot);
        }

		/// <summary>
		/// Reverses an action's effect on a group before the actions run again: AdditionalType,
		/// ProductTypeInformations and Count are set back to the user or default value from
		/// ProcessorValueHelper. Any other left operand or property is left alone.
		/// </summary>
		private void ExecuteInverseActionForTemplatesAndAditionalType(CacheExpression expression, int? templateInstanceIndex = null)
		{
			CacheOperand leftOperand = expression.Operands.First(op => op.Operand.Position == OperandPositions.Left);
			IGraphElement leftOperandObject = GetOperandObjectForInverse(leftOperand.Operand, templateInstanceIndex);

			if (!(leftOperandObject is Group))
				return;

			PropertyInfo groupProperty = leftOperandObject.GetType().GetProperty(leftOperand.Operand.Key);

			var value = ProcessorValueHelper.GetDefaultOrUserValue(leftOperandObject, groupProperty, ProductDefinitionGraph);
			
			if (groupProperty.Name == "AdditionalType" || groupProperty.Name == "ProductTypeInformations")
			{
				ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, leftOperandObject, groupProperty.Name, value, false);
			}

			if (groupProperty.Name == "Count")
			{
				ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, leftOperandObject, groupProperty.Name, value, false);
				// Resetting Count also hides every clone this expression created. The clones stay
				// in the graph, and HandleExistingTemplateGroups makes them visible again if the
				// action sets the count once more.
				HandleTemplateGroupByInverseAction(expression);
			}
		}

		private void ExecuteInverseActionsForTemplatesAndAdditionalType()
		{
			foreach (var conditionedAction in _cachedConditionedActions)
			{
				// Picks the first referenced mapping key that is not a template group. When no
				// template mapping exists, FindKeysFromConditionedAction returns nothing and the
				// unindexed branch is taken.
				var templateObject = FindKeysFromConditionedAction(conditionedAction).FirstOrDefault(key => !(key is Group) || !((Group) key).Template);
				if (templateObject != null)
				{
					// Runs the inverse once per existing copy of that key, so every instance index
					// that was set before gets reset.
					for (int counter = 0; counter < _templateGroupsMappingList[templateObject].Count; counter++)
					{
						foreach (var cacheExpression in conditionedAction.ActionExpressions)
						{
							ExecuteInverseActionForTemplatesAndAditionalType(cacheExpression, counter);
						}
					}
				}
				else
				{
					foreach (var cacheExpression in conditionedAction.ActionExpressions)
					{
						ExecuteInverseActionForTemplatesAndAditionalType(cacheExpression);
					}
				}
			}
		}

		/// <summary>
		/// Nand and Nor join operands exactly like And and Or; ConditionExpressionsAsLinqExpression
		/// negates the joined result afterwards. All operands are constants computed before the
		/// tree is built, so the short-circuit of AndAlso and OrElse skips no operand lookups.
		/// </summary>
		private static Expression GetExpressionByLogicalOperator(Expression expression1, Expression expression2,
																 CacheLogicalOperator logicalOperator)
		{
			switch (logicalOperator.LogicalOperator.Operator)
			{
				case LogicalOperators.And:
					return Expression.AndAlso(expression1, expression2);
				case LogicalOperators.Or:
					return Expression.OrElse(expression1, expression2);
				case LogicalOperators.Nand:
					return Expression.AndAlso(expression1, expression2);
				case LogicalOperators.Nor:
					return Expression.OrElse(expression1, expression2);
				case LogicalOperators.Not:
					return Expression.Not(expression1);
				default:
					throw new InvalidOperationException(logicalOperator.LogicalOperator.Operator.ToString());
			}
		}

		/// <summary>
		/// MlfbModifier yields a modified MLFB string. Every other operator folds the right
		/// operands arithmetically and formats the result with the invariant culture, so Addition
		/// over 2, 3 and 4.5 gives "9.5".
		/// </summary>
		private object GetOperationValue(CacheExpression expression, List<CacheOperand> leftOperands, IEnumerable<CacheOperand> rightOperands, int? templateInstanceIndex)
		{
			var actionExpression = expression.Expression as ActionExpression;

			if (actionExpression?.Operator == ActionOperators.MlfbModifier)
			{
				return GetOperationValueAsString(actionExpression, leftOperands, rightOperands, templateInstanceIndex);
			}

			return GetOperationValueAsDouble(actionExpression, rightOperands, templateInstanceIndex).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Folds the values from left to right: the first value seeds the result and each later one
		/// is applied with the action's operator, so Substruction over 10, 3 and 2 gives 5.
		/// Division and modulo by zero follow double rules instead of throwing. An empty operand
		/// list gives 0.
		/// </summary>
		private double GetOperationValueAsDouble(ActionExpression actionExpression, IEnumerable<CacheOperand> rightOperands, int? templateInstanceIndex)
		{
			double? result = null;
			foreach (CacheOperand op in rightOperands)
			{
				var value = GetOperandValue(op.Operand, templateInstanceIndex);

				// Every operand must be numeric; a non-numeric value throws an ArithmeticException
				// that names the value and the operator.
				if (!DoubleValueHelper.IsDouble(value))
				{
					throw new ArithmeticException(string.Format("'{0}' is not a number and cannot be used in an {1} expression", value,
						(actionExpression != null ? actionExpression.GetOperator().ToString() : null) ?? string.Empty));
				}
				double parsedValue = DoubleValueHelper.ParseToDouble(value);

				if (result == null)
				{
					result = parsedValue;
					continue;
				}

				// Without an ActionExpression only the first value is kept.
				if (actionExpression == null)
					continue;

				switch (actionExpression.Operator)
				{
					case ActionOperators.Addition:
						result += parsedValue;
						break;
					case ActionOperators.Substruction:
						result -= parsedValue;
						break;
					case ActionOperators.Division:
						result /= parsedValue;
						break;
					case ActionOperators.Multiplication:
						result *= parsedValue;
						break;
					case ActionOperators.Modulo:
						result %= parsedValue;
						break;

					default:
						throw new NotSupportedException("Unsupported ActionExpression value.");
				}
			}
			return result.GetValueOrDefault();
		}

		private string GetOperationValueAsString(ActionExpression actionExpression, List<CacheOperand> leftOperands, IEnumerable<CacheOperand> rightOperands, int? templateInstanceIndex)
		{
			if (actionExpression.Operator == ActionOperators.MlfbModifier)
			{
				return GetValueForModifiedMlfb(leftOperands, rightOperands, templateInstanceIndex);
			}

			// Any other operator takes the constant value of the first right operand.
			return rightOperands.First().Operand.ConstantValue;
		}

		/// <summary>
		/// Requires exactly one left operand and two right operands. The helper decides which right
		/// operand is the index and which is the character. The index must be an integer below the
		/// length of the target article's Mlfb, and only the first character of the character
		/// operand is used, so "AB" contributes "A".
		/// </summary>
		private string GetValueForModifiedMlfb(List<CacheOperand> leftOperands, IEnumerable<CacheOperand> rightOperands, int? templateInstanceIndex)
		{
			if (leftOperands.Count != 1)
				throw new ArgumentException("Exactly one left operand required for MlfbModifier operator");

			List<Operand> operands = rightOperands.Select(cop => cop.Operand).ToList();
			if (operands.Count != 2)
				throw new ArgumentException("Exactly two arguments required for MlfbModifier operator");

			Operand mlfbIndexOperand = ConditionedActionHelper.GetMlfbSetterOperandForMlfbIndex(operands);
			object mlfbIndexValue = GetOperandValue(mlfbIndexOperand, templateInstanceIndex);
			if (!IntegerValueHelper.IsInteger(mlfbIndexValue))
				throw new ArgumentException("First operand for MlfbModifier operator must be an integer");

			Operand mlfbCharacterOperand = ConditionedActionHelper.GetMlfbSetterOperandForCharacter(operands);
			string mlfbCharacterValue = GetOperandValue(mlfbCharacterOperand, templateInstanceIndex) as string;
			if (string.IsNullOrEmpty(mlfbCharacterValue))
				throw new ArgumentException("Second operand for MlfbModifier operator must be a character");

			var target = leftOperands.First().Operand.Target as Article.Article;
			if (target == null)
				throw new ArgumentException("Left operand must be an Article for MlfbModifier operator");

			int mlfbIndex = IntegerValueHelper.ParseToInt(mlfbIndexValue);
			if (mlfbIndex >= target.Mlfb.Length)
				throw new IndexOutOfRangeException("Invalid index " + mlfbIndex + " for MLFB " + target.Mlfb);
			
			// The replacement is applied to the left operand's current value, while the range
			// check above used the target article's Mlfb. An empty current value yields an empty
			// string.
			var currentMlfb = GetOperandValue(leftOperands.First().Operand, templateInstanceIndex) as string;
			if (!string.IsNullOrEmpty(currentMlfb))
				return currentMlfb.Replace(mlfbIndex, mlfbCharacterValue.Substring(0, 1));
			return string.Empty;
		}

		/// <summary>
		/// Adds all Operands right right of the ActionExpression together and returns the result
		/// </summary>
		/// <param name="expression">The ActionExpression</param>
		/// <param name="templateInstanceIndex">Only used for templates. The instance number of the template.</param>
		/// <returns></returns>
		private object GetRightValue(CacheExpression expression, int? templateInstanceIndex)
		{
			object rightValue = null;
			var leftOperands = expression.Operands.Where(op => op.Operand.Position == OperandPositions.Left).ToList();
			var rightOperands = expression.Operands.Where(op => op.Operand.Position == OperandPositions.Right).ToList();

			if (rightOperands.Count == 1)
			{
				var pio = rightOperands.First().Operand as ProductInformationOperand;
				if(pio != null)
				{
					rightValue = GetProductInformationOperandValue(templateInstanceIndex, pio);
				}
				else
				{
					rightValue = GetOperandValue(rightOperands.First().Operand, templateInstanceIndex);
					rightValue = TryToApplyRoundOperator(rightValue, expression);
				}
			}
			else if (rightOperands.Count > 1)
			{
				rightValue = GetOperationValue(expression, leftOperands, rightOperands, templateInstanceIndex).ToString();
			}
			return rightValue;
		}

		/// <summary>
		/// Sums the incoming count associations on the target article option value and on every
		/// template copy of it. Returns 0 when the target is not an article option value.
		/// </summary>
		private int GetSumOfAllCounts(CacheOperand leftOperand)
		{
			var target = leftOperand.Operand.Target as ArticleOptionValue;

			if (target == null)
				return 0;

			var sum = GetSumOfCounts(target);

			if (!_templateGroupsMappingList.ContainsKey(target))
				return sum;

			var otherTargets = _templateGroupsMappingList[target].OfType<ArticleOptionValue>();

			sum += otherTargets.Sum(aov => GetSumOfCounts(aov));

			return sum;
		}

		private int GetSumOfCounts(ArticleOptionValue articleOptionValue)
		{
			// Only associations whose target is this value itself are counted.
			return
				ProductDefinitionGraph.GetIncomingAssociations<CountAssociation>(articleOptionValue).Where(
					association => association.Target as ArticleOptionValue == articleOptionValue).Sum(operand => operand.Count);
		}

		/// <summary>
		/// Handles the setting of the correct properties on ExecuteAction at the Article
		/// </summary>
		/// <param name="countAssociation"></param>
		/// <param name="value"></param>
		/// <param name="expression"></param>
		/// <param name="templateInstanceIndex"></param>
		/// <returns></returns>
		private object HandleArticleCountByExecuteAction(CountAssociation countAssociation, object value, CacheExpression expression, int? templateInstanceIndex)
		{
			if (countAssociation == null)
				return null;
			
			string countKey = string.Format("{0}_{1}", ArticleTemplateCountName, templateInstanceIndex);
			
			object oldValue = null;
			
			// Add TemplateCount if it does not exist (default value)
			if (countAssociation.Properties.ContainsKey(countKey))
			{
				oldValue = countAssociation.GetProperty(countKey);
				countAssociation.SetProperty(countKey, value.ToString());
			}
			else
			{
				countAssociation.Properties.Add(countKey, value.ToString());
			}

			if (!_articleCountExpressions.Contains(expression))
			{
				_articleCountExpressions.Add(expression);
			}

			return oldValue;
		}

		private void HandleTemplateGroupByInverseAction(CacheExpression expression)
		{
			// Hides every clone root group that this action expression created. Expressions that
			// are not action expressions, or that never created clones, are ignored.
			var ae = expression.Expression as ActionExpression;

			if (ae == null)
				return;

			if (!_rootGroupCache.ContainsKey(ae))
				return;

			foreach (var group in _rootGroupCache[ae])
			{
				ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, group, "Visible", false, false);
			}
		}

		/// <summary>
		/// At product family level the flag comes from the product definition; at any other level
		/// it comes from the selected product type.
		/// </summary>
		private static bool HaveToClearSubItems(IProductDefinitionGraph productDefinitionGraph)
		{
			if (productDefinitionGraph.ProductLevel == ProductLevels.ProductFamily)
			{
				if (productDefinitionGraph.GetProductDefinition().ClearSubItemsOnChange)
				{
					return true;
				}
			}
			else
			{
				if (productDefinitionGraph.GetSelectedProductType().ClearSubItemsOnChange)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only constant expressions can count as null here; any other expression kind is treated
		/// as not null.
		/// </summary>
		private static bool IsLinqExpressionNull(Expression left)
		{
			var constant = left as ConstantExpression;
			return constant != null && ProcessorValueHelper.IsValueNull(constant.Value);
		}

		private bool CanChangePropertyForOption(Option option, PropertyInfo property)
		{
			if (ProductDefinitionGraph.IsPartOfTemplateGroupStructure(option))
				return false;

			return option.Internal || property.Name == "Visible" || option.Visible;
		}

		/// <summary>
		/// Invisible operands take the invisible value from ProcessorValueHelper before the
		/// comparison. The constant's type is the runtime type of the parsed value, so both sides
		/// of a comparison must parse to compatible types.
		/// </summary>
		private Expression OperandToConstantExpression(CacheOperand caOperand, int? templateInstanceIndex)
		{
			object value = GetOperandValue(caOperand.Operand, templateInstanceIndex);
			if (!IsOperandObjectVisible(caOperand.Operand, templateInstanceIndex))
			{
				ProcessorValueHelper.SetValueToInvisibleValue(ref value, caOperand);
			}

			var parsedValue = DoubleValueHelper.TryParseValueToDouble(value);
			return Expression.Constant(parsedValue, parsedValue.GetType());
		}

		/// <summary>
		/// Evaluates all validated ConditionedActions in the correct order
		/// </summary>
		/// <param name="editedElement"></param>
		// can be performance intensive: called when the graph was changed
		public void Process(InputElement editedElement)
		{
			DebugSnapshot debug;
			Process(editedElement, out debug);
		}

		/// <summary>
		/// Evaluates all validated ConditionedActions in the correct order
		/// </summary>
		/// <param name="editedElement"></param>
		/// <param name="debugSnapshot">the snapshot for debug-purposes; null if SnapshotEnable==false</param>
		/// <param name="mappingMode">Standard Mode is Family or MappingSource</param>
		/// <param name="indexFromOutside">set index</param>
		// can be performance intensive: called when the graph was changed
		public void Process(InputElement editedElement, out DebugSnapshot debugSnapshot, MappingMode mappingMode = MappingMode.Family | MappingMode.MappingSource, int? indexFromOutside = null)
		{
			// When recording is on, the snapshot is keyed by the edited element, or by the first
			// root node when no element was edited.
			if (IsSnapshotRecordingEnabled)
				_snapshot = new DebugSnapshot((editedElement ?? ProductDefinitionGraph.RootNodes.First() as InputElement));

			_fixTemplateInstanceIndex = indexFromOutside;
			
			// The action cache is rebuilt only when the mode changes or the cache is empty. A
			// graph changed without calling Update or ResetCurrentMappingMode keeps the old cached
			// actions.
			if (_currentMappingMode != mappingMode || _cachedConditionedActions.Count == 0)
			{
				_cachedConditionedActions.Clear();
				_cachedConditionedActions.AddRange(GetConditionedActions(mappingMode));
				_currentMappingMode = mappingMode;
			}

			if (HaveToClearSubItems(ProductDefinitionGraph))
			{
				ProcessorValueHelper.SetDefaultValuesForGroupOfEditedElement(ProductDefinitionGraph, editedElement);
			}

			// Stale clones are dropped from the caches first, then the count contributions of the
			// last run are removed. After that all values go back to user or default, and the
			// inverse actions run before the actions run again.
			ClearTemplateObjectsCache();
			ClearArticleOptionValueCountAssociations();

			ResetToUserOrDefault();
			ExecuteInverseActionsForTemplatesAndAdditionalType();
			try
			{
				ExecuteConditionedActionsOnce();
				return;
			}
			catch (RecursiveConditionsException e)
			{
				_logger.Warning("Recursive Conditions Exception occurred:\n" + e.Message, this);
				// A recursion error is logged as a warning and raised again as a new exception
				// with the same message; the finally block still runs.
				throw new RecursiveConditionsException(e.Message);
			}
			finally
			{
				// Clean-up runs even after an exception: invisible option values and article
				// counts are cleared, per-instance counts are folded, and the fixed index is
				// cleared. The snapshot is handed out and reset, so the next run without recording
				// returns null.
				ClearInvisibleValues();
				ClearInvisibleCountAssociations();
				HandleArticleAssociations();
				_fixTemplateInstanceIndex = null;
				
				if (_snapshot != null)
				{
					_snapshot.TemplateGroupMappingDeepCopy(_templateGroupsMappingList);
				}

				debugSnapshot = _snapshot;
				_snapshot = null;
			}
		}

		/// <summary>
		/// Resets count associations, elements, articles and prices to their user or default values
		/// </summary>
		private void ResetToUserOrDefault()
		{
			ResetCountAssociations();
			ResetProductDefinitionElements();
			ResetArticles();
			ResetPrices();
		}

		private void ResetPrices()
		{
			// The current price is set back to the stored base price in cents.
			ProductDefinitionGraph
				.Nodes.OfType<Price>()
				.ForEach(price => { price.CurrentPriceCents = price.PriceCents; });
		}

		private void ResetArticles()
		{
			foreach (var article in ProductDefinitionGraph.Nodes.OfType<Article.Article>())
			{
				article.ResetToUserOrDefault();
			}
		}

		private void ResetProductDefinitionElements()
		{
			foreach (var option in ProductDefinitionGraph.Nodes.OfType<ProductDefinitionElement>())
			{
				option.ResetToUserOrDefault();
			}
		}

		private void ResetCountAssociations()
		{
			foreach (var countAssociation in ProductDefinitionGraph.Edges.OfType<CountAssociation>())
			{
				countAssociation.ResetToUserOrDefault();
			}
		}

		/// <summary>
		/// Wraps any exception with the conditioned action's name and inner message, keeps the
		/// original as the inner exception, and attaches the action.
		/// </summary>
		private void ProtectedExecuteConditionedAction(CacheConditionedAction conditionedAction, int? templateInstanceIndex = null)
		{
			try
			{
				ValidateAndExecuteConditionedAction(conditionedAction, templateInstanceIndex);
			}
			catch (Exception e)
			{
				throw new ConditionedActionProcessingException(string.Format("An error occurred while processing the following ConditionedAction:\n \"{0}\"\n\n\nInner Exception:\n {1}", conditionedAction.ConditionedAction.Name, e.Message), e, conditionedAction.ConditionedAction);
			}
		}

		/// <summary>
		/// This function decides where and what value should be written into the left operand's property
		/// </summary>
		/// <param name="expression">The current expression</param>
		/// <param name="templateInstanceIndex">The current template index</param>
		/// <param name="leftOperand">Left operand</param>
		/// <param name="leftOperandObject">The object from the Left operand</param>
		/// <param name="rightValue">The value what should be written into the left operand's property</param>
		/// <param name="leftProperty">The property what will be replaced with the value</param>
		/// <param name="changeTracker">Change collection</param>
		private void SetValue(CacheExpression expression, int? templateInstanceIndex, CacheOperand leftOperand,
							  IGraphElement leftOperandObject, object rightValue, PropertyInfo leftProperty,
							  ActionExpressionChangeTracker changeTracker)
		{
			var currentOperator = expression.Expression.GetOperator() as ActionOperators?;

			if (currentOperator == ActionOperators.FilterByProperty)
			{
				_articleOptionFilter.FilterByProperty(changeTracker, expression.Expression, (ArticleOption)leftOperandObject,
													  leftOperand.Operand.Key, rightValue);
				return;
			}

			if (currentOperator == ActionOperators.FilterByRegex)
			{
				_articleOptionFilter.FilterByRegex(changeTracker, expression.Expression, (ArticleOption)leftOperandObject,
													  leftOperand.Operand.Key, rightValue);
				return;
			}

			if (currentOperator == ActionOperators.ArticleHide)
			{
				_articleOptionFilter.HideByProperty(changeTracker, expression.Expression, (ArticleOption)leftOperandObject, rightValue);
				return;
			}

			if (currentOperator == ActionOperators.ArticleShow)
			{
				_articleOptionFilter.ShowByMlfb(changeTracker, (ArticleOption)leftOperandObject, rightValue);
				return;
			}
			
			// Handle Count for Articles by property "TemplateCount"
			if (leftOperandObject is ArticleOptionValue && leftOperand.Operand.Key == "Count")
			{
				SetValueForArticleOptionValue(leftOperand, (ArticleOptionValue)leftOperandObject, rightValue, changeTracker);
				return;
			}

			// if templateInstanceIndex is still null then we are in a root action
			if (leftOperand.Operand.Target is Article.Article && templateInstanceIndex >= 0
			    && leftOperandObject is CountAssociation)
			{
				SetCountForArticle(expression, templateInstanceIndex, leftOperandObject, rightValue, leftProperty, changeTracker);
			}
			else
			{
				SetValueForGenericProperty(expression, leftOperandObject, rightValue, leftProperty, changeTracker);
			}
		}

		private void SetValueForGenericProperty(CacheExpression expression, IGraphElement leftOperandObject, object rightValue, PropertyInfo leftProperty, ActionExpressionChangeTracker changeTracker)
		{
			// When the types differ and the property is not generic, the value goes through the
			// property type's converter as a string, so "3" becomes 3 for an int property. Generic
			// property types receive the value unchanged.
			if (leftProperty.PropertyType != rightValue.GetType() && !leftProperty.PropertyType.IsGenericType)
				rightValue =
					TypeDescriptor.GetConverter(
						leftProperty.PropertyType).ConvertFrom(rightValue.ToString());

			var oldLeftValue = leftProperty.GetValue(leftOperandObject, null).ToString();

			// The MappintItSelf flag of the current mode is passed on to SetBusinessObjectValue.
			bool isMappingSource = _currentMappingMode.HasFlag(MappingMode.MappintItSelf);
			ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, leftOperandObject, leftProperty.Name,
				rightValue, isMappingSource);

			var leftValue = leftProperty.GetValue(leftOperandObject, null).ToString();

			// If the Conditioned Action sets the CountAssociation of a Group to a value greater than 0 
			// the template have to be copied and added to the ProductGraph.
			var group = leftOperandObject as Group;
			// Setting a group's Count creates, adjusts or removes template instances through
			// CreateInstancesForTemplateGroup.
			if (group != null && leftProperty.Name == "Count")
			{
				CreateInstancesForTemplateGroup(group, expression.Expression as ActionExpression);
			}

			// Old and new values are recorded as strings, read back from the property after the
			// write.
			changeTracker.RegisterChange(leftOperandObject, leftProperty.Name, oldLeftValue, leftValue);
		}

		/// <summary>
		/// Stores the value for this template instance on the count association instead of changing
		/// Count, and records the change as strings, with null when the key is new.
		/// </summary>
		private void SetCountForArticle(CacheExpression expression, int? templateInstanceIndex, IGraphElement leftOperandObject, object rightValue, PropertyInfo leftProperty, ActionExpressionChangeTracker changeTracker)
		{
			var oldValue = HandleArticleCountByExecuteAction(leftOperandObject as CountAssociation, rightValue, expression, templateInstanceIndex);
			var newValue = rightValue != null ? rightValue.ToString() : null;
			var storedValue = oldValue != null ? oldValue.ToString() : null;
			changeTracker.RegisterChange(leftOperandObject, leftProperty.Name, storedValue, newValue);
		}

		/// <summary>
		/// Adds the change in summed counts to the article's association. For example, an
		/// association Count of 4, a sum of 2 that includes this operand's 1, and a new value of 3
		/// give a new sum of 4 and a delta of +2, so the association becomes 6. Equal values return
		/// early, and int.Parse throws on text such as "2.5".
		/// </summary>
		private void SetValueForArticleOptionValue(CacheOperand leftOperand, ArticleOptionValue articleOptionValue, object rightValue, ActionExpressionChangeTracker changeTracker)
		{
			var op = leftOperand.Operand;

			if (int.Parse(rightValue.ToString(), CultureInfo.InvariantCulture) == op.Count) {
				return;
			}

			var oldCount = GetSumOfAllCounts(leftOperand);

			op.Count = int.Parse(rightValue.ToString(), CultureInfo.InvariantCulture);

			// editor requires the features to be reverted
			if (!_currentMappingMode.HasFlag(MappingMode.MappintItSelf))
				_articleOptionValueCountAssociations.Add(op);

			var newCount = GetSumOfAllCounts(leftOperand);

			var association = ProductDefinitionGraph.GetArticleAssociation(articleOptionValue);

			var oldValue = association.Count.ToString(CultureInfo.InvariantCulture);
			association.Count += (newCount - oldCount);
			var val = association.Count.ToString(CultureInfo.InvariantCulture);
			changeTracker.RegisterChange(association, "Count", oldValue,
				val);
		}

		/// <summary>
		/// Only numeric values of action expressions are rounded, and the result is a double: 2.5
		/// gives 2 for RoundDown, 2 for RoundToNearest under Math.Round's default midpoint rounding
		/// to even, and 3 for RoundUp. Other operators return the value unchanged.
		/// </summary>
		private static object TryToApplyRoundOperator(object value, CacheExpression expression)
		{
			if(!(expression.Expression is ActionExpression) || !DoubleValueHelper.IsDouble(value))
				return value;

			double valueToRound = DoubleValueHelper.ParseToDouble(value);

			switch (((ActionExpression) expression.Expression).Operator)
			{
				case ActionOperators.RoundDown:
					return Math.Floor(valueToRound);

				case ActionOperators.RoundToNearest:
					return Math.Round(valueToRound);

				case ActionOperators.RoundUp:
					return Math.Ceiling(valueToRound);

				default:
					return value;
			}
		}

		/// <summary>
		/// If the graph is different to the actual one it will be replaced and the chache will be cleared.
		/// </summary>
		/// <param name="productDefinitionGraph"></param>
		public void Update(IProductDefinitionGraph productDefinitionGraph)
		{
			// The comparison is by reference. Only the action cache is cleared; template clones
			// and mappings are kept.
			if (ProductDefinitionGraph == productDefinitionGraph)
				return;

			ProductDefinitionGraph = productDefinitionGraph;
			_cachedConditionedActions.Clear();
		}

		/// <summary>
		/// Checks if a ConditionedAction can be executed and executes it
		/// </summary>
		/// <param name="conditionedAction"></param>
		/// <param name="templateInstanceIndex">Only used for templates</param>
		private void ValidateAndExecuteConditionedAction(CacheConditionedAction conditionedAction, int? templateInstanceIndex)
		{
			// Returns null debug info when no snapshot is being recorded.
			var caDebugInfo = DebuggingHelper.RecordConditionedActionDebugInfo(_snapshot, conditionedAction.ConditionedAction, templateInstanceIndex);

			bool isConditionValid = ValidateCondition(conditionedAction.RootLogicalOperator, caDebugInfo, templateInstanceIndex);

			if (ConditionedActionEvaluated != null)
			{
				ConditionedActionEvaluated(conditionedAction.ConditionedAction, isConditionValid);
			}

			if (!(isConditionValid && conditionedAction.ActionExpressions.Count > 0))
			{
				return;
			}

			// Expressions run by their Sorting value; OrderBy is stable, so equal values keep
			// their cached order. A single change tracker collects the changes of all expressions
			// of this action.
			var orderedActionExpressions = conditionedAction.ActionExpressions.OrderBy(actionExpression => actionExpression.Expression.Sorting);

			var changeTracker = new ActionExpressionChangeTracker();

			foreach (var expression in orderedActionExpressions)
			{
				ExecuteAction(expression, templateInstanceIndex, changeTracker);
			}

			bool didChangeValue = changeTracker.HasChanges();

			if (caDebugInfo != null)
			{
				caDebugInfo.WasExecuted = true;
				caDebugInfo.DidChangeValue = didChangeValue;
			}
		}

		/// <summary>
		/// Builds, compiles and invokes the condition tree on every call. An action without any
		/// conditions always counts as valid.
		/// </summary>
		private bool ValidateCondition(CacheLogicalOperator logicalOperator, ConditionedActionDebugInfo caDebugInfo = null, int? templateInstanceIndex = null)
		{
			var linqExpression = ConditionExpressionsAsLinqExpression(logicalOperator, templateInstanceIndex, caDebugInfo);

			if (linqExpression == null)
				return true;

			var expression = Expression.Lambda(linqExpression);
			var compiledExpression = expression.Compile();
			return (bool) compiledExpression.DynamicInvoke();
		}

		/// <summary>
		/// Clean up list with removed groups
		/// </summary>
		public void ClearTemplateObjectsCache()
		{
			var toRemove = new List<Tuple<InputElement, InputElement>>();
			foreach (var kvp in _templateGroupsMappingList)
			{
				foreach (var value in kvp.Value)
				{
					if (!ProductDefinitionGraph.ExistsNode(value))
					{
						toRemove.Add(new Tuple<InputElement, InputElement>(kvp.Key, value));
					}
				}
			}

			foreach (var remove in toRemove)
			{
				_templateGroupsMappingList[remove.Item1].Remove(remove.Item2);
				if (_templateGroupsMappingList[remove.Item1].Count == 0)
				{
					_templateGroupsMappingList.Remove(remove.Item1);
				}
			}

			var rootCacheToRemove = new List<KeyValuePair<ActionExpression, Group>>();
			foreach (var rootObjects in _rootGroupCache)
			{
				foreach (var roots in rootObjects.Value)
				{
					if (!ProductDefinitionGraph.ExistsNode(roots))
					{
						rootCacheToRemove.Add(new KeyValuePair<ActionExpression, Group>(rootObjects.Key, roots));
					}
				}
			}

			foreach (var remove in rootCacheToRemove)
			{
				_rootGroupCache[remove.Key].Remove(remove.Value);
				if (_rootGroupCache[remove.Key].Count == 0)
				{
					_rootGroupCache.Remove(remove.Key);
				}
			}
		}

		private bool CurrentMappingModeIsOfMode(MappingMode mappingMode)
		{
			return _currentMappingMode.HasFlag(mappingMode);
		}

		/// <summary>
		/// Whether template groups exist is checked once per rebuild, so groups that become
		/// templates later take effect only after the next rebuild.
		/// </summary>
		private IEnumerable<CacheConditionedAction> GetConditionedActions(MappingMode processorMappingMode)
		{
			bool hasTemplateGroups = ProductDefinitionGraph.GetInputElements<Group>().Any(g => g.Template);
			return
				ConditionedActionSortingHelper.Sort(ProductDefinitionGraph, processorMappingMode)
					.Select(
						conditionedAction =>
							new CacheConditionedAction(ProductDefinitionGraph, conditionedAction, hasTemplateGroups)).ToList();
		}

		/// <summary>
		/// Returns the copy at the given instance index, counting only copies whose group is
		/// visible unless invisible ones are requested. With copies at 0, 1 and 2, one of them
		/// hidden, index 2 is out of range, so the template element itself is returned, or in
		/// MappintItSelf mode the last visible copy. A null or negative index also returns the
		/// original.
		/// </summary>
		public IGraphElement GetCopiedObject(InputElement operandObject, bool returnInvisibleObjects, int? templateInstanceIndex)
		{
			if (templateInstanceIndex.HasValue &&
				templateInstanceIndex >= 0 && _templateGroupsMappingList.ContainsKey(operandObject))
			{
				var filteredCopies = GetFilteredOperandObjectCopies(operandObject, returnInvisibleObjects);

				if (filteredCopies.Count > templateInstanceIndex)
				{
					operandObject = filteredCopies[templateInstanceIndex.GetValueOrDefault()];
				}

				if (CurrentMappingModeIsOfMode(MappingMode.MappintItSelf))
				{
					if (filteredCopies.Count <= templateInstanceIndex && filteredCopies.Count > 0)
					{
						operandObject = filteredCopies[filteredCopies.Count - 1];
					}
				}
			}

			return operandObject;
		}

		/// <summary>
		/// Maps each copy to its template element and position, so the second copy of a key maps to
		/// that key with index 1.
		/// </summary>
		public Dictionary<IXNode, GraphElementInstanceId> GetCopiedElementToTemplateGroupElementIndexMap()
		{
			Dictionary<IXNode, GraphElementInstanceId> map = new Dictionary<IXNode, GraphElementInstanceId>();

			foreach (var templategroupElement in _templateGroupsMappingList)
			{
				var copiedNodesCount = 0;

				foreach (var templategroupElementCopy in templategroupElement.Value)
				{
					map[templategroupElementCopy] = new GraphElementInstanceId(templategroupElement.Key, copiedNodesCount);
					++copiedNodesCount;
				}
			}

			return map;
		}

		/// <summary>
		/// Keeps only copies whose copied template group is visible, in instance order; a copy
		/// without a group throws.
		/// </summary>
		private List<InputElement> GetFilteredOperandObjectCopies(InputElement operandObject, bool returnInvisibleObjects)
		{
			var copiedOperandObjects = _templateGroupsMappingList[operandObject];

			if (returnInvisibleObjects)
				return copiedOperandObjects;

			var filteredCopies = new List<InputElement>();

			foreach (var copiedOperandObject in copiedOperandObjects)
			{
				var copiedTemplateGroup = ProductDefinitionGraph.GetCopiedTemplateGroup(copiedOperandObject);

				if (copiedTemplateGroup == null)
					throw new NullReferenceException("A copied template group is always a part of a Group. Group can't be null.");

				if (copiedTemplateGroup.Visible)
					filteredCopies.Add(copiedOperandObject);
			}
			return filteredCopies;
		}

		/// <summary>
		/// Article operands resolve to the operand itself for Count, since it is the count
		/// association, and to the article otherwise. Objects that are not input elements are
		/// returned as they are. Input elements resolve to the visible copy for the instance index.
		/// </summary>
		private IGraphElement GetOperandObject(Operand operand, int? templateInstanceIndex)
		{
			if (operand.Target is Article.Article)
			{
				//if the operand root node is an article then return copied value as operand element (not operand.target)
				if (operand.Key == "Count")
				{
					return operand;
				}

				return operand.Target;
			}

			var result = operand.Target;
			if (!(result is InputElement))
				return result;

			int? internTemplateInstanceIndex = templateInstanceIndex;

			var templateInstanceIndexOperand = operand as TemplateInstanceIndexOperand;
			if (templateInstanceIndexOperand != null)
			{
				// A pinned operand may not disagree with an index fixed from outside; otherwise
				// its own index replaces the loop index.
				if (_fixTemplateInstanceIndex.HasValue && templateInstanceIndex != _fixTemplateInstanceIndex)
				{
					throw new ArgumentException("A conflict occurred when setting the index. The conflict is between the MappingIndex and the ConditionedActionIndex.");                                    
				}

				internTemplateInstanceIndex = (operand as TemplateInstanceIndexOperand).TemplateInstanceIndex;
			}

			return GetCopiedObject(result as InputElement, false, internTemplateInstanceIndex);
		}

		/// <summary>
		/// Resolves like GetOperandObject but includes invisible copies, because the inverse step
		/// must reach the groups it hid itself.
		/// </summary>
		private IGraphElement GetOperandObjectForInverse(Operand operand, int? templateInstanceIndex)
		{
			IGraphElement result = operand.Target;

			if (result is Article.Article)
			{
				result = operand;
			}
			else if (result is InputElement)
			{
				result = GetCopiedObject(result as InputElement, true, templateInstanceIndex);
			}

			return result;
		}

		/// <summary>
		/// Gets the operand object's value or the count of all articles filtered by the given MLFB's
		/// </summary>
		/// <param name="operand"></param>
		/// <param name="templateInstanceIndex"> </param>
		private object GetOperandValue(Operand operand, int? templateInstanceIndex)
		{
			var countArticlesOperand = operand as CountArticlesOperand;
			if (countArticlesOperand != null)
			{
				// The operand's constant value is used as the regular expression for article
				// MLFBs.
				var regex = new System.Text.RegularExpressions.Regex(operand.ConstantValue);
				var articleOption = GetOperandObject(operand, templateInstanceIndex) as ArticleOption;

				if (null == articleOption)
					throw new ArgumentException("A CountArticlesOperand must have an ArticleOption as Operand Object.");
			
				// Sums the counts of count associations that point at each matching ordered
				// article; when nothing matches, DefaultIfEmpty makes the sum 0.
				return
					ProductDefinitionGraph.GetOrderedArticles(articleOption)
						.Where(a => regex.IsMatch(a.Item1.Mlfb))
						.SelectMany(
							a => a.Item2.Edges.OfType<CountAssociation>().Where(e => e.Target as Article.Article == a.Item1).Select(e => e.Count))
						.DefaultIfEmpty()
						.Sum();
			}

			// An operand whose target is its own source is a constant and returns its constant
			// value.
			if (operand.Target == operand.Source)
			{
				return operand.ConstantValue;
			}

			IGraphElement graphElement = GetOperandObject(operand, templateInstanceIndex);

			var property = graphElement.GetType().GetProperty(operand.Key);

			if (null != property)
			{
				return property.GetValue(graphElement, null);
			}

			var listOptionBase = graphElement as ListOptionBase;
			// "Value.X" reads property X of the single selected list value; Substring(6) drops the
			// "Value." prefix. This only works for single selection with exactly one selected
			// value.
			if (operand.Key.StartsWith("Value.") && listOptionBase != null)
			{
				if (listOptionBase.IsSingleSelection() && listOptionBase.Value.ListValue.Count == 1)
				{
					return listOptionBase.Value.ListValue[0].GetProperty(operand.Key.Substring(6));
				}
			}

			// property is null, check if conditioned action ist still member
			var ca = ProductDefinitionGraph.GetConditionedAction((Model.ConditionedActions.Expression) operand.Source);
			throw new ConditionedActionProcessingException(string.Format("Could not get OperandValue for key {0}.", operand.Key), null, ca);
		}

		private object GetProductInformationOperandValue(int? templateInstanceIndex, ProductInformationOperand productInformationOperand)
		{
			// Returns a tuple of the operand value as an int, the AdditionalType, and the template
			// index when SetIndex is set; Convert.ToInt32 throws on text that is not an integer.
			int mlfbIndexValue = Convert.ToInt32(GetOperandValue(productInformationOperand, templateInstanceIndex).ToString());
			string retVal = productInformationOperand.AdditionalType;
			bool setIndex = productInformationOperand.SetIndex;
			int? additionalIndex = null;
			if (setIndex)
			{
				additionalIndex = templateInstanceIndex;
			}

			return new Tuple<int, string, int?>(mlfbIndexValue, retVal, additionalIndex);
		}

		/// <summary>
		/// Folds per-instance counts into Count, so Count 1 with "TemplateCount_0" = "2" and
		/// "TemplateCount_1" = "3" becomes 6. The keys are removed after the loop instead of during
		/// enumeration, and the expression list is emptied for the next run.
		/// </summary>
		private void HandleArticleAssociations()
		{
			foreach (var cacheExpression in _articleCountExpressions)
			{
				foreach (var operand in cacheExpression.Operands)
				{
					var keysToRemove = new List<string>();
					foreach (var propertyValue in operand.Operand.Properties)
					{
						if (propertyValue.Key.StartsWith(ArticleTemplateCountName))
						{
							var sum = operand.Operand.Count;
							var propertyCount = Convert.ToInt32(propertyValue.Value);
							sum = sum + propertyCount;
							operand.Operand.Count = sum;
							keysToRemove.Add(propertyValue.Key);
						}
					}
					foreach (var key in keysToRemove)
					{
						operand.Operand.Properties.Remove(key);
					}
				}
			}
			_articleCountExpressions.Clear();
		}

		/// <summary>
		/// Non-element objects, constant operands, operands without a target and internal options
		/// all count as visible; any other element must pass IsVisibleOrMapping.
		/// </summary>
		private bool IsOperandObjectVisible(Operand operand, int? templateInstanceIndex)
		{
			var element = GetOperandObject(operand, templateInstanceIndex) as ProductDefinitionElement;

			if (element == null)
				return true;

			if (operand.Target == operand.Source || operand.Target == null)
				return true;

			var option = element as Option;
			if (option != null && option.Internal)
				return true;
			return IsVisibleOrMapping(element);
		}

		/// <summary>
		/// Null counts as invisible and internal options count as visible.
		/// </summary>
		public bool IsOptionVisible(Option option)
		{
			if (option == null)
				return false;

			if (option.Internal)
				return true;

			return IsVisibleOrMapping(option);
		}

		/// <summary>
		/// At Mapping level every element counts as visible; otherwise the element and its parents
		/// must be visible.
		/// </summary>
		private bool IsVisibleOrMapping(ProductDefinitionElement option)
		{
			if (ProductDefinitionGraph.ProductLevel == ProductLevels.Mapping)
				return true;
			return ProductDefinitionGraphHelper.IsParentVisible(ProductDefinitionGraph, option) && option.Visible;
		}

		/// <summary>
		/// Attaches each clone's root to the template's parent group, merges it into the graph and
		/// updates the mapping. The clone is found again through the mapping and throws if missing,
		/// then is marked as no template, cached for this expression and registered as a sub group.
		/// Clearing Template stops CreateInstancesForTemplateGroup from cloning the clone.
		/// </summary>
		private void AddGroupSubGraphs(IEnumerable<IXGraph> subGraphs, Group currentGroup, ActionExpression actionExpression)
		{
			var parentGroup = ProductDefinitionGraph.GetParentGroup(currentGroup);
			foreach (var clonedGraph in subGraphs)
			{
				var clonedGraphFinal = clonedGraph;

				IXNode graphNewRootNode = clonedGraphFinal.RootNodes.FirstOrDefault();

				var association = new DefaultAssociation
				{
					Source = parentGroup,
					Target = graphNewRootNode
				};

				MergeTool.MergeAddLeftToRight(clonedGraphFinal, ProductDefinitionGraph, association);
				ConditionedActionHelper.UpdateTemplateGroupsMapping(ProductDefinitionGraph, clonedGraphFinal as ProductDefinitionGraph,
																	 _templateGroupsMappingList);

				var clonedGroup = _templateGroupsMappingList[currentGroup].ToList().FirstOrDefault(n => n.Equals(graphNewRootNode)) as Group;
				if (null == clonedGroup)
				{
					throw new NullReferenceException("clonedGroup is no Group");
				}

				clonedGroup.Template = false;

				UpdateRootGroupCache(actionExpression, clonedGroup);

				ProductDefinitionGraph.AddTemplateSubGroups(currentGroup, clonedGroup);
			}
		}

		/// <summary>
		/// Removes delta groups from the end; with 4 clones and a new count of 2, the fourth and
		/// then the third are removed. Each removal also drops the last copy from every list in the
		/// mapping and removes lists that become empty.
		/// </summary>
		private void ClearTemplateGroups(int delta, List<Group> templateGroups)
		{
			for (; delta != 0; delta--)
			{
				var lastTemplateGroup = templateGroups.Last();
				templateGroups.Remove(lastTemplateGroup);
				ProductDefinitionGraph.RemoveNode(lastTemplateGroup);
				var kvpsToRemove = new List<KeyValuePair<InputElement, List<InputElement>>>();
				foreach (var kvp in _templateGroupsMappingList)
				{
					if (kvp.Value.Count > 0)
					{
						kvp.Value.Remove(kvp.Value.Last());
						if (!kvp.Value.Any())
						{
							kvpsToRemove.Add(kvp);
						}
					}
				}
				foreach (var kvp in kvpsToRemove)
				{
					_templateGroupsMappingList.Remove(kvp.Key);
				}
			}
		}

		/// <summary>
		/// Builds a sub graph of the template group without template associations and clones it.
		/// Numbering continues from the clones this expression already made, so with 2 existing
		/// clones the next one is numbered 3.
		/// </summary>
		private void CopyTemplateGroupAsSubGraph(Group currentGroup, int groupCount, ActionExpression actionExpression)
		{
			var factory = new ProductDefinitionGraphFactory(ProductDefinitionGraph.ProductLevel);
			var copiesCount = 0;
			if (_rootGroupCache.ContainsKey(actionExpression))
			{
				copiesCount = _rootGroupCache[actionExpression].Count;
			}
			
			var subGraph = factory.CreateGraph();

			subGraph.AddObjectGraph(currentGroup, (AggregationType) ~0, edge => !(edge is TemplateAssociation));
			
			var clonedSubGraphs = CreateSubGraphsForTemplateGroupInstances(currentGroup, groupCount, copiesCount, factory, subGraph);
			
			AddGroupSubGraphs(clonedSubGraphs, currentGroup, actionExpression);
        }

		/// <summary>
		/// Only template groups are handled. Existing clones of this expression are adjusted to the
		/// new count; otherwise Count 0 removes the groups made from the template, a positive Count
		/// creates that many clones, and a negative Count does nothing.
		/// </summary>
		private void CreateInstancesForTemplateGroup(Group currentGroup, ActionExpression actionExpression)
		{
			if (currentGroup == null)
				return;

			if (!currentGroup.Template)
				return;
			
			if (_rootGroupCache.ContainsKey(actionExpression))
			{
				HandleExistingTemplateGroups(currentGroup, actionExpression);
				return;
			}

			if (currentGroup.Count == 0)
			{
				IEnumerable<Group> groupsFromTemplate = ProductDefinitionGraph.GetGroupsFromTemplate(currentGroup);
				ProductDefinitionGraph.RemoveNodes(groupsFromTemplate);
				return;
			}

			if (currentGroup.Count > 0)
			{
				CopyTemplateGroupAsSubGraph(currentGroup, currentGroup.Count, actionExpression);
			}
		}

		/// <summary>
		/// Creates one clone per requested instance. Each clone gets a prototype copy, loses its
		/// translated text elements, is cleared of its template flag, receives default values for
		/// the current mode, and is added to the mapping. Its groups are renamed with the running
		/// number and its user values are reset.
		/// </summary>
		private IEnumerable<IXGraph> CreateSubGraphsForTemplateGroupInstances(Group currentGroup, int groupCount, int copiesCount, ProductDefinitionGraphFactory factory, IXGraph subGraph)
		{
			var clonedSubGraphList = new List<IXGraph>();

			for (int i = 0; i < groupCount; i++)
			{
				// The counter is raised before use, so numbering starts at one above the number of
				// existing clones.
				++copiesCount;
				var copiedNodes = new Dictionary<IXNode, IXNode>();
				var clonedSubGraph = factory.CreateGraphFromPrototype(subGraph, copiedNodes, false);

				if (clonedSubGraph != null)
				{
					TranslatedTextElementHelper.RemoveTranslatedTextElementsInGraph(clonedSubGraph);

					// Only input elements are passed on to the template mapping.
					copiedNodes = copiedNodes.Where(kvp => kvp.Key is InputElement).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
					var clonedGroup = clonedSubGraph.RootNodes.FirstOrDefault() as Group;
					
					if (null != clonedGroup)
					{
						clonedGroup.Template = false;
					}

					ProcessorValueHelper.SetDefaultValues(clonedSubGraph as ProductDefinitionGraph, _currentMappingMode);
					ConditionedActionHelper.FillTemplateGroupsMapping(ProductDefinitionGraph, copiedNodes,
																	   _templateGroupsMappingList);
					UpdateTemplateGroupInstanceName(clonedGroup, currentGroup.Name, copiesCount);

					// Nested groups of the clone get the same number appended to their own names.
					foreach (var node in Search<IXGraph, IXNode, IXEdge>.BreathFirst.OutgoingNodes(clonedSubGraph, clonedGroup).Where(n => n is Group && n != clonedGroup))
					{
						var nodeGroup = node as Group;
						if (null != nodeGroup)
						{
							UpdateTemplateGroupInstanceName(nodeGroup, nodeGroup.Name, copiesCount);
						}
					}

					ResetUserValues(clonedSubGraph);
					clonedSubGraphList.Add(clonedSubGraph);
				}
			}
			return clonedSubGraphList;
		}

		/// <summary>
		/// Only bool, number and text options have their user value reset.
		/// </summary>
		private static void ResetUserValues(IXGraph clonedGraph)
		{
			foreach (var option in clonedGraph.Nodes.OfType<OptionBool>())
			{
				option.ResetUserValue();
			}

			foreach (var option in clonedGraph.Nodes.OfType<OptionNumber>())
			{
				option.ResetUserValue();
			}

			foreach (var option in clonedGraph.Nodes.OfType<OptionText>())
			{
				option.ResetUserValue();
			}
		}

		/// <summary>
		/// Flattens conditions depth first, with each operator's own conditions before those of its
		/// nested operators.
		/// </summary>
		private static IEnumerable<CacheExpression> FindConditionsFromLogicalOperator(CacheLogicalOperator lOperator)
		{
			var result = new List<CacheExpression>();
			result.AddRange(lOperator.ConditionExpressions);

			foreach (CacheLogicalOperator subLOperator in lOperator.LogicalOperators)
			{
				result.AddRange(FindConditionsFromLogicalOperator(subLOperator));
			}
			return result;
		}

		/// <summary>
		/// Collects the template mapping keys that any operand of the conditions or actions uses as
		/// source or target; duplicates can occur. Without any mapping the result is empty.
		/// </summary>
		private IEnumerable<InputElement> FindKeysFromConditionedAction(CacheConditionedAction conditionedAction)
		{
			var result = new List<InputElement>();

			if (!_templateGroupsMappingList.Any())
			{
				return result;
			}

			IEnumerable<CacheExpression> conditions = FindConditionsFromLogicalOperator(conditionedAction.RootLogicalOperator);
			List<CacheExpression> actions = conditionedAction.ActionExpressions;

			foreach (var cacheExpression in conditions)
			{
				result.AddRange(FindKeysFromExpression(cacheExpression));
			}

			foreach (var cacheExpression in actions)
			{
				result.AddRange(FindKeysFromExpression(cacheExpression));
			}
			return result;
		}

		private IEnumerable<InputElement> FindKeysFromExpression(CacheExpression expression)
		{
			var result = new List<InputElement>();
			var allOperands = expression.Operands.Select(op => op.Operand).ToList();
			IEnumerable<Operand> sourceOperands =
				allOperands.Where(
					op => op.Source is InputElement && _templateGroupsMappingList.ContainsKey(op.Source as InputElement));
			IEnumerable<Operand> targetOperands =
				allOperands.Where(
					op => op.Target is InputElement && _templateGroupsMappingList.ContainsKey(op.Target as InputElement));

			result.AddRange(sourceOperands.Select(operand => operand.Source as InputElement));
			result.AddRange(targetOperands.Select(operand => operand.Target as InputElement));

			return result;
		}

		/// <summary>
		/// The first non-null count from the conditions wins, even 0; from the actions only a
		/// positive count is taken. Without either the action is not templated.
		/// </summary>
		private static int? FindTemplateCountForConditionedAction(CacheConditionedAction conditionedAction)
		{
			foreach (var subLogOp in FindConditionsFromLogicalOperator(conditionedAction.RootLogicalOperator))
			{
				var count = subLogOp.TemplateCount;
				if (count != null)
				{
					return count;
				}
			}

			foreach (var subLogOp in conditionedAction.ActionExpressions)
			{
				var count = subLogOp.TemplateCount;
				if (count != null && count > 0)
				{
					return count;
				}
			}

			return null;
		}

		/// <summary>
		/// With 3 clones, Count 1 removes two clones and shows the one left; Count 5 shows all
		/// three and copies two more; an equal count just shows them. Showing is needed because the
		/// inverse step hid them.
		/// </summary>
		private void HandleExistingTemplateGroups(Group currentGroup, ActionExpression actionExpression)
		{
			var groups = _rootGroupCache[actionExpression];
			int delta = groups.Count - currentGroup.Count;
			if (delta > 0)
			{
				ClearTemplateGroups(delta, groups);
				foreach (var visible in groups)
				{
					ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, visible, "Visible", true, false);
				}
			}
			else if (delta < 0)
			{
				foreach (var visible in groups)
				{
					ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, visible, "Visible", true, false);
				}
				CopyTemplateGroupAsSubGraph(currentGroup, delta * -1, actionExpression);
			}
			else
			{
				foreach (var visible in groups)
				{
					ProcessorValueHelper.SetBusinessObjectValue(ProductDefinitionGraph, visible, "Visible", true, false);
				}
			}
		}

		/// <summary>
		/// Removes all clones that actions created from the graph, empties every cache and
		/// subtracts the tracked article option value counts.
		/// </summary>
		public void Reset()
		{
			// Remove all Clone Data
			foreach (var root in _rootGroupCache)
			{
				ProductDefinitionGraph.RemoveNodes(root.Value);
			}
			_articleCountExpressions.Clear();
			_cachedConditionedActions.Clear();
			_rootGroupCache.Clear();
			_templateGroupsMappingList.Clear();
			ClearArticleOptionValueCountAssociations();
		}

		/// <summary>
		/// Forces the next Process to rebuild the action cache.
		/// </summary>
		public void ResetCurrentMappingMode()
		{
			_currentMappingMode = MappingMode.None;
		}

		/// <summary>
		/// Appends the clone root to the expression's list, creating the list on first use.
		/// </summary>
		private void UpdateRootGroupCache(ActionExpression actionExpression, Group root)
		{
			if (_rootGroupCache.ContainsKey(actionExpression))
			{
				_rootGroupCache[actionExpression].Add(root);
			}
			else
			{
				var nodeList = new List<Group> {root};
				_rootGroupCache.Add(actionExpression, nodeList);
			}
		}

		/// <summary>
		/// Appends a fixed marker and the copy number to the given name, so "G" with 2 becomes
		/// "G#-;-#2".
		/// </summary>
		private static void UpdateTemplateGroupInstanceName(Group templateGroup, string currentGroupName, int copyCount)
		{
			templateGroup.Name = currentGroupName + "#-;-#" + copyCount;
		}
	}
}
