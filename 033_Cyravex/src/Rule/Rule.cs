/*
 * Base rule: When clears the previous run's violations, conformities and when-results and returns
 * true, and Then only checks that a fact locator is assigned. The name defaults to the runtime
 * type's full name. That name is what the engine uses to reject duplicate rules and to find a rule
 * by type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Cyravex.Rule
{
	[DebuggerDisplay("Name={Name}")]
	public class Rule : IRule
	{		

		public IList<RuleConstraintViolation> ConstraintViolations { get; } = new List<RuleConstraintViolation>();

		public IList<RuleConformity> Conformities { get; } = new List<RuleConformity>();

		protected IList<IWhenResult> WhenResults { get; } = new List<IWhenResult>();

		public Rule()
		{
			Name = GetType().FullName;
		}

		public void Clear()
		{
			ConstraintViolations.Clear();
			WhenResults.Clear();
			Conformities.Clear();
		}

		public IFactLocator FactLocator { get; set; }

		public IEnumerable<T> GetWhenResultObjects<T>()
		{
			return GetWhenResultObjects<T>(r => true);
		}

		public IEnumerable<T> GetWhenResultObjects<T>(Func<IWhenResult, bool> predicate)
		{
			// Iterates a snapshot, so WhenResults may change while the caller enumerates. Results
			// with a null object or of another type are skipped.
			foreach (var whenResult in WhenResults.ToList())
			{
				if (whenResult.Object != null && predicate(whenResult) && whenResult.Object is T)
				{
					yield return (T)whenResult.Object;
				}
			}
		}

		public string Name { get; set; }

		public string RuleType { get; set; }

		public virtual bool When()
		{
			if (FactLocator == null)
			{
				throw new RuleException(this, "FactLocator is null");
			}
			// Results from the last run are dropped before the new evaluation.
			Clear();
			return true;
		}

		public virtual void Then()
		{
			if (FactLocator == null)
			{
				throw new RuleException(this, "FactLocator is null");
			}
		}
	}
}
