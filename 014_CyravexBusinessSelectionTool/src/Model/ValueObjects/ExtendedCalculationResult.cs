/*
 * Adds the related Article to a ValueWithUnit calculation result; the base constructor starts it
 * with status Complete.
 */
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
    public class ExtendedCalculationResult : CalculationResult
    {
        public ExtendedCalculationResult(ValueWithUnit value, Article article) : base(value)
        {
            Article = article;
        }

        public Article Article { get; }
    }
}
