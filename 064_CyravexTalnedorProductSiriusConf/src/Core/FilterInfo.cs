/*
 * Describes one filter: the option list values it applies to, plus one or more compare entries.
 * The compare entries are materialized once into a list, which is then checked to decide whether
 * the filter forms a closed range.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Collections;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    internal class FilterInfo
    {
        /// <summary>
        /// Convenience overload that wraps a single operator and property key into a one-entry
        /// compare list.
        /// </summary>
        public FilterInfo(IEnumerable<OptionListValue> optionListValues, CompareOperators compareOperator, string propertyKey)
                : this(optionListValues, new[] { new CompareInfo(compareOperator, propertyKey) }.ToList())
        {
        }

        public FilterInfo(IEnumerable<OptionListValue> optionListValues, IEnumerable<CompareInfo> compareInfos)
        {
            OptionListValues = optionListValues;
            var infos = compareInfos.ToList();
            // A range needs exactly two entries, one >= and one <=. For example,
            // [GreaterThanOrEqual, LessThanOrEqual] gives true, while [GreaterThanOrEqual,
            // GreaterThanOrEqual] or any three-entry list gives false.
            IsRange = infos.Count == 2
                      && infos.Any(ci => ci.CompareOperator == CompareOperators.GreaterThanOrEqual)
                      && infos.Any(ci => ci.CompareOperator == CompareOperators.LessThanOrEqual);
            CompareInfos = infos;
        }

        public IEnumerable<CompareInfo> CompareInfos { get; }

        public bool IsRange { get; }

        public IEnumerable<OptionListValue> OptionListValues { get; }
    }
}
