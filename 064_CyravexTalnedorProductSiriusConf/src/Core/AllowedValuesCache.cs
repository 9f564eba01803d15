/*
 * Collects, for a given set of article numbers, the values those articles carry for each property
 * that the given filters test, so that filter options can be checked against what the articles
 * actually offer. The constructor first creates an empty set for each distinct property key
 * (single filters) or min/max key pair (range filters). It then queries the product service once
 * per article to fill them. ContainsRange looks up a range filter's key pair and reports whether
 * an option's min/max pair was among the collected values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.Services;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
	class AllowedValuesCache
	{
		public AllowedValuesCache(IBaseProductService productService, IEnumerable<string> mlfbs, IEnumerable<FilterInfo> filters)
		{
			// This must run first: the fill step asks only for the keys created here and indexes
			// the dictionaries directly, so a missing key would throw.
			InitializeDictionaries(filters);
			FillDictionaries(productService, mlfbs);
		}

		public Dictionary<string, HashSet<string>> SingleValues { get; } = new Dictionary<string, HashSet<string>>();

		private readonly Dictionary<Tuple<string, string>, HashSet<Tuple<object, object>>> _rangeValues = new Dictionary<Tuple<string, string>, HashSet<Tuple<object, object>>>();

		public bool ContainsRange(FilterInfo filter, OptionListValue optionListValue)
		{
			var min = optionListValue.GetProperty("OptionValueMin");
			var max = optionListValue.GetProperty("OptionValueMax");
			var valueTuple = Tuple.Create<object, object>(min, max);
			var rangeTuple = GetRangeKey(filter);
			// A filter that was not among the constructor's filters has no entry here, and the
			// indexer throws.
			return _rangeValues[rangeTuple].Contains(valueTuple);
		}

		private void FillDictionaries(IBaseProductService productService, IEnumerable<string> mlfbs)
		{
			// These key views stay valid while filling, because only the value sets change, not
			// the dictionaries' keys.
			var singleKeys = SingleValues.Keys;
			var rangeKeys = _rangeValues.Keys;

			foreach (var mlfb in mlfbs)
			{
				foreach (var singlePropertyResult in productService.GetPropertiesFromIdentifiables(new[] { mlfb }, singleKeys, true))
				{
					// The indexer expects every returned key to be one that was requested; the set
					// drops repeats, so two articles with equal values give one entry.
					SingleValues[singlePropertyResult.Key].Add(singlePropertyResult.Value.AsString());
				}

				foreach (var rangeTuple in rangeKeys)
				{
					var min = productService.GetPropertyValueById(mlfb, rangeTuple.Item1, true).AsString();
					var max = productService.GetPropertyValueById(mlfb, rangeTuple.Item2, true).AsString();
					var valueTuple = Tuple.Create<object, object>(min, max);

					_rangeValues[rangeTuple].Add(valueTuple);
				}
			}
		}

		private static Tuple<string, string> GetRangeKey(FilterInfo filterInfo)
		{
			// Throws if the filter lacks either operator; for example, >= on key A and <= on key B
			// gives the key pair (A, B).
			var minCompInfo = filterInfo.CompareInfos.First(ci => ci.CompareOperator == CompareOperators.GreaterThanOrEqual);
			var maxCompInfo = filterInfo.CompareInfos.First(ci => ci.CompareOperator == CompareOperators.LessThanOrEqual);
			return Tuple.Create(minCompInfo.PropertyKey, maxCompInfo.PropertyKey);
		}

		private void InitializeDictionaries(IEnumerable<FilterInfo> filters)
		{
			foreach (var filter in filters)
			{
				if (filter.IsRange)
				{
					var tuple = GetRangeKey(filter);
					if (!_rangeValues.ContainsKey(tuple))
					{
						_rangeValues.Add(tuple, new HashSet<Tuple<object, object>>());
					}
				}
				else
				{
					var key = filter.CompareInfos.First().PropertyKey;
					if (!SingleValues.ContainsKey(key))
					{
						SingleValues.Add(key, new HashSet<string>());
					}
				}
			}
		}
	}
}
