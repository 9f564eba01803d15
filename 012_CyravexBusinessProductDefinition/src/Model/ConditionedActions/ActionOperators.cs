/*
 * Names the operators an action expression can apply: assignment, arithmetic, rounding, Mlfb
 * modification, filtering, settings, and hiding or showing articles.
 */
namespace Cyravex.Business.ProductDefinition.Model.ConditionedActions
{
    /// <summary>
    /// Operators of an action expression.
    /// </summary>
    public enum ActionOperators
    {
        Assign,
        Addition,
        Substruction,
        Multiplication,
        Division,
        Modulo,
        Percentage,
        RoundUp,
        RoundDown,
        RoundToNearest,
        MlfbModifier,
        FilterByProperty,
        FilterByRegex,
        Setting,
        ArticleHide,
        ArticleShow
    }
}
