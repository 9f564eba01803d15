using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;

namespace Cyravex.Business.ProductDefinition.Services
{
  /// <summary>
  /// Runs the filter operators of an action on an article option: each value stays visible only
  /// while the product property of its article passes the filter.
  /// </summary>
  internal class ArticleOptionFilter
  {
    private readonly IBaseProductService _baseProductService;
    private readonly IProductDefinitionGraph _graph;

    public ArticleOptionFilter(IProductDefinitionGraph graph, IBaseProductService baseProductService)
    {
      _graph = graph;
      _baseProductService = baseProductService;
    }

    /// <summary>
    /// Compares the property of each article with the value, using the expression's Comparator
    /// (Equal when none is set).
    /// </summary>
    public void FilterByProperty(ActionExpressionChangeTracker changeTracker, Expression expression, ArticleOption option,
      string propertyKey, object value)
    {
      var comparator = expression.Comparator ?? CompareOperators.Equal;
      foreach (var tuple in _graph.GetOrderedArticles(option))
      {
        var propertyValue = _baseProductService.GetPropertyValueById(tuple.Item1.Mlfb, propertyKey);
        SetVisible(changeTracker, tuple.Item2, new ProductDefinitionValueComparer(propertyValue, comparator, value).Result);
      }
    }

    /// <summary>
    /// Matches the property of each article against the value as a regular expression; a missing
    /// property never matches.
    /// </summary>
    public void FilterByRegex(ActionExpressionChangeTracker changeTracker, Expression expression, ArticleOption option,
      string propertyKey, object value)
    {
      var regex = new Regex(value.ToString());
      foreach (var tuple in _graph.GetOrderedArticles(option))
      {
        var propertyValue = _baseProductService.GetPropertyValueById(tuple.Item1.Mlfb, propertyKey);
        var matches = propertyValue != null && !propertyValue.IsNull && regex.IsMatch(propertyValue.AsString(CultureInfo.InvariantCulture));
        SetVisible(changeTracker, tuple.Item2, matches);
      }
    }

    /// <summary>
    /// Hides each article whose product property named by the expression's PropertyKey fails the
    /// comparison with the value (Equal when no Comparator is set). Articles that pass keep their
    /// visibility, so several of these actions narrow the list together.
    /// </summary>
    public void HideByProperty(ActionExpressionChangeTracker changeTracker, Expression expression, ArticleOption option, object value)
    {
      var comparator = expression.Comparator ?? CompareOperators.Equal;
      foreach (var tuple in _graph.GetOrderedArticles(option))
      {
        var propertyValue = _baseProductService.GetPropertyValueById(tuple.Item1.Mlfb, expression.PropertyKey);
        if (!new ProductDefinitionValueComparer(propertyValue, comparator, value).Result)
        {
          SetVisible(changeTracker, tuple.Item2, false);
        }
      }
    }

    /// <summary>
    /// Shows only the articles whose order number matches the value as a regular expression; the
    /// others are hidden.
    /// </summary>
    public void ShowByMlfb(ActionExpressionChangeTracker changeTracker, ArticleOption option, object value)
    {
      var regex = new Regex(value.ToString());
      foreach (var tuple in _graph.GetOrderedArticles(option).Where(tuple => !regex.IsMatch(tuple.Item1.Mlfb)))
      {
        SetVisible(changeTracker, tuple.Item2, false);
      }
    }

    private static void SetVisible(ActionExpressionChangeTracker changeTracker, ArticleOptionValue optionValue, bool visible)
    {
      var oldValue = optionValue.Visible.ToString();
      optionValue.Visible = visible;
      changeTracker.RegisterChange(optionValue, "Visible", oldValue, visible.ToString());
    }
  }
}
