/*
 * Keeps the fact store that rules query, and records which rules asked for which fact types.
 * Resolve returns the stored facts assignable to T. As a side effect it files the calling rule
 * either in the unresolved map, keyed by the requested type when nothing matched, or in the
 * resolved map, keyed by a fact sender when something did. Insert stores a fact tagged with the
 * inserting rule and removes that rule's unresolved entry for the fact's exact type. Update only
 * raises FactChanged; the listener decides what runs again. All four collections come from the
 * caller and are changed in place, so their owner sees every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule.Fact;

namespace Cyravex.Rule
{
	public class FactLocator : IFactLocator
	{

		private readonly IList<IFactSender> _factSenders;
		private readonly IList<object> _globals;
		private readonly IDictionary<IFactSender, IList<IRule>> _reslovedFacts;
		private readonly IDictionary<Type, IList<IRule>> _unReslovedFacts;

		public FactLocator(IList<IFactSender> factSenders, IList<object> globals, 
			IDictionary<IFactSender, IList<IRule>> reslovedFacts, IDictionary<Type, IList<IRule>> unReslovedFacts)
		{
			if (factSenders == null)
			{
				throw new ArgumentNullException("factSenders");
			}
			if (globals == null)
			{
				throw new ArgumentNullException("globals");
			}
			if (reslovedFacts == null)
			{
				throw new ArgumentNullException("reslovedFacts");
			}
			if (unReslovedFacts == null)
			{
				throw new ArgumentNullException("unReslovedFacts");
			}
			_factSenders = factSenders;
			_globals = globals;
			_reslovedFacts = reslovedFacts;
			_unReslovedFacts = unReslovedFacts;
		}

		private void AddToUnResolvedFacts(Type fact, IRule rule)
		{
			if (null == fact)
			{
				throw new ArgumentNullException("fact");
			}
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}

			IList<IRule> rules;
			// Keys are compared by FullName, not by Type equality, so a list already stored under
			// an equal-named type is reused instead of adding a second key.
			var factSender = _unReslovedFacts.FirstOrDefault(f => f.Key.FullName == fact.FullName);
			if (null != factSender.Key)
			{
				rules = factSender.Value;
			}
			else
			{
				rules = new List<IRule>();
				_unReslovedFacts.Add(fact, rules);
			}

			// A rule is listed at most once per type, however often it resolves that type.
			if (!rules.Contains(rule))
			{
				rules.Add(rule);
			}
		}

		private void AddToResolvedFacts<T>(IEnumerable<T> facts, IRule rule)
		{
			if (facts == null)
			{
				throw new ArgumentNullException("facts");
			}
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			foreach (var localFact in facts)
			{
				// Matching uses the stored fact's runtime type, so only the first fact of each
				// type becomes a key. Example: resolving two facts of type A creates one key
				// holding the first A, and that key collects every rule that resolved either fact.
				var factSender = _reslovedFacts.FirstOrDefault(f => f.Key.Fact.GetType() == localFact.GetType());
				IList<IRule> rules;
				if (factSender.Key != null)
				{
					rules = factSender.Value;
				}
				else
				{
					rules = new List<IRule>();
					// The new key records the resolving rule as Sender, not the rule that inserted
					// the fact.
					_reslovedFacts.Add(new FactSender {Fact = localFact, Sender = rule}, rules);
				}
				if (!rules.Contains(rule))
				{
					rules.Add(rule);
				}
			}
		}

		public bool Exists<T>(IRule rule)
		{
			// Goes through Resolve, so checking existence also files the rule as resolved or
			// unresolved for T.
			return Resolve<T>(rule).Any();
		}

		public void Insert(object fact, IRule rule)
		{
			if (fact == null)
			{
				throw new ArgumentNullException("fact");
			}
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			// Facts are compared by reference; inserting the same instance twice keeps the first
			// sender.
			if (_factSenders.Any(factSender => factSender.Fact == fact))
			{
				return;
			}
			_factSenders.Add(new FactSender {Fact = fact, Sender = rule});
			// Removes only this rule, and only from the entry keyed by the fact's exact runtime
			// type; entries under base types or interfaces the fact also satisfies stay in place.
			RemoveFromUnResolvedFacts(fact.GetType(), rule);
		}

		public IEnumerable<T> Resolve<T>(IRule rule)
		{
			// Matching is by assignability, so asking for a base type or interface returns every
			// derived fact, in the order the facts were stored.
			var results =
				_factSenders.Where(fs => fs.Fact is T)
					.Select(fs => (T) fs.Fact)
					.ToList();
			// Example: a rule asking for T while no T is stored is added under typeof(T); once a T
			// exists, its next Resolve moves it to the resolved map.
			if (!results.Any())
			{
				AddToUnResolvedFacts(typeof (T), rule);
			}
			else
			{
				AddToResolvedFacts(results, rule);
				RemoveFromUnResolvedFacts(typeof(T), rule);
			}
			return results;
		}

		public T ResolveGlobal<T>()
		{
			// With no global assignable to T the result is default(T): null for reference types,
			// the zero value for value types.
			var global = _globals.FirstOrDefault(g => g is T);
			if(global == null)
			{
				return default(T);
			}
			return (T) global;
		}

		public bool Retract(object fact)
		{
			// Returns false when this instance was never stored. Only the sender list and the
			// resolved map change; the unresolved map keeps its entries.
			IFactSender fs = _factSenders.FirstOrDefault(f => f.Fact == fact);
			if (fs != null)
			{
				_factSenders.Remove(fs);
				// The resolved entry is removed only when this exact instance is its key.
				var factSender = _reslovedFacts.FirstOrDefault(f => f.Key.Fact == fact);
				if (factSender.Key != null)
				{
					_reslovedFacts.Remove(factSender);
				}

				return true;
			}
			return false;
		}

		private void RemoveFromUnResolvedFacts(Type factType, IRule rule)
		{
			if (null == factType)
			{
				throw new ArgumentNullException("factType");
			}
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			var factSender = _unReslovedFacts.FirstOrDefault(kvp => kvp.Key.FullName == factType.FullName);
			if (null != factSender.Key)
			{
				factSender.Value.Remove(rule);

				// A list left empty drops its key, so the type is no longer reported as waited
				// for.
				if (factSender.Value.Count == 0)
				{
					_unReslovedFacts.Remove(factSender.Key);
				}
			}
		}

		public void Update(IFact fact)
		{
			if(fact == null)
			{
				throw new ArgumentNullException("fact");
			}
			// The fact must already be stored, matched by reference; otherwise a
			// FactLocatorException is thrown.
			var value = _factSenders.FirstOrDefault(fs => fs.Fact == fact);
			if(value == null)
			{
				throw new FactLocatorException("fact not found");
			}
			// Copying the handler to a local keeps the null check and the call on the same
			// delegate. The second argument is the fact's Sender, which is null for facts asserted
			// without a rule.
			var changed = FactChanged;
			if (changed != null)
			{
				changed(fact, value.Sender);
			}
		}

		public event Action<object, IRule> FactChanged;
	}
}
