/*
 * Runs the rules engine with three small rules defined here. ProduceRule turns each int fact into
 * a string fact, ReportRule records a violation for each string fact, and PassedRule holds only
 * when the engine has inserted a passed fact for ProduceRule. The tests check that an inserted
 * fact wakes a rule that is waiting, that running chosen groups marks the other rules as passed,
 * that a rule in two groups fires once, and that invalid registrations and updates throw.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Xunit;

namespace Cyravex.Tests
{
    public class RulesEngineTests
    {
        /// <summary>Turns every asserted int into a string fact.</summary>
        private class ProduceRule : Rule.Rule
        {
            public override bool When()
            {
                // Each override calls base.When first; calling When on a rule that was never added
                // to an engine throws RuleException, as the last test shows.
                base.When();
                return FactLocator.Exists<ObjectFact<int>>(this);
            }

            public override void Then()
            {
                base.Then();
                foreach (var fact in FactLocator.Resolve<ObjectFact<int>>(this))
                {
                    // The string fact is inserted with this rule as its source, and that insert is
                    // what wakes ReportRule in the first test.
                    FactLocator.Insert(new ObjectFact<string>(fact.Object.ToString()), this);
                }
            }
        }

        /// <summary>Reports a violation for every string fact.</summary>
        private class ReportRule : Rule.Rule
        {
            public override bool When()
            {
                base.When();
                foreach (var fact in FactLocator.Resolve<ObjectFact<string>>(this))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation(fact.Object, this));
                }
                // Holds only when at least one violation was recorded.
                return ConstraintViolations.Any();
            }
        }

        /// <summary>Passes when ProduceRule was left out of the run.</summary>
        private class PassedRule : Rule.Rule
        {
            public override bool When()
            {
                base.When();
                return FactLocator.Exists<IRulePassedFact<ProduceRule>>(this);
            }
        }

        [Fact]
        public void FireAllRules_ChainsARuleWaitingOnAnInsertedFact()
        {
            using (var engine = new RulesEngine())
            {
                var report = new ReportRule();
                // ReportRule is added before ProduceRule and so gets its turn while only the int
                // fact exists.
                engine.AddRule(report);
                engine.AddRule(new ProduceRule());
                engine.Assert(new ObjectFact<int>(42));

                engine.FireAllRules();

                // ReportRule found nothing on its own turn and was woken by ProduceRule's fact.
                Assert.Equal(2, engine.FiredRules.Count());
                // The violation carries the string fact "42" produced from the int 42.
                Assert.Equal("42", engine.ConstraintViolations.Single().Object);
                Assert.Same(report, engine.GetRule(typeof(ReportRule)));
            }
        }

        [Fact]
        public void FireAllRules_WithGroups_InsertsPassedFactsForRulesLeftOut()
        {
            using (var engine = new RulesEngine())
            {
                var passed = new PassedRule();
                engine.AddRule(new ProduceRule());
                engine.AddRule(passed);
                // The group's condition always holds, and the group contains only PassedRule.
                var group = new RulesGroup("g", new NormalizedFunc<object>(o => true), new IRule[] { passed });
                engine.AddGroup(group);

                // Empty initial and final phases: only the group runs, every other rule counts as passed.
                engine.FireAllRules(new IRulesGroup[0], new[] { group }, new IRulesGroup[0]);

                // PassedRule alone fires: ProduceRule never runs, but the passed fact inserted for
                // it makes PassedRule's When hold.
                Assert.Equal(new IRule[] { passed }, engine.FiredRules);
            }
        }

        [Fact]
        public void FireAllRules_WithoutInitialAndFinalGroups_InsertsPassedFactsForRulesLeftOut()
        {
            using (var engine = new RulesEngine())
            {
                var passed = new PassedRule();
                engine.AddRule(new ProduceRule());
                engine.AddRule(passed);
                var group = new RulesGroup("g", new NormalizedFunc<object>(o => true), new IRule[] { passed });
                engine.AddGroup(group);

                // Null initial and final phases give the same result as the empty arrays in the
                // previous test.
                engine.FireAllRules(null, new[] { group }, null);

                Assert.Equal(new IRule[] { passed }, engine.FiredRules);
            }
        }

        [Fact]
        public void FireAllRules_WithARuleInTwoGroups_FiresItOnce()
        {
            using (var engine = new RulesEngine())
            {
                var passed = new PassedRule();
                engine.AddRule(new ProduceRule());
                engine.AddRule(passed);
                var first = new RulesGroup("first", new NormalizedFunc<object>(o => true), new IRule[] { passed });
                var second = new RulesGroup("second", new NormalizedFunc<object>(o => true), new IRule[] { passed });
                engine.AddGroup(first);
                engine.AddGroup(second);

                engine.FireAllRules(new IRulesGroup[0], new[] { first, second }, new IRulesGroup[0]);

                // The rule listed in both groups appears once in FiredRules.
                Assert.Equal(new IRule[] { passed }, engine.FiredRules);
            }
        }

        [Fact]
        public void InvalidRegistrationsAndUpdates_Throw()
        {
            using (var engine = new RulesEngine())
            {
                engine.AddRule(new ReportRule());
                // A second rule of an already registered type is rejected.
                Assert.Throws<RulesEngineException>(() => engine.AddRule(new ReportRule()));
                // A group whose rule was never added to this engine is rejected.
                var foreign = new RulesGroup(new NormalizedFunc<object>(o => true), new IRule[] { new ProduceRule() });
                Assert.Throws<RulesEngineException>(() => engine.AddGroup(foreign));
                // Updating a fact that was never asserted throws FactLocatorException.
                Assert.Throws<FactLocatorException>(() => engine.GetRule(typeof(ReportRule)).FactLocator.Update(new ObjectFact<int>(1)));
            }
            Assert.Throws<RuleException>(() => new ReportRule().When());
        }
    }
}
