/*
 * Drives a module-choosing step of a configuration wizard over a product definition graph held by
 * a configurator core. The constructor loads one group's options, fills the article option and
 * data-driven option lists, and builds filter conditioned actions. It then wires OnGraphEdited to
 * the core's GraphEdited event. Each edit re-runs a fixed pipeline: article visibility is narrowed
 * first, and the MLFBs still visible decide which filter values stay visible. Optional filters are
 * option lists created and removed at runtime from the selection in OptionalFilterKeys. Each
 * change ends by raising ModelChanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.AccessoryMatrix;
using Cyravex.Business.ProductDefinition.Model.Associations;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Business.Services;
using Cyravex.FrameworkExtension.Graph;
using Cyravex.Graph;
using Cyravex.Graph.Algorithms;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.ServiceLocation;

using Article = Cyravex.Business.ProductDefinition.Model.Article;
using Group = Cyravex.Business.ProductDefinition.Model.Structure.Group;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
	/// <summary>
	/// Article, option and filter nodes created here are added to Core.Graph. Visibility flags are
	/// mutated directly on graph elements, so the core and any view bound to it see the same state.
	/// </summary>
	public class ChooseModuleModel
	{
		#region Properties

		/// <summary>
		/// Null when the group has no list named "AccessoryGroupFilter". It is kept out of Options
		/// but still takes part in regex filtering.
		/// </summary>
		public OptionList AccessoryGroupFilter { get; private set; }

		public string AccessoryNcContactsPropertyKey { get; private set; }

		public string AccessoryNoContactsPropertyKey { get; private set; }

		public string AccessorySwitchersPropertyKey { get; private set; }

		/// <summary>
		/// The group's first ArticleOption. Filter actions point their left operand at its
		/// "Visible" property, and the filter recognisers match on that operand.
		/// </summary>
		public ArticleOption Articles { get; private set; }

		public ProductDefinitionConfiguratorCore Core { get; }

		public Group Group { get; private set; }

		public string MainModuleNcContactsPropertyKey { get; private set; }

		public string MainModuleNoContactsPropertyKey { get; private set; }

		public string MainModuleSwitchersPropertyKey { get; private set; }

		/// <summary>
		/// Set by OnGraphEdited: true when any of the three contact or switch counts of the
		/// selected article needs an auxiliary switch.
		/// </summary>
		public bool NeedsAuxiliarySwitch { get; private set; }

		public OptionNumber NumberNcContacts { get; private set; }

		public OptionNumber NumberNoContacts { get; private set; }

		public OptionNumber NumberSwitchers { get; private set; }

		/// <summary>
		/// Runtime filter lists, in the order of the selected OptionalFilterKeys values. Rebuilt
		/// only by RefreshOptionalFilters.
		/// </summary>
		public List<OptionList> OptionalFilters { get; } = new List<OptionList>();

		public OptionList OptionalFilterKeys { get; private set; }

		/// <summary>
		/// Group options ordered by Sorting, excluding OptionalFilterKeys, Articles and
		/// AccessoryGroupFilter.
		/// </summary>
		public IEnumerable<Option> Options { get; set; }

		#endregion

		#region Action events

		public event Action ModelChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Order matters: LoadOptions sets Group, Options and Articles, which every later step
		/// reads. Filters and dynamic options must exist before path values are applied and the
		/// core processes them.
		/// </summary>
		public ChooseModuleModel(Device device, IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValues, string groupName,
			Func<IProductDefinitionGraph, ArticleOptionValue, bool> isHidden, string accessoryGroupId, string mainModuleMlfb)
		{
			_productService = ServiceLocator.Current.GetInstance<IBaseProductService>();
			_mainModuleMlfb = mainModuleMlfb;
			var configurationWizardService = ServiceLocator.Current.GetInstance<IConfigurationWizardService>();
			var pairs = graphPathValues.ToList();
			Core = new ProductDefinitionConfiguratorCore(configurationWizardService, _productService, device, pairs);
			// New filter actions sort after every existing one. With sortings 3, 7 and 5 the first
			// new action gets 8; with no conditioned actions, DefaultIfEmpty(0) makes it 1.
			_nextConditionedActionSorting = Core.Graph.GetConditionedActions().Select(ca => ca.Sorting).DefaultIfEmpty(0).Max() + 1;
			LoadOptions(groupName);
			InitializeOpenerCloserData();
			HideArticlesAndFilters(isHidden);
			CreateDynamicOptions();
			RefreshOptionalFilters();
			// Path values were already given to the core's constructor. They are applied again
			// here after the dynamic and optional filter options have been added to the graph.
			Core.SetGraphPathValues(pairs);
			SetAccessoryGroup(accessoryGroupId);
			Core.Process();
			// Runs the filter pipeline once before subscribing, so the initial state is filtered
			// without waiting for an edit.
			OnGraphEdited();
			Core.GraphEdited += OnGraphEdited;
		}

		#endregion

		/// <summary>
		/// Adds to an existing conditioned action one ArticleHide expression comparing the article
		/// property propertyKey, using compareOperator, against the option's rhsPropertyName. Left
		/// operand is Articles.Visible. IsPropertyValueFilterAction recognises exactly this shape
		/// later.
		/// </summary>
		private void AddFilterAction(ConditionedAction conditionedAction, OptionList option, string propertyKey, CompareOperators compareOperator, string rhsPropertyName)
		{
			var comparatorActionExpression =
				ProductDefinitionFactory.CreateActionExpression(ActionOperators.ArticleHide);
			comparatorActionExpression.PropertyKey = propertyKey;
			comparatorActionExpression.Comparator = compareOperator;

			var lhsOpearnd = ProductDefinitionFactory.CreateOperand(OperandPositions.Left, Articles, "Visible",
							comparatorActionExpression);
			var rhsOpearnd = ProductDefinitionFactory.CreateOperand(OperandPositions.Right, option, rhsPropertyName,
							comparatorActionExpression);
			Core.Graph.AddActionExpressions(conditionedAction, comparatorActionExpression);
			Core.Graph.AddOperandsToExpression(lhsOpearnd, rhsOpearnd.Yield());
		}

		/// <summary>
		/// Fills an option list with the distinct non-null values of property key across the given
		/// articles. Numeric-unit values are ordered by the value itself before being turned into
		/// strings. All others are ordered as strings by the natural string comparer.
		/// </summary>
		private void AddOptionValues(IEnumerable<Article.Article> articles, OptionList option, string key)
		{
			var articleValues = articles.Select(a => _productService.GetPropertyValueById(a.Mlfb, key))
										.Where(vwu => !vwu.IsNull)
										.Distinct();

			IEnumerable<OptionListValue> values;
			if (_productService.GetUnit(key).IsNumberUnit())
			{
				values = from v in articleValues
						 orderby v
						 select v.AsString()
						 into v
						 select CreateOptionListValue(option, v);
				Core.Graph.AddOptionValues(option, values);
				return;
			}

			var articleValueStrings = articleValues
							  .Select(vwu => vwu.AsString());
			var comparer = new NaturalStringComparer();
			var optionListValues = articleValueStrings.OrderBy(v => v, comparer)
													.Select(v => CreateOptionListValue(option, v));
			Core.Graph.AddOptionValues(option, optionListValues);
		}

		/// <summary>
		/// Builds one value per distinct (min, max) pair of the two properties. Articles missing
		/// either bound are skipped, and the values are ordered by Min, then Max.
		/// </summary>
		private void AddRangeOptionValues(IEnumerable<Article.Article> articles, OptionList option, string keyMin, string keyMax)
		{
			var ranges = from t in articles
						 select new Range<ValueWithUnit>(_productService.GetPropertyValueById(t.Mlfb, keyMin),
														  _productService.GetPropertyValueById(t.Mlfb, keyMax))
						 into t
						 where !t.Min.IsNull && !t.Max.IsNull
						 select t;
			var values = from t in ranges.Distinct()
						 orderby t.Min, t.Max
						 select CreateRangeOptionListValue(option, t.Min, t.Max);
			Core.Graph.AddOptionValues(option, values);
		}

		/// <summary>
		/// Returns false with no selected article. An empty or missing count counts as 0 openers;
		/// otherwise the value must be an invariant-culture integer string, or Convert.ToInt32
		/// throws.
		/// </summary>
		private bool CalculateNeedsAuxiliarySwitch(string mlfb, string moduleKey, OptionNumber option)
		{
			if (mlfb == null)
			{
				return false;
			}

			var openers = string.IsNullOrEmpty((string)option?.Value)
								  ? 0
								  : Convert.ToInt32((string)option.Value, CultureInfo.InvariantCulture);

			return AuxiliarySwitchHelper.NeedsAuxiliarySwitch(_productService, mlfb, moduleKey, openers);
		}

		/// <summary>
		/// Main modules are listed only in the "MainArticleSelection" group; every other group
		/// lists accessories. Sorting is the index after ordering by the MLFB comparer, so the
		/// first article gets 0.
		/// </summary>
		private void CreateArticleOptionValues()
		{
			var articleType = Group.Name == "MainArticleSelection" ? ArticleTypes.MainModule : ArticleTypes.Accessory;
			var mlfbComparer = new SiriusMlfbComparer();
			var articleOptionValuesWithArticles =
				Core.Graph.GetArticles()
					.Where(a => a.ArticleType == articleType)
					.OrderBy(a => a.Mlfb, mlfbComparer)
					.Select(
						(a, i) =>
							{
								var articleOptionValue = new ArticleOptionValue(a.Mlfb)
									{ Sorting = i, Id = Articles.Id + a.Id };
								MakeVisible(articleOptionValue);
								return Tuple.Create(a, articleOptionValue);
							});
			Core.Graph.AddArticleOption(Articles, articleOptionValuesWithArticles.ToArray());
		}

		/// <summary>
		/// Creates the shared condition part of a filter. The action applies only while the
		/// option's Value is not null, so a filter with nothing selected hides nothing. Each call
		/// takes the next sorting number.
		/// </summary>
		private ConditionedAction CreateConditionPartOfFilter(OptionList option)
		{
			var ca = ProductDefinitionFactory.CreateConditionedAction(option.Id + "Filter");
			ca.MappingMode = MappingMode.Optional;
			ca.Sorting = _nextConditionedActionSorting;
			_nextConditionedActionSorting++;
			ca.ConditionedActionType = ConditionedActionType.Default;
			ca.DontExecute = false;
			var logicalOperator = ProductDefinitionFactory.CreateLogicalOperator(LogicalOperators.And);
			var comparatorConditionExpression =
				ProductDefinitionFactory.CreateConditionExpression(CompareOperators.IsNotNull);

			var lhsOperand = ProductDefinitionFactory.CreateOperand(OperandPositions.Left,
							option, "Value", comparatorConditionExpression);
			Core.Graph.AddConditionedAction(ca);
			Core.Graph.AddLogicalOperator(ca, logicalOperator);
			Core.Graph.AddExpressions(logicalOperator, comparatorConditionExpression);
			// The IsNotNull comparison needs only a left operand, so the right side is empty.
			Core.Graph.AddOperandsToExpression(lhsOperand, Enumerable.Empty<Operand>());
			return ca;
		}

		/// <summary>
		/// Dynamic lists are those linked to Articles by DynamicOptionListAssociation edges. A
		/// single source property gives an equality filter. A min/max pair gives a range filter
		/// whose values read "min..max". Values come from all articles, hidden ones included.
		/// </summary>
		private void CreateDynamicOptions()
		{
			var optionListAssociations = Articles.Edges.OfType<DynamicOptionListAssociation>().ToList();
			var allArticles = GetAllArticles().ToList();
			foreach (var optionListAssociation in optionListAssociations)
			{
				var optionList = optionListAssociation.Source as OptionList;
				if (null == optionList)
				{
					continue;
				}

				if (String.IsNullOrEmpty(optionListAssociation.OptionValueSourceMax))
				{
					var propertySource = optionListAssociation.OptionValueSourceMin;
					AddOptionValues(allArticles, optionList, propertySource);
					CreateFilterConditionedAction(optionList, propertySource);
				}
				else
				{
					var propertySourceMin = optionListAssociation.OptionValueSourceMin;
					var propertySourceMax = optionListAssociation.OptionValueSourceMax;
					AddRangeOptionValues(allArticles, optionList, propertySourceMin, propertySourceMax);
					CreateFilterConditionedAction(optionList, propertySourceMin, propertySourceMax);
				}
				SetDefaultValue(optionListAssociation, optionList);
			}

			// Clears the processor cache so the newly added nodes and actions are seen by later
			// processing.
			Core.ResetProcessorCache();
		}

		/// <summary>
		/// Range filter. An article stays only if its keyMin property is at most the selected
		/// value's OptionValueMin and its keyMax property is at least its OptionValueMax. Both
		/// actions share one condition.
		/// </summary>
		private void CreateFilterConditionedAction(OptionList option, string keyMin, string keyMax)
		{
			var conditionedAction = CreateConditionPartOfFilter(option);

			AddFilterAction(conditionedAction, option, keyMin, CompareOperators.LessThanOrEqual,
							GetRangeFilterPropertyKey("OptionValueMin"));

			AddFilterAction(conditionedAction, option, keyMax, CompareOperators.GreaterThanOrEqual,
							GetRangeFilterPropertyKey("OptionValueMax"));
		}

		private void CreateFilterConditionedAction(OptionList option, string propertyKey)
		{
			var conditionedAction = CreateConditionPartOfFilter(option);

			AddFilterAction(conditionedAction, option, propertyKey, CompareOperators.Equal, "Value");
		}

		/// <summary>
		/// The new list's Id is Group.Id + the selected key's Id, matching GetOptionalFilterId. Its
		/// values come from the property named by the key value's Name.
		/// </summary>
		private OptionList CreateOptionalFilterOption(OptionListValue selectedFilter)
		{
			var option = ProductDefinitionFactory.CreateOptionList(selectedFilter.Name);
			option.Id = GetOptionalFilterId(selectedFilter);
			option.Name = selectedFilter.Name;
			option.TextId = selectedFilter.TextId;
			MakeVisible(option);
			Core.Graph.AddOptions(Group, option);
			var articles = GetAllArticles();
			AddOptionValues(articles, option, selectedFilter.Name);
			return option;
		}

		/// <summary>
		/// Only the Id has braces stripped; Name, TextId and Value keep the raw text. Example:
		/// option Id "{opt}" with value "{x}" gives Id "optx".
		/// </summary>
		private static OptionListValue CreateOptionListValue(OptionList option, string value)
		{
			var optionId = TrimCurlyBrackets(option.Id);
			var trimmedValue = TrimCurlyBrackets(value);
			var optionListValue = new OptionListValue(optionId + value) { Id = optionId + trimmedValue, Name = value, TextId = value, Value = value };
			optionListValue.SetProperty("TechnicalOptionValueKey", true);
			MakeVisible(optionListValue);
			return optionListValue;
		}

		private static OptionListValue CreateRangeOptionListValue(OptionList option, ValueWithUnit valueMin, ValueWithUnit valueMax)
		{
			var optionId = TrimCurlyBrackets(option.Id);
			// Example: min 2 and max 5 give "2..5". The bounds are also stored as OptionValueMin
			// and OptionValueMax, which range filter operands read.
			var value = $"{valueMin.AsString()}..{valueMax.AsString()}";
			var trimmedValue = TrimCurlyBrackets(value);

			var optionListValue = new OptionListValue(option.Id + value) { Id = optionId + trimmedValue, Name = value, Value = value };
			optionListValue.SetProperty("OptionValueMin", valueMin.AsString());
			optionListValue.SetProperty("OptionValueMax", valueMax.AsString());
			optionListValue.SetProperty("TechnicalOptionValueKey", true);
			MakeVisible(optionListValue);
			return optionListValue;
		}

		/// <summary>
		/// Runs only for the main article group, and only when both contact options, their values
		/// and both property keys are present.
		/// </summary>
		private void FilterByClosersOpeners()
		{
			if (Group.Name != "MainArticleSelection")
			{
				return;
			}

			if (null == NumberNoContacts || null == NumberNcContacts)
			{
				return;
			}

			if (String.IsNullOrEmpty((string)NumberNoContacts.Value) || String.IsNullOrEmpty((string)NumberNcContacts.Value))
			{
				return;
			}

			var propertyKeyNoContacts = MainModuleNoContactsPropertyKey;
			var propertyKeyNcContacts = MainModuleNcContactsPropertyKey;
			if (propertyKeyNoContacts == null || propertyKeyNcContacts == null)
			{
				return;
			}

			var needsNoContacts = Convert.ToInt32((string)NumberNoContacts.Value, CultureInfo.InvariantCulture);
			var needsNcContacts = Convert.ToInt32((string)NumberNcContacts.Value, CultureInfo.InvariantCulture);

			var articleOptionValues = Core.Graph.GetOrderedArticles(Articles);
			foreach (var articleOptionValue in articleOptionValues)
			{
				var article = articleOptionValue.Item1;
				var aov = articleOptionValue.Item2;
				var numberNoContacts = UnitHelper.GetNumericValue(_productService, propertyKeyNoContacts, article.Mlfb);
				var numberNcContacts = UnitHelper.GetNumericValue(_productService, propertyKeyNcContacts, article.Mlfb);

				// Hides articles whose total contacts fall more than 4 short of the requested
				// total. Example: 3 NO plus 2 NC requested is 5. An article with 0 NO and 0 NC is
				// 5 short and is hidden; one with 1 NO is 4 short and stays.
				if (needsNoContacts + needsNcContacts - (numberNoContacts + numberNcContacts) > 4)
				{
					aov.Visible = false;
				}
			}
		}

		/// <summary>
		/// Without a main module MLFB nothing is matched. Otherwise every article whose MLFB fails
		/// the combined accessory regex for that main module is hidden. This pass only hides and
		/// never re-shows.
		/// </summary>
		private void FilterByMatrix()
		{
			if (_mainModuleMlfb == null)
			{
				return;
			}

			var regex = AccessoryMatrixHelper.GetCombinedAccessoryRegex(Core.Graph, _mainModuleMlfb);
			var articleOptionValues = Core.Graph.GetOrderedArticles(Articles);
			foreach (var articleOptionValue in articleOptionValues)
			{
				var a = articleOptionValue.Item1;
				var aov = articleOptionValue.Item2;

				if (!regex.IsMatch(a.Mlfb))
				{
					aov.Visible = false;
				}
			}
		}

		/// <summary>
		/// For visible lists fed by ArticleMappingContainer nodes, each value gets a regex from its
		/// accessory mappings for the main module. The value is hidden when no still-visible MLFB
		/// matches it.
		/// </summary>
		private void FilterMatrixFilters(List<string> mlfbs)
		{
			if (_mainModuleMlfb == null)
			{
				return;
			}

			var optionLists = Options.OfType<OptionList>().Where(option => option.Visible);
			foreach (var optionList in optionLists)
			{
				var articleMappingContainers = optionList.GetIncomingEdges().Select(e => e.Source).OfType<ArticleMappingContainer>().ToList();
				if (articleMappingContainers.Any())
				{
					foreach (var optionListValue in GetOptionListValues(optionList))
					{
						var accessoryMappings =
							articleMappingContainers.SelectMany(
								m =>
								AccessoryMatrixHelper.GetAccessoryMappings(Core.Graph, _mainModuleMlfb, m, optionListValue.Name));
						var regex = AccessoryMatrixHelper.GetCombinedAccessoryRegex(accessoryMappings);
						if (!mlfbs.Any(mlfb => regex.IsMatch(mlfb)))
						{
							optionListValue.Visible = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks every value of the visible lists plus AccessoryGroupFilter. A value with regex
		/// (ArticleShow) actions is hidden when none of the visible MLFBs match its pattern. Values
		/// without such actions are left unchanged.
		/// </summary>
		private void FilterRegexFilters(IList<string> visibleMlfbs)
		{
			var optionLists = Options.OfType<OptionList>().Where(option => option.Visible);
			if (null != AccessoryGroupFilter)
			{
				optionLists = optionLists.Concat(AccessoryGroupFilter);
			}
			foreach (var option in optionLists.SelectMany(GetOptionListValues))
			{
				var filterActions = GetRegexFilterActions(option).ToList();
				if (filterActions.Any())
				{
					var regex = GetFilterRegex(filterActions);
					if (!visibleMlfbs.Any(mlfb => regex.IsMatch(mlfb)))
					{
						option.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// The cache collects, from the visible MLFBs, the property values the filters can still
		/// match. ShouldHide then decides each value against it.
		/// </summary>
		private void FilterSimpleFilters(IEnumerable<string> visibleMlfbs)
		{
			var filters = GetPropertyFilters().ToList();

			if (filters.Count == 0)
			{
				return;
			}

			var cache = new AllowedValuesCache(_productService, visibleMlfbs, filters);

			foreach (var optionListValue in filters.SelectMany(filter => filter.OptionListValues.Where(optionListValue => ShouldHide(filter, cache, optionListValue))))
			{
				optionListValue.Visible = false;
			}
		}

		/// <summary>
		/// Articles reached from Articles through its option values, whatever their visibility.
		/// </summary>
		private IEnumerable<Article.Article> GetAllArticles()
		{
			return
			Articles.Edges.Select(e => e.Target)
					.OfType<ArticleOptionValue>()
					.SelectMany(aov => aov.Edges.Select(e => e.Target).OfType<Article.Article>());
		}

		/// <summary>
		/// Walks incoming edges depth-first from the node and keeps every ConditionedAction
		/// reached, so actions that refer to the node through operands and expressions are found.
		/// </summary>
		private IEnumerable<ConditionedAction> GetConditionedActions(IXNode node)
		{
			return Search<IXGraph, IXNode, IXEdge>.DepthFirst.IncomingNodes(Core.Graph, node).OfType<ConditionedAction>();
		}

		/// <summary>
		/// The article property key used by the list's equality or range filter. First throws when
		/// the list has no such filter, so callers need a list built by
		/// CreateFilterConditionedAction or an equivalent action.
		/// </summary>
		private string GetFilterKey(OptionList optionList)
		{
			var conditionedAction = GetConditionedActions(optionList).First(ca => IsSimpleFilterConditionedAction(ca, optionList));
			var conditionedActionExpressions = Core.Graph.GetActionExpressions(conditionedAction).First(a => IsPropertyValueFilterAction(a, optionList));
			var filterKey = conditionedActionExpressions.PropertyKey;
			return filterKey;
		}

		/// <summary>
		/// Uses only the first action's first right operand as the pattern; other actions are not
		/// combined.
		/// </summary>
		private Regex GetFilterRegex(IEnumerable<ActionExpression> filterActions)
		{
			return new Regex(filterActions.Select(fa => Core.Graph.GetOperands(fa, OperandPositions.Right).First())
								.Select(GetOperandValue).First());
		}

		public string GetGraphPathValues()
		{
			var serializer = new GraphPathSerializer();
			var graphPathValues = Core.GetGraphPathValues();
			return serializer.Serialize(graphPathValues);
		}

		/// <summary>
		/// Lazy iterator in the order of selectedFilters. Ids not yet present get a new list and
		/// filter action; all others reuse the entry in OptionalFilters. Callers must materialise
		/// it before clearing OptionalFilters.
		/// </summary>
		private IEnumerable<OptionList> GetNewFilters(IEnumerable<string> existingIds, IEnumerable<string> newIds, IEnumerable<OptionListValue> selectedFilters)
		{
			var idsToAdd = new HashSet<string>(newIds.Except(existingIds));
			foreach (var filter in selectedFilters)
			{
				var id = GetOptionalFilterId(filter);
				if (idsToAdd.Contains(id))
				{
					var newFilter = CreateOptionalFilterOption(filter);
					CreateFilterConditionedAction(newFilter, filter.Name);
					yield return newFilter;
				}
				else
				{
					yield return OptionalFilters.First(of => of.Id == id);
				}
			}
		}

		private static string GetOperandValue(Operand operand)
		{
			// An operand whose target is its own source holds a constant. Otherwise the property
			// named by Key is read from the target by reflection and formatted in the invariant
			// culture.
			if (operand.Target == operand.Source)
			{
				return operand.ConstantValue;
			}

			return
				Convert.ToString(
					operand.Target.GetType().GetProperty(operand.Key).GetValue(operand.Target, null), CultureInfo.InvariantCulture);
		}

		private string GetOptionalFilterId(OptionListValue selectedFilter)
		{
			return Group.Id + selectedFilter.Id;
		}

		private static IEnumerable<OptionListValue> GetOptionListValues(OptionList optionList)
		{
			return optionList.Edges.Select(e => e.Target).OfType<OptionListValue>();
		}

		/// <summary>
		/// Collects equality and range filters from the visible lists. Where no action conditions
		/// on the list itself, it falls back to per-value IsNotNull actions. A list with such an
		/// action but no matching value filter contributes nothing. Optional filters are always
		/// added as equality filters.
		/// </summary>
		private IEnumerable<FilterInfo> GetPropertyFilters()
		{
			var optionLists = Options.OfType<OptionList>().Where(ol => ol.Visible);
			foreach (var optionList in optionLists)
			{
				var conditionedAction = GetConditionedActions(optionList).FirstOrDefault(ca => UsesAsFilter(ca, optionList));
				if (null == conditionedAction)
				{
					foreach (var filterInfo in GetFilterInfosForOptionListValues(optionList))
					{
						yield return filterInfo;
					}
					continue;
				}
				var actionExpressions =
					Core.Graph.GetActionExpressions(conditionedAction)
						.Where(a => IsPropertyValueFilterAction(a, optionList))
						.ToList();
				if (actionExpressions.Any())
				{
					var compareInfos = actionExpressions.Where(a => a.Comparator.HasValue)
															.Select(a => new CompareInfo(a.Comparator.Value, a.PropertyKey));
					var optionListValues = GetOptionListValues(optionList);
					yield return new FilterInfo(optionListValues, compareInfos);
				}
			}

			foreach (var optionalFilter in OptionalFilters)
			{
				var filterKey = GetFilterKey(optionalFilter);

				yield return new FilterInfo(GetOptionListValues(optionalFilter), CompareOperators.Equal, filterKey);
			}
		}

		/// <summary>
		/// Each value gets its own FilterInfo, so one value is hidden when no visible article has
		/// the property its action tests.
		/// </summary>
		private IEnumerable<FilterInfo> GetFilterInfosForOptionListValues(OptionList optionList)
		{
			foreach (var optionListValue in GetOptionListValues(optionList))
			{
				var conditionedAction = GetConditionedActions(optionListValue).FirstOrDefault(ca => UsesAsFilter(ca, optionListValue));
				if (null == conditionedAction)
				{
					continue;
				}
				var actionExpression = Core.Graph.GetActionExpressions(conditionedAction).FirstOrDefault(IsPropertyNotNullFilterAction);
				if (actionExpression?.Comparator == null)
				{
					continue;
				}
				var optionListValues = optionListValue.Yield();
				var filterInfo = new FilterInfo(optionListValues, actionExpression.Comparator.Value, actionExpression.PropertyKey);
				yield return filterInfo;
			}
		}

		/// <summary>
		/// Example: "OptionValueMin" becomes "Value.OptionValueMin".
		/// </summary>
		private static string GetRangeFilterPropertyKey(string key)
		{
			return "Value." + key;
		}

		private IEnumerable<ActionExpression> GetRegexFilterActions(OptionListValue optionListValue)
		{
			// Regex actions come from every conditioned action above the value whose condition
			// tests that value as its left operand.
			return GetConditionedActions(optionListValue).SelectMany(ca => GetRegexFilterActions(ca, optionListValue));
		}

		private IEnumerable<ActionExpression> GetRegexFilterActions(ConditionedAction conditionedAction, OptionListValue optionListValue)
		{
			if (!Core.Graph.GetConditionExpressions(conditionedAction).Any(c => HasAsLeftOperand(c, optionListValue)))
			{
				return Enumerable.Empty<ActionExpression>();
			}
			return Core.Graph.GetActionExpressions(conditionedAction).Where(IsRegexFilterAction);
		}

		/// <summary>
		/// The article behind the first selected option value, or null when nothing is selected. A
		/// selected value without an Article edge throws.
		/// </summary>
		public Article.Article GetSelectedArticle()
		{
			return
				Articles.Value.ListValue.Select(
					aov => aov.Edges.Select(e => e.Target).OfType<Article.Article>().First()).FirstOrDefault();
		}

		private IEnumerable<Article.Article> GetVisibleArticles()
		{
			// Articles whose option value is currently Visible, which differs from GetAllArticles.
			return from aov in Articles.Edges.Select(e => e.Target).OfType<ArticleOptionValue>() where aov.Visible from Article.Article b in aov.Edges.Select(e => e.Target).OfType<Article.Article>() select b;
		}

		/// <summary>
		/// Compares by reference: true only when a left operand targets this exact element.
		/// </summary>
		private bool HasAsLeftOperand(ConditionExpression conditionExpression, ProductDefinitionElement target)
		{
			return Core.Graph.GetOperands(conditionExpression, OperandPositions.Left)
						.Any(op => op.Target as ProductDefinitionElement == target);
		}

		/// <summary>
		/// True when the expression has an operand on that side pointing at the element's property
		/// of that name.
		/// </summary>
		private bool HasOperandWithProperties<T>(ActionExpression actionExpression, OperandPositions position, T target, string key) where T : ProductDefinitionElement
		{
			return Core.Graph.GetOperands(actionExpression, position).Any(op => op.Target as T == target && op.Key == key);
		}

		/// <summary>
		/// Articles the callback rejects lose default visibility. Among the filter keys, a key
		/// keeps default visibility only if its property tells the visible articles apart. Example:
		/// with 3 visible MLFBs, a property present on 2 (missing values) or with 2 distinct values
		/// stays; one equal on all 3 is hidden.
		/// </summary>
		private void HideArticlesAndFilters(Func<IProductDefinitionGraph, ArticleOptionValue, bool> isHidden)
		{
			foreach (var articleOptionValue in Articles.Edges.Select(e => e.Target).OfType<ArticleOptionValue>().Where(articleOptionValue => isHidden(Core.Graph, articleOptionValue)))
			{
				articleOptionValue.DefaultVisible = false;
			}
			var mlfbs = GetVisibleArticles().Select(a => a.Mlfb).ToList();
			var articleProperties = OptionalFilterKeys.Edges.Select(e => e.Target).OfType<OptionListValue>();
			var properties = _productService.GetPropertiesFromIdentifiables(mlfbs, Enumerable.Empty<string>())
											.Where(p => !p.Value.IsNull);
			var propertiesToHide = new HashSet<string>();
			foreach (var property in properties.GroupBy(p => p.Key))
			{
				var hasMissingValues = property.Count() != mlfbs.Count;
				var hasDifferentValuePlusNull =
					property.Select(p => p.Value).Distinct().Count() > 1;
				if (hasMissingValues || hasDifferentValuePlusNull)
				{
					propertiesToHide.Add(property.Key);
				}
			}

			foreach (var property in articleProperties)
			{
				var propertyKey = property.Name;
				if (!propertiesToHide.Contains(propertyKey))
				{
					property.DefaultVisible = false;
				}
			}
		}

		/// <summary>
		/// The six keys are read from group properties and stay null when absent, which turns off
		/// the checks that need them. The count options are found by fixed Name; the last match
		/// wins.
		/// </summary>
		private void InitializeOpenerCloserData()
		{
			MainModuleNoContactsPropertyKey = Group.GetProperty("ModuleClosersKey") as string;
			MainModuleNcContactsPropertyKey = Group.GetProperty("ModuleOpenersKey") as string;
			MainModuleSwitchersPropertyKey = Group.GetProperty("ModuleSwitchersKey") as string;
			AccessoryNoContactsPropertyKey = Group.GetProperty("AccessoryClosersKey") as string;
			AccessoryNcContactsPropertyKey = Group.GetProperty("AccessoryOpenersKey") as string;
			AccessorySwitchersPropertyKey = Group.GetProperty("AccessorySwitchersKey") as string;

			foreach (var option in Options)
			{
				if (option.Name == "NumberNOContacts")
				{
					NumberNoContacts = option as OptionNumber;
				}
				else if (option.Name == "NumberNCContacts")
				{
					NumberNcContacts = option as OptionNumber;
				}
				else if (option.Name == "NumberSwitchers")
				{
					NumberSwitchers = option as OptionNumber;
				}
			}
		}

		/// <summary>
		/// Matches the per-value filter shape: ArticleHide, a property key, left operand
		/// Articles.Visible, and comparator IsNotNull.
		/// </summary>
		private bool IsPropertyNotNullFilterAction(ActionExpression actionExpression)
		{
			if (actionExpression.Operator != ActionOperators.ArticleHide)
			{
				return false;
			}

			if (actionExpression.PropertyKey == null)
			{
				return false;
			}

			if (!HasOperandWithProperties<ArticleOption>(actionExpression, OperandPositions.Left, Articles, "Visible"))
			{
				return false;
			}

			if (actionExpression.Comparator != CompareOperators.IsNotNull)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Matches the action shapes AddFilterAction builds. Equal needs right operand "Value",
		/// less-than forms need "Value.OptionValueMin", greater-than forms "Value.OptionValueMax",
		/// all pointing at rightOperandTarget. Any other comparator is rejected.
		/// </summary>
		private bool IsPropertyValueFilterAction(ActionExpression actionExpression, OptionList rightOperandTarget)
		{
			if (actionExpression.Operator != ActionOperators.ArticleHide)
			{
				return false;
			}

			if (actionExpression.PropertyKey == null)
			{
				return false;
			}

			if (actionExpression.Comparator == null)
			{
				return false;
			}

			switch (actionExpression.Comparator)
			{
				case CompareOperators.Equal:
					if (!HasOperandWithProperties<OptionList>(actionExpression, OperandPositions.Right, rightOperandTarget, "Value"))
					{
						return false;
					}
					break;
				case CompareOperators.LessThan:
				case CompareOperators.LessThanOrEqual:
					if (!HasOperandWithProperties<OptionList>(actionExpression, OperandPositions.Right, rightOperandTarget, GetRangeFilterPropertyKey("OptionValueMin")))
					{
						return false;
					}
					break;
				case CompareOperators.GreaterThan:
				case CompareOperators.GreaterThanOrEqual:
					if (!HasOperandWithProperties<OptionList>(actionExpression, OperandPositions.Right, rightOperandTarget, GetRangeFilterPropertyKey("OptionValueMax")))
					{
						return false;
					}
					break;
				default:
					return false;
			}

			if (!HasOperandWithProperties<ArticleOption>(actionExpression, OperandPositions.Left, Articles, "Visible"))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Any ArticleShow action whose left operand is Articles.Visible counts as a regex filter.
		/// </summary>
		private bool IsRegexFilterAction(ActionExpression actionExpression)
		{
			if (actionExpression.Operator != ActionOperators.ArticleShow)
			{
				return false;
			}

			if (!HasOperandWithProperties<ArticleOption>(actionExpression, OperandPositions.Left, Articles, "Visible"))
			{
				return false;
			}
			return true;
		}

		private bool IsSimpleFilterConditionedAction(ConditionedAction conditionedAction, OptionList optionList)
		{
			if (!Core.Graph.GetConditionExpressions(conditionedAction).Any(c => HasAsLeftOperand(c, optionList)))
			{
				return false;
			}
			return Core.Graph.GetActionExpressions(conditionedAction).Any(a => IsPropertyValueFilterAction(a, optionList));
		}

		/// <summary>
		/// First throws when the group, the "OptionalFilterKeys" list or an ArticleOption is
		/// missing, so a group must have all three. Article option values are created before
		/// Options is narrowed.
		/// </summary>
		private void LoadOptions(string groupName)
		{
			Group = Core.Graph.GetInputElements<Group>().First(g => g.Name == groupName);
			var groupOptions = Group.Edges.Select(e => e.Target).ToList();

			var options = groupOptions.OfType<Option>().OrderBy(option => option.Sorting);
			OptionalFilterKeys = options.OfType<OptionList>().First(list => list.Name == "OptionalFilterKeys");
			AccessoryGroupFilter = options.OfType<OptionList>().FirstOrDefault(list => list.Name == "AccessoryGroupFilter");
			Articles = groupOptions.OfType<ArticleOption>().First();
			CreateArticleOptionValues();
			Options = options.Where(
				option => option != OptionalFilterKeys && option != Articles && option != AccessoryGroupFilter).ToList();
		}

		/// <summary>
		/// Sets both default and current visibility and activity, so the element starts shown and
		/// usable.
		/// </summary>
		private static void MakeVisible(ProductDefinitionElement element)
		{
			element.DefaultVisible = true;
			element.Visible = true;
			element.DefaultActive = true;
			element.Active = true;
		}

		/// <summary>
		/// Event notifications are held back while visibility changes and the previous flag is
		/// restored afterwards. Article filters run before the MLFB snapshot, since option value
		/// filters depend on which articles survived.
		/// </summary>
		public void OnGraphEdited()
		{
			var raise = Core.Graph.RaiseAggregatesObjectChanged;
			Core.Graph.RaiseAggregatesObjectChanged = false;
			FilterByClosersOpeners();
			FilterByMatrix();
			var mlfbs = GetVisibleArticles().Select(a => a.Mlfb).ToList();
			FilterSimpleFilters(mlfbs);
			FilterRegexFilters(mlfbs);
			FilterMatrixFilters(mlfbs);
			Core.Graph.RaiseAggregatesObjectChanged = raise;

			var selectedArticleMlfb = GetSelectedArticle()?.Mlfb;
			// Closers, then openers, then switchers; the first that needs an auxiliary switch
			// decides.
			if (CalculateNeedsAuxiliarySwitch(selectedArticleMlfb, MainModuleNoContactsPropertyKey, NumberNoContacts))
			{
				NeedsAuxiliarySwitch = true;
			}
			else if (CalculateNeedsAuxiliarySwitch(selectedArticleMlfb, MainModuleNcContactsPropertyKey, NumberNcContacts))
			{
				NeedsAuxiliarySwitch = true;
			}
			else if (CalculateNeedsAuxiliarySwitch(selectedArticleMlfb, MainModuleSwitchersPropertyKey, NumberSwitchers))
			{
				NeedsAuxiliarySwitch = true;
			}
			else
			{
				NeedsAuxiliarySwitch = false;
			}
			ModelChanged?.Invoke();
		}

		/// <summary>
		/// Compares the ordered id lists, so a reorder alone also rebuilds the list. Deselected
		/// filters and their actions are removed before new ones are created. Only simple filters
		/// are rerun afterwards.
		/// </summary>
		public void RefreshOptionalFilters()
		{
			var optionalFilterValues =
				OptionalFilterKeys.Value.ListValue.OfType<OptionListValue>().OrderBy(olv => olv.Sorting);
			var existingOptions = OptionalFilters.Select(of => of.Id).ToList();
			var newOptions = optionalFilterValues.Select(GetOptionalFilterId).ToList();
			if (existingOptions.SequenceEqual(newOptions))
			{
				return;
			}
			RemoveFilters(existingOptions, newOptions);

			// ToList runs the lazy GetNewFilters before Clear; otherwise reused filters would be
			// looked up in an emptied list.
			var filters = GetNewFilters(existingOptions, newOptions, optionalFilterValues).ToList();
			OptionalFilters.Clear();
			OptionalFilters.AddRange(filters);
			Core.ResetProcessorCache();
			var mlfbs = GetVisibleArticles().Select(a => a.Mlfb);
			FilterSimpleFilters(mlfbs);
		}

		/// <summary>
		/// Conditioned actions are removed first because they are found by walking incoming edges
		/// from the filter nodes, which must still be in the graph when the lazy query runs.
		/// </summary>
		private void RemoveFilters(IEnumerable<string> existingIds, IEnumerable<string> newIds)
		{
			var idsToRemove = new HashSet<string>(existingIds.Except(newIds));
			var filtersToRemove = OptionalFilters.Where(of => idsToRemove.Contains(of.Id)).ToList();
			var conditionedActionsToRemove = filtersToRemove.SelectMany(GetConditionedActions);
			Core.Graph.RemoveNodes(conditionedActionsToRemove);
			Core.Graph.RemoveNodes(filtersToRemove);
		}

		/// <summary>
		/// No-op when the group has no accessory filter. A non-null id must match a value Id or
		/// First throws; null clears the selection.
		/// </summary>
		public void SetAccessoryGroup(string accessoryGroupId)
		{
			if (null == AccessoryGroupFilter)
			{
				return;
			}
			if (accessoryGroupId != null)
			{
				var node =
				AccessoryGroupFilter.Edges.Select(e => e.Target).OfType<OptionValue>().First(v => v.Id == accessoryGroupId);
				Core.SetOptionValueSelection(AccessoryGroupFilter, node);
			}
			else
			{
				Core.ClearSelection(AccessoryGroupFilter);
			}
		}

		/// <summary>
		/// Makes the main module's own value of the filter's property the default for the named
		/// list, then reprocesses. Returns silently when there is no main module, no such list, no
		/// property value or no value with that Name.
		/// </summary>
		public void SetDefaultSelectionFromMainModuleProperty(string filterOptionName)
		{
			if (_mainModuleMlfb == null)
			{
				return;
			}

			var optionList = Core.Graph.Nodes.OfType<OptionList>().FirstOrDefault(n => n.Name == filterOptionName);
			if (null == optionList)
			{
				return;
			}

			var filterKey = GetFilterKey(optionList);

			var prop = _productService.GetPropertyValueById(_mainModuleMlfb, filterKey);
			if (prop.IsNull)
			{
				return;
			}

			var defaultValue = GetOptionListValues(optionList).FirstOrDefault(v => v.Name == prop.AsString());
			if (null == defaultValue)
			{
				return;
			}

			SetDefaultValue(optionList, defaultValue);
			Core.Process();
		}

		/// <summary>
		/// Matches the association's default against either Name or Value; an empty default or no
		/// match changes nothing.
		/// </summary>
		private static void SetDefaultValue(DynamicOptionListAssociation edge, OptionList option)
		{
			if (string.IsNullOrEmpty(edge.DefaultValue))
			{
				return;
			}

			var defaultValue = GetOptionListValues(option).FirstOrDefault(v => v.Name == edge.DefaultValue || v.Value == edge.DefaultValue);
			if (null == defaultValue)
			{
				return;
			}

			SetDefaultValue(option, defaultValue);
		}

		/// <summary>
		/// Every default association of the list is reset, so only those pointing at defaultValue
		/// remain default.
		/// </summary>
		private static void SetDefaultValue(OptionList option, OptionListValue defaultValue)
		{
			foreach (var defaultAssociation in option.GetOutgoingEdges().OfType<DefaultAssociation>())
			{
				defaultAssociation.IsDefault = defaultAssociation.Target as OptionListValue == defaultValue;
			}
		}

		/// <summary>
		/// A range filter hides values whose range the cache lacks. Equal hides values absent from
		/// the allowed set for the key; IsNotNull hides when that set is empty. Other comparators
		/// are not checked in the loop.
		/// </summary>
		private static bool ShouldHide(FilterInfo filter, AllowedValuesCache cache,
			OptionListValue optionListValue)
		{
			if (filter.IsRange && !cache.ContainsRange(filter, optionListValue))
			{
				return true;
			}

			foreach (var compareInfo in filter.CompareInfos)
			{
				var propertyKey = compareInfo.PropertyKey;
				var compareOperator = compareInfo.CompareOperator;
				if (compareOperator == CompareOperators.Equal)
				{
					if (!cache.SingleValues[propertyKey].Contains(optionListValue.Value))
					{
						return true;
					}
				}
				if (compareOperator == CompareOperators.IsNotNull)
				{
					if (!cache.SingleValues[propertyKey].Any())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Removes braces anywhere, not just at the ends: "{a}b}" becomes "ab". Null stays null.
		/// </summary>
		private static string TrimCurlyBrackets(string stringToTrim)
		{
			return stringToTrim?.Replace("{", string.Empty).Replace("}", string.Empty);
		}

		/// <summary>
		/// True when any condition of the action tests this exact element as its left operand.
		/// </summary>
		private bool UsesAsFilter(ConditionedAction conditionedAction, ProductDefinitionElement productDefinitionElement)
		{
			return Core.Graph.GetConditionExpressions(conditionedAction).Any(c => HasAsLeftOperand(c, productDefinitionElement));
		}

		/// <summary>
		/// Next Sorting for filter actions created here; starts after the graph's highest sorting
		/// and grows by one per filter.
		/// </summary>
		private int _nextConditionedActionSorting;
		/// <summary>
		/// Null turns off matrix filtering and main module defaults.
		/// </summary>
		private readonly string _mainModuleMlfb;
		private readonly IBaseProductService _productService;
	}
}
