/*
 * Tests the rule set as RulesLoader loads it into a RulesEngine: how many rules and groups it
 * registers, and what chosen groups report when fired on small graphs. Each test gets a fresh
 * graph with one solution and project, and an engine whose globals are that graph, the shared
 * product service from Env and a calculation service locator. Fire asserts facts, runs only the
 * given groups as the middle phase and returns the rule types of the violations, so a case passes
 * only when exactly the expected rules fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Xunit;
using AsInterface = Cyravex.SelectionTool.Business.Rules.Networks.AsInterface;
using Et200Pro = Cyravex.SelectionTool.Business.Rules.Et200Pro;
using Profibus = Cyravex.SelectionTool.Business.Rules.Networks.Profibus;

namespace Cyravex.SelectionTool.Base.Rules.Tests
{
    public class RulesLoaderTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class per test, so this graph and the engine below
        /// are never shared between tests.
        /// </summary>
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
        private readonly RulesEngine _engine = new RulesEngine();

        public RulesLoaderTests()
        {
            // The first access runs Env's static setup; later tests reuse the same product
            // service.
            var products = Env.Products;
            _engine.AddGlobal(_graph);
            _engine.AddGlobal(products);
            _engine.AddGlobal(new CalculationServiceLocator());
            RulesLoader.Load(_engine);
        }

        /// <summary>
        /// Single throws unless the graph holds exactly one project; the field's graph starts with
        /// one, named P1.
        /// </summary>
        private Project Project => _graph.GetProjects(_graph.GetSolution()).Single();

        /// <summary>Asserts the facts and fires the groups as the solution component does, without its initial and final phase.</summary>
        private IEnumerable<Type> Fire(IEnumerable<IRulesGroup> groups, params object[] facts)
        {
            _engine.Assert(facts);
            _engine.FireAllRules(new IRulesGroup[0], groups.ToList(), new IRulesGroup[0]);
            return _engine.ConstraintViolations.Select(violation => violation.Rule.GetType()).ToList();
        }

        [Fact]
        public void LoadRegistersEveryRuleItNamesInItsGroups()
        {
            var ruleTypes = _engine.Rules.Select(rule => rule.GetType()).ToList();

            // No edition is chosen, so the hidden article and device type rule is left out.
            Assert.Equal(944, ruleTypes.Distinct().Count());
            Assert.DoesNotContain(typeof(Cyravex.SelectionTool.Business.Rules.GeneralFinal.HiddenArticleAndDeviceTypeRule), ruleTypes);
            Assert.Equal(84, _engine.Groups.Count());
            // Every loaded rule must sit in at least one group; a rule registered without a group
            // fails here.
            Assert.All(_engine.Rules, rule => Assert.Contains(_engine.Groups, group => group.Rules.Contains(rule)));
            Assert.Contains(_engine.Groups, group => group.Name == "Cyravex.SelectionTool.Business.Rules.Networks.AsInterface"
                                                     && group.Rules.OfType<AsInterface.DuplicateAddressRule>().Any());
        }

        [Theory]
        [InlineData(NetworkTypes.AsInterface, "Slave", "5A", "Slave", "5A", typeof(AsInterface.DuplicateAddressRule))]
        [InlineData(NetworkTypes.AsInterface, "Master", "1A", "Master", "2A", typeof(AsInterface.MoreThanOneMasterRule))]
        [InlineData(NetworkTypes.AsInterface, "Master", "1A", "Slave", "2A", null)]
        [InlineData(NetworkTypes.Profibus, "Master", "2", "Master", "3", typeof(Profibus.MoreThanOneMasterRule))]
        [InlineData(NetworkTypes.Profibus, "Master", "2", "Slave", "3", null)]
        public void NetworkGroupReportsTheFaultOfItsNetwork(string networkType, string mode1, string address1, string mode2, string address2, Type expected)
        {
            var network = SolutionFactory.CreateNetwork(networkType);
            SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), network);
            // Builds two devices, D1 and D2, each with a module M whose interface X1 is connected
            // to the network and given the case's running mode and address.
            var interfaces = new[] { Tuple.Create("D1", mode1, address1), Tuple.Create("D2", mode2, address2) }.Select(data =>
            {
                var module = SolutionFactory.CreateModule("M");
                _graph.AddArticle(_graph.CreateDevice(Project, data.Item1, "OtherDevice"), module);
                var networkInterface = SolutionFactory.CreateNetworkInterface("X1", networkType, 0, false);
                _graph.AddNetworkInterfaceAndPorts(module, networkInterface);
                _graph.Connect(networkInterface, network);
                networkInterface.RunningMode = data.Item2;
                networkInterface.Address = data.Item3;
                // Cast to object so the list can be joined with the network into one fact array.
                return (object)networkInterface;
            }).ToList();

            // Only groups whose member predicate accepts this network and whose names lie outside
            // the General namespaces fire, so a violation can come only from the network's own
            // rules.
            var violations = Fire(_engine.Groups.Where(group => group.MemberPredicate.Execute(network) && !group.Name.StartsWith("Cyravex.SelectionTool.Business.Rules.General")),
                interfaces.Concat(new[] { network }).ToArray());

            // Example: two AsInterface slaves at 5A expect DuplicateAddressRule alone; a master at
            // 1A with a slave at 2A expects no violation at all.
            Assert.Equal(expected == null ? new Type[0] : new[] { expected }, violations);
        }

        /// <summary>
        /// With the 154 x 130 mm need, the 100 mm wide rail trips only the width rule, the 100 mm
        /// high rail only the height rule, and the 500 x 200 mm rail neither.
        /// </summary>
        [Theory]
        [InlineData("6ES7194-4GA00-0AA0", typeof(Et200Pro.RackWidthExceededRule))]
        [InlineData("6ES7194-4GA60-0AA0", typeof(Et200Pro.RackHeightExceededRule))]
        [InlineData("6ES7194-4GA20-0AA0", null)]
        public void Et200ProRackOfTooLittleWidthOrHeightIsReported(string rackMlfb, Type expected)
        {
            var device = _graph.CreateDevice(Project, "D1", "ET200_PRO");
            var slots = _graph.CreateSlots(_graph.CreateRack(device, rackMlfb), new[] { "1", "2" }).ToList();
            // The catalogue's rails are 100 x 200, 500 x 100 and 500 x 200 mm; the interface module
            // (90 mm) and the terminating module (19 mm) with one 45 mm I/O module need 154 x 130 mm.
            _graph.AddArticle(slots[0], SolutionFactory.CreateModule("6ES7154-4AB10-0AB0"));
            _graph.AddArticle(slots[1], SolutionFactory.CreateModule("6ES7141-4BF00-0AA0"));
            // A hand-built group that accepts every Device and holds the engine's loaded instances
            // of the device graph rule and the two rack rules, so only these three can fire.
            var group = new RulesGroup("ET200_PRO racks", new NormalizedFunc<Device>(d => true),
                new[] { typeof(CreateDeviceGraphRule), typeof(Et200Pro.RackWidthExceededRule), typeof(Et200Pro.RackHeightExceededRule) }.Select(_engine.GetRule).ToList());
            _engine.AddGroup(group);

            var violations = Fire(new[] { group }, device);

            Assert.Equal(expected == null ? new Type[0] : new[] { expected }, violations);
        }

        [Fact]
        public void Et200ProRackWithoutModulesIsNotReported()
        {
            var device = _graph.CreateDevice(Project, "D1", "ET200_PRO");
            _graph.CreateRack(device, "6ES7194-4GA00-0AA0");
            var group = new RulesGroup("ET200_PRO racks", new NormalizedFunc<Device>(d => true),
                new[] { typeof(CreateDeviceGraphRule), typeof(Et200Pro.RackWidthExceededRule), typeof(Et200Pro.RackHeightExceededRule) }.Select(_engine.GetRule).ToList());
            _engine.AddGroup(group);

            // A rack with no slots or modules reports nothing, even on the rail whose width fails
            // once modules are plugged.
            Assert.Empty(Fire(new[] { group }, device));
        }
    }
}
