/*
 * Forward-chaining rules engine: rules are registered, facts asserted, and then FireAllRules runs
 * the rules in three phases. The engine owns the fact list and the resolved and unresolved maps,
 * and hands them to a FactLocator that every added rule uses. While rules fire, additions and
 * removals in the fact list are recorded. After each rule, every recorded fact sender is matched
 * against the unresolved map, and rules waiting for that fact's type are fired in turn,
 * recursively. A rule whose When returned true is not run again until the next FireAllRules.
 * Updating a fact through the locator fires again the rules that resolved it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Collections.ObjectModel;
using Cyravex.Rule.Fact;

namespace Cyravex.Rule
{
	public class RulesEngine : IRulesEngine, IDisposable
	{
		private readonly ObservableCollection<IFactSender> _factSenders = new ObservableCollection<IFactSender>();
		/// <summary>
		/// Rules whose When returned true during the current run; FireRule skips them, and
		/// FireAllRules empties the list at its start.
		/// </summary>
		private readonly IList<IRule> _firedRules = new List<IRule>(); 
		private readonly IList<object> _globals = new List<object>();
		private readonly ObservableDictionary<IFactSender, IList<IRule>> _reslovedFacts =
			new ObservableDictionary<IFactSender, IList<IRule>>();
		private readonly IList<IRule> _rules = new List<IRule>();
		private readonly ObservableDictionary<Type, IList<IRule>> _unReslovedFacts =
			new ObservableDictionary<Type, IList<IRule>>();
		private IList<IRulesGroup> _groups;
		private readonly IFactLocator _factLocator;
		/// <summary>
		/// Created on first use; collects the fact senders reported by the collection-changed
		/// handler while rules fire.
		/// </summary>
		private FactSenderWithActionRecordingStrategy _factSenderRecordingStrategy;

		public RulesEngine()
		{
			// The locator receives the engine's own collections, so facts inserted by rules land
			// in _factSenders and raise its CollectionChanged.
			_factLocator = new FactLocator(_factSenders, _globals, _reslovedFacts, _unReslovedFacts);
			_factLocator.FactChanged += OnFactChanged;
		}

		public void AddGlobal(object global)
		{
			// Duplicates are judged by Equals, not by reference.
			if(_globals.Any(g => g.Equals(global)))
			{
				return; 
			}
			_globals.Add(global);
		}

		public void AddGroup(IRulesGroup group)
		{
			if(Groups.Any(g => g == group))
			{
				throw new RulesEngineException(string.Format("group {0} does exist", group));
			}
			// Every rule of the group must already be registered: the intersection with _rules
			// must be as large as the group's rule list. A group that lists one rule twice fails
			// here, because Intersect yields distinct items.
			if (_rules.Intersect(group.Rules).ToList().Count != group.Rules.Count())
			{
				throw new RulesEngineException(
					"group has rules, which are not in the rules list.");
			}
			InternalGroups.Add(group);
		}

		/// <summary>
		/// Add's a rule to the engine
		/// </summary>
		/// <param name="rule"></param>
		/// <exception cref="ArgumentNullException">if rule is null</exception>
		/// <exception cref="RulesEngineException">if rule already exist in the engine</exception>
		public void AddRule(IRule rule)
		{
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			// The locator is assigned before the duplicate check, so a rejected rule still points
			// at this engine's locator.
			rule.FactLocator = _factLocator;
			// Both reference and name must be unique, because groups and GetRule find rules by
			// name.
			if (_rules.Any(r => (rule == r || r.Name == rule.Name)))
			{
				throw new RulesEngineException(string.Format("can not add rule. rule {0} exists", rule.Name));
			}
			_rules.Add(rule);
		}

		public void Assert(params object[] facts)
		{
			if (null == facts)
			{
				throw new ArgumentNullException("facts");
			}
			foreach (var fact in facts)
			{
				// Asserted facts get no Sender. Comparison is by reference, so an equal but
				// distinct object is added again.
				if (!_factSenders.Any(factSender => factSender.Fact == fact))
				{
					_factSenders.Add(new FactSender {Fact = fact});
				}
			}
		}

		public void Clear()
		{
			RetractAll();
			RemoveAllGlobals();
			RemoveAllGroups();
			RemoveAllRules();
			// After Clear the locator's FactChanged no longer reaches this engine, so Update stops
			// firing rules again even if rules are added later.
			_factLocator.FactChanged -= OnFactChanged;
		}

		private void ClearRules()
		{
			foreach(var rule in Rules)
			{
				rule.Clear();
			}
		}

		public IEnumerable<RuleConstraintViolation> ConstraintViolations { get {return Rules.SelectMany(rule => rule.ConstraintViolations);} }

		public IEnumerable<RuleConformity> Conformities { get { return Rules.SelectMany(r => r.Conformities); } }

		public IEnumerable<object> Facts
		{
			get { return _factSenders.Select(fs => fs.Fact); }
		}

		public IEnumerable<object> Globals
		{
			get { return _globals; }
		}

		private FactSenderWithActionRecordingStrategy FactSenderRecordingStrategy
		{
			get { return _factSenderRecordingStrategy ?? (_factSenderRecordingStrategy = new FactSenderWithActionRecordingStrategy()); }
		}

		public void FireAllRules()
		{
			FireAllRules(null, null, null);
		}

		public void FireAllRules(IEnumerable<IRulesGroup> initialRuleGroups, IEnumerable<IRulesGroup> groups, IEnumerable<IRulesGroup> finalRuleGroups)
		{
			// Subscribing for the whole run records every fact that a rule inserts or retracts.
			_factSenders.CollectionChanged += OnFactSendersCollectionChanged;
			_firedRules.Clear();
			ClearRules();
			// A null initial or final group list means no rules in that phase, while a null middle
			// list means all registered rules.
			var initialRuleFireList = initialRuleGroups == null ? new List<IRule>() : GetRulesFromGroups(initialRuleGroups).ToList();
			var ruleFireList = GetRulesFromGroups(groups).ToList();
			var finalRuleList = finalRuleGroups == null ? new List<IRule>() : GetRulesFromGroups(finalRuleGroups).ToList();
			// Runs before any rule fires. Each registered rule left out of all three phases gets a
			// RulePassedFact inserted with itself as sender, which rules waiting for that type can
			// then find.
			SetRulePassedFacts(initialRuleFireList, ruleFireList, finalRuleList);
			if(initialRuleGroups != null)
			{
				FireRules(initialRuleFireList);
			}
			FireRules(ruleFireList);
			if (finalRuleGroups != null)
			{
				FireRules(finalRuleList);
			}
			_factSenders.CollectionChanged -= OnFactSendersCollectionChanged;
		}

		private void FireRules(IEnumerable<IRule> rules)
		{
			foreach(var rule in rules)
			{
				// Cleared per rule so that only the fact changes caused by this rule are chained.
				FactSenderRecordingStrategy.Clear();
				FireRule(rule, false);
				var added = FactSenderRecordingStrategy.GetFactSenders().ToList();
				foreach (var factSender in added)
				{
					// Each recorded fact may satisfy rules that earlier found nothing of its type.
					FireRulesFromNotResolvedFacts(factSender);
				}
			}
		}

		private IEnumerable<IRule> GetRulesFromGroups(IEnumerable<IRulesGroup> groups)
		{
			if (groups == null)
			{
				return _rules;
			}
			var givenGroups = groups.ToList();
			// Groups are matched by reference, and any group not added through AddGroup throws. A
			// group given twice also throws, because Distinct shrinks the matched count below the
			// given count.
			var groupsInList = Groups.Join(givenGroups, g => g, gtf => gtf, (g, gtf) => g).Distinct().ToList();
			if (givenGroups.Count != groupsInList.Count)
			{
				throw new RulesEngineException("group not in rules engine");
			}
			var rulesInGroupList = givenGroups.SelectMany(g => g.Rules).ToList();
			// Rules are matched by name, and the check compares distinct names. A rule listed in
			// two groups therefore passes and is returned twice; the second time, FireRule skips
			// it if its When already returned true.
			var rulesInList = Rules.Join(rulesInGroupList, r => r.Name, groupRule => groupRule.Name, (r, groupRule) => r).Distinct().ToList();
			if (rulesInGroupList.Select(r => r.Name).Distinct().Count() != rulesInList.Count)
			{
				throw new RulesEngineException("rules not in rules engine");
			}
			// The group's own rule objects are returned, not the engine's instances with the same
			// names.
			return rulesInGroupList; 
		}

		public IEnumerable<IRule> FiredRules { get { return _firedRules; } }

		private void FireRule(IRule rule)
		{
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			FireRule(rule, true);
		}

		private void FireRule(IRule rule, bool useCollectionChangedHandler)
		{
			if (rule == null)
			{
				throw new ArgumentNullException("rule");
			}
			// A rule whose When returned false is not recorded, so it can be tried again later in
			// the same run.
			if (_firedRules.Contains(rule))
			{
				return;
			}
			// The overload without the flag subscribes here. The chaining paths pass false because
			// their caller has already subscribed; a second subscription would run the handler
			// twice for each change.
			if(useCollectionChangedHandler)
			{
				_factSenders.CollectionChanged += OnFactSendersCollectionChanged;
			}
			if (rule.When())
			{
				rule.Then();
				_firedRules.Add(rule);
			}
			if(useCollectionChangedHandler)
			{
				_factSenders.CollectionChanged -= OnFactSendersCollectionChanged;
			}
		}


		private void FireRulesFromNotResolvedFacts(IFactSender factSender)
		{
			_factSenders.CollectionChanged += OnFactSendersCollectionChanged;
			// Walks a queue snapshot of the map, so rules fired below can add or remove unresolved
			// entries without disturbing this loop.
			var queue = _unReslovedFacts.ToQueue();
			while(0 < queue.Count)
			{
				var unResolvedFactsSender = queue.Dequeue();
				// IsInstanceOfType accepts derived types, so a fact also satisfies rules waiting
				// on its base types and interfaces.
				if (unResolvedFactsSender.Key.IsInstanceOfType(factSender.Fact))
				{
					var sender = unResolvedFactsSender.Value.ToQueue();
					while (0 < sender.Count)
					{
						var rule = sender.Dequeue();
						// The rule that supplied the fact is not fired again by its own fact.
						if (factSender.Sender != rule)
						{
							FactSenderRecordingStrategy.Clear();
							FireRule(rule, false);
							var added = FactSenderRecordingStrategy.GetFactSenders().ToList();
							foreach (var receivedFact in added)
							{
								// Facts produced by the chained rule are chained in turn. The
								// recorded list is copied first, because the nested call clears
								// the recording strategy.
								FireRulesFromNotResolvedFacts(receivedFact);
							}
						}
					}
				}
			}
			_factSenders.CollectionChanged -= OnFactSendersCollectionChanged;
		}

		public IEnumerable<IRulesGroup> Groups { get {return InternalGroups; } }

		public IRule GetRule(string name)
		{
			return Rules.FirstOrDefault(rule => rule.Name == name);
		}

		public IRule GetRule(Type type)
		{
			return GetRule(type.FullName);
		}

		private IList<IRulesGroup> InternalGroups {
			get {
				return _groups ?? (_groups = new List<IRulesGroup>());
			}
		}

		protected virtual void OnFactChanged(object fact, IRule rule)
		{
			// Looks up the exact instance used as a resolved-map key; a stored fact that no rule
			// resolved makes Update throw.
			var sender = _reslovedFacts.FirstOrDefault(kvp => kvp.Key.Fact == fact);
			if(sender.Key == null)
			{
				throw new RulesEngineException("fact not found");
			}
			_factSenders.CollectionChanged += OnFactSendersCollectionChanged;
			var queue = sender.Value.ToQueue();
			while (0 < queue.Count)
			{
				var queuedRule = queue.Dequeue();
				// Every rule in the list is fired again except the key's Sender, which is the rule
				// that first resolved a fact of this type. FireRule still skips rules that have
				// already fired in this run.
				if (sender.Key.Sender != queuedRule)
				{
					FireRule(queuedRule); 
				}
			}
			_factSenders.CollectionChanged -= OnFactSendersCollectionChanged;
		}

		private void OnFactSendersCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Replace:
					// Only the first item of each change is recorded. A Reset notification, raised
					// by Clear, records nothing.
					FactSenderRecordingStrategy.AddObject(args.NewItems[0], args);
					break;
				case NotifyCollectionChangedAction.Remove:
					FactSenderRecordingStrategy.AddObject(args.OldItems[0], args);
					break;

			}
		}

		public void RemoveAllGlobals()
		{
			_globals.Clear();
		}

		public void RemoveAllGroups() {
			InternalGroups.Clear();
		}
		public void RemoveAllRules()
		{
			_rules.Clear();
			// Also retracts all facts and empties both maps.
			RetractAll();
		}

		public bool RemoveGlobal(object global)
		{
			return _globals.Remove(global);
		}

		public bool RemoveGroup(IRulesGroup @group)
		{
			return InternalGroups.Any(g => g == group) && InternalGroups.Remove(group);
		}

		public bool RemoveRule(IRule rule)
		{
			// Only the rule lists are changed while the dictionaries are iterated. Keys whose list
			// becomes empty stay in the maps.
			foreach(var kvp in _reslovedFacts)
			{
				if (kvp.Value.Any(r => r == rule))
				{
					kvp.Value.Remove(rule);
				}
			}
			foreach(var kvp in _unReslovedFacts)
			{
				if(kvp.Value.Any(r => r == rule))
				{
					kvp.Value.Remove(rule);
				}
			}
			return _rules.Remove(rule);
		}

		public void Retract(object fact)
		{
			IFactSender fs = _factSenders.FirstOrDefault(f => f.Fact == fact);
			if (fs != null)
			{
				_factSenders.Remove(fs);
				// Same steps as FactLocator.Retract, without reporting whether the fact was found.
				var factSender = _reslovedFacts.FirstOrDefault(fs2 => fs2.Key.Fact == fact);
				if (factSender.Key != null)
				{
					_reslovedFacts.Remove(factSender);
				}
			}
		}

		public void RetractAll()
		{
			_factSenders.Clear();
			_reslovedFacts.Clear();
			_unReslovedFacts.Clear();
		}

		public IEnumerable<IRule> Rules { get { return _rules; } }

		private void SetRulePassedFacts(IEnumerable<IRule> initialList, IEnumerable<IRule> ruleList,
			IEnumerable<IRule> finalList)
		{
			// Reference set of every rule scheduled in this run, including the default all-rules
			// list of the middle phase.
			var hashSet = new HashSet<IRule>(initialList.Concat(ruleList).Concat(finalList));
			// Example: with rules A, B and C, and only group {A} given for the middle phase, B and
			// C each get a RulePassedFact closed over their own type, inserted with themselves as
			// sender.
			foreach(var rule in _rules)
			{
				if(!hashSet.Contains(rule))
				{
					// The fact type is closed over the rule's runtime type, so a rule can wait for
					// the pass of one specific rule type.
					var constructor = typeof(RulePassedFact<>).MakeGenericType(rule.GetType()).GetConstructor(Type.EmptyTypes);
					if (null == constructor)
					{
						throw new RulesEngineException("RulePassedFact needs a default constructor.");
					}
					var fact = constructor.Invoke(new object[] {});
					_factLocator.Insert(fact, rule);
				}
			}
		}

		public void Dispose()
		{
			Clear();
			// Dropping the strategy makes any later use create a fresh one.
			_factSenderRecordingStrategy = null;
		}
	}
}
