/*
 * Each test builds a small solution graph, usually with one solution and project, and adds
 * devices, racks, slots, modules or network interfaces to it. It then passes a chosen set of facts
 * and rules to the shared Fire helper and inspects the engine or the graph afterwards. The shared
 * Fire helper runs each rule against the same graph object the test holds. So a rule's changes
 * show up both as facts or violations on the returned engine and as changes to graph objects the
 * test kept references to. Several tests put RulePassedFact instances in the facts so that the
 * rule under test runs without the rules those facts name.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.GeneralFinal;
using Cyravex.SelectionTool.Business.Rules.ET200S;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.SelectionTool.Business.Rules.IndustrialCommunication.Auto;
using Cyravex.SelectionTool.Business.Rules.Networks.AsInterface.Auto;
using Xunit;

namespace Cyravex.SelectionTool.Business.Rules.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Builds a new engine per call and registers three globals: the test's graph, the product
        /// catalogue and a new calculation service locator. It asserts the facts first, then adds
        /// the rules in argument order, fires them all and returns the engine so callers can read
        /// ConstraintViolations and Facts.
        /// </summary>
        private static RulesEngine Fire(ISolutionGraph graph, object[] facts, params IRule[] rules)
        {
            var engine = new RulesEngine();
            engine.AddGlobal(graph);
            engine.AddGlobal(Catalogue.Products);
            engine.AddGlobal(new Calculation.CalculationServiceLocator());
            engine.Assert(facts);
            foreach (var rule in rules)
                engine.AddRule(rule);
            engine.FireAllRules();
            return engine;
        }

        [Fact]
        public void DuplicateDeviceNamesInOneProjectRaiseOneError()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var p1 = graph.GetProjects(graph.GetSolution()).Single();
            // A second project in the same solution, so a device name can repeat across projects
            // as well as within one.
            var p2 = graph.CreateProject(graph.GetSolution(), "P2");
            // D1 appears three times in P1. D2 appears once in P1 and once in P2, so it repeats
            // only across projects.
            var devices = new object[]
            {
                graph.CreateDevice(p1, "D1", "S7_300"), graph.CreateDevice(p1, "D1", "S7_300"), graph.CreateDevice(p1, "D1", "S7_300"),
                graph.CreateDevice(p1, "D2", "S7_300"), graph.CreateDevice(p2, "D2", "S7_300")
            };

            var engine = Fire(graph, devices, new CreateDeviceGraphRule(), new DuplicateDevicesNamesRule());

            // Single means the three copies of D1 must produce exactly one violation, not one per
            // extra copy.
            var violation = engine.ConstraintViolations.Single();
            Assert.Same(devices[2], violation.Object);
            // The violation names the project first and the device name second.
            Assert.Equal(new object[] { "P1", "D1" }, violation.InvolvedObjects);
            // Afterwards only the two D2 devices are left as Device facts, in creation order, so
            // all three D1 copies have left the fact base.
            Assert.Equal(new[] { devices[3], devices[4] }, engine.Facts.OfType<Device>());
        }

        [Fact]
        public void ContainersLeftEmptyByContextlessOrderDeltasAreRemoved()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "S7_300");
            // The first container gets no articles at all. The second gets article A.
            var emptied = SolutionFactory.CreateArticleContainer("Emptied");
            var kept = SolutionFactory.CreateArticleContainer("Kept");
            ArticleContainerHelper.AddArticles(graph, emptied, new Article[0]);
            ArticleContainerHelper.AddArticles(graph, kept, new[] { SolutionFactory.CreateArticle("A") });
            // Delta B matches no article in its container, while delta A matches the kept
            // container's article.
            var contextless = SolutionFactory.CreateOrderDelta("B");
            var matching = SolutionFactory.CreateOrderDelta("A");
            ArticleContainerHelper.AddOrderDelta(graph, emptied, contextless);
            ArticleContainerHelper.AddOrderDelta(graph, kept, matching);

            // The contextless delta rule is listed before the empty-container rule.
            Fire(graph, new object[] { device }, new CreateDeviceGraphRule(), new DeleteContextlessOrderDeltasAutoRule(), new DeleteEmptyArticleContainersAutoRule());

            // The test expects only the kept container to remain, with delta B deleted and delta A
            // still in the graph.
            Assert.Equal(new[] { kept }, graph.GetArticleContainers());
            Assert.False(graph.Exists(contextless));
            Assert.True(graph.Exists(matching));
        }

        [Fact]
        public void OnlyGroupedDevicesLoseTheirNetworkPositionsBeforePlacement()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var grouped = graph.CreateDevice(project, "D1", "S7_300");
            var single = graph.CreateDevice(project, "D2", "S7_300");
            // Only the grouped device gets a networking group id.
            grouped.SetProperty(DeviceProperties.Keys.NetworkingGroupId, "0.1.0.Vertical", true);
            // The grouped device is placed on both the logical network and the 24 V view, while
            // the single device is placed on the logical network only.
            foreach (var placement in new[] { grouped.LogicalNetworkProperties, grouped.Dc24VoltProperties, single.LogicalNetworkProperties })
            {
                placement.X = 1;
                placement.Placement = true;
            }

            var engine = Fire(graph, new object[] { grouped, single }, new CreateDeviceGraphRule(), new ResetDeviceLocationAutoRule());

            // The test expects the grouped device to lose both positions, the single device to
            // keep X = 1 and its placement, and the rule to leave exactly one passed fact.
            Assert.Null(grouped.LogicalNetworkProperties.X);
            Assert.False(grouped.Dc24VoltProperties.IsPlaced);
            Assert.Equal(1, single.LogicalNetworkProperties.X);
            Assert.True(single.LogicalNetworkProperties.IsPlaced);
            Assert.Single(engine.Facts.OfType<IRulePassedFact<ResetDeviceLocationAutoRule>>());
        }

        [Fact]
        public void RedundantInterfaceModulesOfOneDeviceWithDifferentAddressesRaiseAnError()
        {
            // Builds one ET200_ISP device per inner array and fires only the address rule, without
            // CreateDeviceGraphRule. Each device is flagged with a redundant interface module and
            // gets a rack with two slots, both labelled "02". Each address goes to an interface
            // module in the next slot with a Profibus DP interface.
            Func<string[][], RulesEngine> fire = addressesPerDevice =>
            {
                var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
                var project = graph.GetProjects(graph.GetSolution()).Single();
                // The Profibus network is the first fact, so device names count it. With two
                // devices of two addresses each, the first is "D1" (one fact so far) and the
                // second is "D3" (network plus two interfaces).
                var facts = new System.Collections.Generic.List<object> { SolutionFactory.CreateNetwork("Profibus") };
                foreach (var addresses in addressesPerDevice)
                {
                    var device = graph.CreateDevice(project, "D" + facts.Count, "ET200_ISP");
                    device.SetProperty("RedundantInterfacemodule", bool.TrueString, true);
                    var slots = graph.CreateSlots(graph.CreateRack(device, "RACK"), new[] { "02", "02" }).ToList();
                    for (var i = 0; i < addresses.Length; i++)
                    {
                        var networkInterface = SolutionFactory.CreateNetworkInterface("DP", "Profibus", 1, false);
                        networkInterface.Address = addresses[i];
                        graph.AddNetworkInterfaceAndPorts(graph.CreateModule(slots[i], "6ES7155-6AU01-0BN0"), networkInterface);
                        facts.Add(networkInterface);
                    }
                }
                return Fire(graph, facts.ToArray(), new ET200_ISP.DifferentAddressRedundantImRule());
            };

            // Addresses 3 and 4 on one device give one violation. Adding a device whose addresses
            // match (5, 5) still gives one. Two matching devices give none.
            Assert.Single(fire(new[] { new[] { "3", "4" } }).ConstraintViolations);
            Assert.Single(fire(new[] { new[] { "3", "4" }, new[] { "5", "5" } }).ConstraintViolations);
            Assert.Empty(fire(new[] { new[] { "3", "3" }, new[] { "5", "5" } }).ConstraintViolations);
        }

        [Fact]
        public void Et200IspInterfaceModuleLeftSingleGetsAnInterfaceTerminalModule()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ET200_ISP");
            var slots = graph.CreateSlots(graph.CreateRack(device, "RACK"), new[] { "02", "02" }).ToList();
            // Only the first of the two "02" slots gets an interface module; the second stays
            // empty.
            var interfaceModule = graph.CreateModule(slots[0], "6ES7155-6AU01-0BN0");

            Fire(graph, new object[] { device, new Facts.RackExistsFact() }, new CreateDeviceGraphRule(), new ET200_ISP.Auto.RedundantInterfaceModuleAutoRule());

            // The single interface module is expected to receive exactly one accessory, with this
            // article number.
            Assert.Equal(new[] { "6ES7193-7AA00-0AA0" }, graph.GetAccessories(interfaceModule).Select(a => a.Mlfb));
        }

        [Fact]
        public void FailsafePowerModuleCorrectionShiftsModulesAcrossAGap()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ET200_SP");
            // The five slots hold M0, M1, an empty slot, M3 and another empty slot.
            var slots = graph.CreateSlots(graph.CreateRack(device, "RACK"), new[] { "1", "2", "3", "4", "5" }).ToList();
            foreach (var i in new[] { 0, 1, 3 })
                graph.CreateModule(slots[i], "M" + i);
            var rule = new ET200_SP.FailsafeMotorstarterFailsafePowerModuleRule();
            // Firing with no facts only gives the rule the graph through the globals. The
            // correction below is then called directly.
            Fire(graph, new object[0], rule);

            // The violation is built by hand on the first slot, and Correct is expected to report
            // success.
            Assert.True(rule.Correct(new RuleConstraintViolation { Object = slots[0], Rule = rule }));
            // The power module goes into index 1. M1 moves to index 2, which was the gap, and M3
            // moves from index 3 to index 4. That leaves index 3 empty.
            Assert.Equal(new[] { "M0", "6ES7136-6PA00-0BC0", "M1", null, "M3" }, slots.Select(s => graph.GetModule(s)?.Mlfb));
        }

        [Fact]
        public void Et200SpDeviceWithACpuPassesTheCpSupportedCpuRule()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ET200_SP");
            // A single slot holding one CPU module.
            graph.CreateModule(graph.CreateSlots(graph.CreateRack(device, "RACK"), new[] { "1" }).Single(), "6ES7511-1AK02-0AB0");
            // The passed fact for AllAutoRulesCompletedRule is supplied up front instead of
            // running the auto rules.
            var facts = new object[] { device, new RulePassedFact<ET200_SP.Auto.AllAutoRulesCompletedRule>() };

            var engine = Fire(graph, facts, new CreateDeviceGraphRule(), new ET200_SP.CpSupportedCpuRule());

            // No violation is expected, and exactly one passed fact is expected for the rule.
            Assert.Empty(engine.ConstraintViolations);
            Assert.Single(engine.Facts.OfType<IRulePassedFact<ET200_SP.CpSupportedCpuRule>>());
        }

        [Fact]
        public void Et200MRedundantInterfaceSlotGetsTheFirstModuleWhileAnEarlierInterfaceSlotIsEmpty()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ET200_M");
            device.SetProperty("RedundantInterfacemodule", bool.TrueString, true);
            // Two slots share position label "2". The interface module sits in "1", a second
            // module in the later "2", and the first "2" is empty.
            var slots = graph.CreateSlots(graph.CreateRack(device, "RACK"), new[] { "1", "2", "2" }).ToList();
            graph.CreateModule(slots[0], "6ES7155-6AU01-0BN0");
            graph.CreateModule(slots[2], "6ES7155-5AA01-0AB0");

            Fire(graph, new object[] { device, new Facts.RackExistsFact() }, new CreateDeviceGraphRule(), new Et200M.Auto.ActionOnRedundantInterfaceModuleAutoRule());

            // After the rule, the empty slot stays empty, and the later "2" slot holds the article
            // number that was in slot "1".
            Assert.Null(graph.GetModule(slots[1]));
            Assert.Equal("6ES7155-6AU01-0BN0", graph.GetModule(slots[2]).Mlfb);
        }

        [Fact]
        public void Et200ProL1OverloadIsReportedAgainstTheL1Limit()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ET200_PRO");
            var slots = graph.CreateSlots(graph.CreateRack(device, "RACK"), new[] { "1", "2" }).ToList();
            graph.CreateModule(slots[0], "6ES7154-4AB10-0AB0");
            // The module in the second slot is given an encoder current of 1.5.
            graph.CreateModule(slots[1], "6ES7321-1BH02-0AA0").SetProperty("EncoderCurrent", "1.5", true);
            var facts = new object[] { device, new RulePassedFact<Et200Pro.Auto.AllAutoRulesCompletedRule>() };
            // The expected limit is computed through the same service lookup the engine's
            // calculation locator offers, read as an int. This keeps the test free of a hard-coded
            // catalogue value.
            var limit = new Calculation.CalculationServiceLocator().GetCalculationService(new DeviceType("ET200_PRO", Catalogue.Products.GetDeviceFamily("ET200_PRO")), Catalogue.Products)
                .CalculateValueWithUnit("Limits.CurrentL1.Max", device, graph).AsInt();

            var engine = Fire(graph, facts, new CreateDeviceGraphRule(), new Et200Pro.MaxL1CurrentExceededRule());

            // The violation's only involved object must equal that computed limit.
            Assert.Equal(new object[] { limit }, engine.ConstraintViolations.Single().InvolvedObjects);
        }

        [Fact]
        public void ScalanceXM400WithOnlyFunctionExtenderRacksPassesTheFunctionExtenderRule()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", "ScalanceXM400");
            // The device's only rack uses this article number.
            var extender = graph.CreateRack(device, "9AE4140-2AA00");
            // Both prerequisite auto rules are marked as passed up front.
            var facts = new object[] { device, new RulePassedFact<ScalanceXM400.Auto.NotExistsRackAutoRule>(), new RulePassedFact<ScalanceXM400.Auto.SetRackInfoAutoRule>() };

            var engine = Fire(graph, facts, new CreateDeviceGraphRule(), new ScalanceXM400.Auto.FunctionExtenderAutoRule());

            Assert.Single(engine.Facts.OfType<IRulePassedFact<ScalanceXM400.Auto.FunctionExtenderAutoRule>>());
            // The rule is expected to pass once and to leave the rack at position 0.
            Assert.Equal(0, RackHelper.GetRackPosition(graph, extender));
        }

        [Fact]
        public void AutoRulesCompleteOnceTheArticleRuleHasRun()
        {
            // Builds a fresh graph holding one device of the given type and fires
            // CreateDeviceGraphRule ahead of the given rules.
            Func<string, IRule[], RulesEngine> fire = (deviceType, rules) =>
            {
                var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
                var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D1", deviceType);
                return Fire(graph, new object[] { device }, new IRule[] { new CreateDeviceGraphRule() }.Concat(rules).ToArray());
            };

            // CompactRtu lists the article rule first, while the other two list the completion
            // rule first. Each must still yield exactly one completion fact, so the result must
            // not depend on the order the rules are added in.
            Assert.Single(fire("CompactRtu", new IRule[] { new CompactRtu.Auto.CreateArticleAutoRule(), new CompactRtu.Auto.AllAutoRulesCompletedRule() })
                .Facts.OfType<IRulePassedFact<CompactRtu.Auto.AllAutoRulesCompletedRule>>());
            Assert.Single(fire("Y_LINK", new IRule[] { new ET200_Y_Link.Auto.AllAutoRulesCompletedRule(), new ET200_Y_Link.Auto.CreateArticleAutoRule() })
                .Facts.OfType<IRulePassedFact<ET200_Y_Link.Auto.AllAutoRulesCompletedRule>>());
            Assert.Single(fire("Im174", new IRule[] { new Et200_Im174.Auto.AllAutoRulesCompletedRule(), new Et200_Im174.Auto.CreateArticleAutoRule() })
                .Facts.OfType<IRulePassedFact<Et200_Im174.Auto.AllAutoRulesCompletedRule>>());
        }

        [Fact]
        public void EveryEt200SDeviceWithAModuleLackingATerminalModuleIsReported()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var project = graph.GetProjects(graph.GetSolution()).Single();
            // Two identical devices, each with a rack holding a single slot "1" at position 1 that
            // gets one module.
            var devices = new[] { "D1", "D2" }.Select(name =>
            {
                var device = graph.CreateDevice(project, name, "ET200_S");
                var rack = graph.CreateRack(device, "Rack");
                graph.AddSlot(rack, SolutionFactory.CreateSlot("1", 1));
                graph.CreateModule(graph.GetSlots(rack).Single(), "6ES7131-4BD01-0AA0");
                return device;
            }).ToArray();
            var facts = devices.Concat(new object[] { new RulePassedFact<ET200S.Auto.AllAutoRulesCompletedRule>() }).ToArray();

            var engine = Fire(graph, facts, new CreateDeviceGraphRule(), new TerminalmoduleMissingRule());

            // One violation per device is expected, in creation order, with the device itself as
            // the violation object.
            Assert.Equal(devices, engine.ConstraintViolations.Select(violation => violation.Object));
        }

        [Fact]
        public void CommunicationProcessorWithoutPlaceholderModulePassesTheDummyModuleRule()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            // A device created without any racks or modules.
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "PC_1", "CommunicationProcessorPc");

            var engine = Fire(graph, new object[] { device }, new CreateDeviceGraphRule(), new RemoveDummyModuleRule());

            // NotEmpty is used here instead of the Single used elsewhere, so more than one passed
            // fact is accepted.
            Assert.NotEmpty(engine.Facts.OfType<IRulePassedFact<RemoveDummyModuleRule>>());
        }

        [Fact]
        public void AsInterfaceDefaultAddressesAreFreeOnTheirOwnNetwork()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
            var project = graph.GetProjects(graph.GetSolution()).Single();
            // Creates one ET200_SP device per interface and names it after the current device
            // count, so the calls make "D0", "D1" and "D2". It attaches an AS-i interface to a
            // module on that device, then sets the address and connects the interface to the given
            // network.
            Func<Network, string, NetworkInterface> addInterface = (network, address) =>
            {
                var networkInterface = SolutionFactory.CreateNetworkInterface("ASi", NetworkTypes.AsInterface, 1, false);
                var device = graph.CreateDevice(project, "D" + graph.GetIdentifiables<Device>().Count(), "ET200_SP");
                ArticleHelper.AddNetworkInterfaceAndPorts(graph, graph.CreateModule(device, "Module"), networkInterface, null);
                networkInterface.Address = address;
                graph.Connect(networkInterface, network);
                return networkInterface;
            };
            // Two separate AS-i networks, both added to the solution.
            var first = SolutionFactory.CreateNetwork(NetworkTypes.AsInterface);
            var second = SolutionFactory.CreateNetwork(NetworkTypes.AsInterface);
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), first);
            SolutionHelper.AddNetwork(graph, graph.GetSolution(), second);
            var onFirst = addInterface(first, null);
            // On the second network, address 2A is already in use before the rule runs.
            var taken = addInterface(second, "2A");
            var onSecond = addInterface(second, null);

            // Only the default address rule runs, with the three interfaces as facts.
            Fire(graph, new object[] { onFirst, taken, onSecond }, new DefaultAddressAutoRule());

            // Both unaddressed interfaces get 1A, each on its own network. The preset interface
            // keeps 2A.
            Assert.Equal("1A", onFirst.Address);
            Assert.Equal("1A", onSecond.Address);
            Assert.Equal("2A", taken.Address);
        }
    }
}
