using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.ServiceLocation;
using Cyravex.Units;
using Xunit;
using AsInterface = Cyravex.SelectionTool.Business.Rules.Networks.AsInterface;
using Et200Pro = Cyravex.SelectionTool.Business.Rules.Et200Pro;
using Profibus = Cyravex.SelectionTool.Business.Rules.Networks.Profibus;

namespace Cyravex.SelectionTool.Base.Rules.Tests
{
    public class RulesLoaderTests
    {
        /// <summary>
        /// Stands in for what higher parts and the product catalogue database (not in this
        /// repository) provide: each call is answered by the handler for its method name, and any
        /// other call fails.
        /// </summary>
        private sealed class StandIn<T> : RealProxy
        {
            private readonly Dictionary<string, Func<IMethodCallMessage, object>> _answers;

            public StandIn(Dictionary<string, Func<IMethodCallMessage, object>> answers) : base(typeof(T))
            {
                _answers = answers;
            }

            public T Instance => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Func<IMethodCallMessage, object> answer;
                if (call.MethodName == "Equals")
                    answer = c => ReferenceEquals(GetTransparentProxy(), c.Args[0]);
                else if (!_answers.TryGetValue(call.MethodName, out answer))
                    throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(answer(call), null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>Article properties ("mlfb|key") and article groups ("mlfb|group") of the catalogue.</summary>
        private readonly Dictionary<string, ValueWithUnit> _properties = new Dictionary<string, ValueWithUnit>();
        private readonly HashSet<string> _groups = new HashSet<string>();
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");
        private readonly RulesEngine _engine = new RulesEngine();

        public RulesLoaderTests()
        {
            var catalogue = new StandIn<IProductService>(new Dictionary<string, Func<IMethodCallMessage, object>>
            {
                ["GetArticlePropertyValue"] = c => _properties.TryGetValue(c.Args[0] + "|" + c.Args[1], out var value) ? value : ValueWithUnit.CreateNull(Unit.String),
                ["IsMemberOfArticleGroup"] = c => _groups.Contains(c.Args[0] + "|" + c.Args[1]),
                ["GetDeviceFamily"] = c => new DeviceFamily("IoSystems"),
                ["GetNetworkInterfaceProperties"] = c => null
            }).Instance;
            var editions = new StandIn<IEditionsService>(new Dictionary<string, Func<IMethodCallMessage, object>> { ["get_IsSomeEditionEnable"] = c => true }).Instance;
            var services = new object[] { catalogue, editions };
            var locator = new StandIn<IServiceLocator>(new Dictionary<string, Func<IMethodCallMessage, object>>
            {
                ["GetInstance"] = c => services.First(((MethodInfo)c.MethodBase).ReturnType.IsInstanceOfType)
            }).Instance;
            ServiceLocator.SetAction(() => locator);

            _engine.AddGlobal(_graph);
            _engine.AddGlobal(catalogue);
            _engine.AddGlobal(new CalculationServiceLocator());
            RulesLoader.Load(_engine);
        }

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

            Assert.Equal(945, ruleTypes.Distinct().Count());
            Assert.Equal(84, _engine.Groups.Count());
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
            var interfaces = new[] { Tuple.Create("D1", mode1, address1), Tuple.Create("D2", mode2, address2) }.Select(data =>
            {
                var module = SolutionFactory.CreateModule("M");
                _graph.AddArticle(_graph.CreateDevice(Project, data.Item1, "OtherDevice"), module);
                var networkInterface = SolutionFactory.CreateNetworkInterface("X1", networkType, 0, false);
                _graph.AddNetworkInterfaceAndPorts(module, networkInterface);
                _graph.Connect(networkInterface, network);
                networkInterface.RunningMode = data.Item2;
                networkInterface.Address = data.Item3;
                return (object)networkInterface;
            }).ToList();

            var violations = Fire(_engine.Groups.Where(group => group.MemberPredicate.Execute(network) && !group.Name.StartsWith("Cyravex.SelectionTool.Business.Rules.General")),
                interfaces.Concat(new[] { network }).ToArray());

            Assert.Equal(expected == null ? new Type[0] : new[] { expected }, violations);
        }

        [Theory]
        [InlineData(0.1, 0.2, typeof(Et200Pro.RackWidthExceededRule))]
        [InlineData(0.5, 0.1, typeof(Et200Pro.RackHeightExceededRule))]
        [InlineData(0.5, 0.2, null)]
        public void Et200ProRackOfTooLittleWidthOrHeightIsReported(double rackWidth, double rackHeight, Type expected)
        {
            var device = _graph.CreateDevice(Project, "D1", "ET200_PRO");
            var slots = _graph.CreateSlots(_graph.CreateRack(device, "RACK"), new[] { "1", "2" }).ToList();
            _properties["RACK|Width"] = ValueWithUnit.Create(rackWidth, Unit.Meter);
            _properties["RACK|Height"] = ValueWithUnit.Create(rackHeight, Unit.Meter);
            // Interface module and terminating module (19 mm) with one I/O module need 154 mm.
            foreach (var module in new[] { Tuple.Create("IM", 0.09, slots[0]), Tuple.Create("DI", 0.045, slots[1]) })
            {
                _graph.AddArticle(module.Item3, SolutionFactory.CreateModule(module.Item1));
                _properties[module.Item1 + "|Width"] = ValueWithUnit.Create(module.Item2, Unit.Meter);
                _properties[module.Item1 + "|Height"] = ValueWithUnit.Create(0.13, Unit.Meter);
            }
            _groups.Add("IM|Interfacemodule");
            var group = new RulesGroup("ET200_PRO racks", new NormalizedFunc<Device>(d => true),
                new[] { typeof(CreateDeviceGraphRule), typeof(Et200Pro.RackWidthExceededRule), typeof(Et200Pro.RackHeightExceededRule) }.Select(_engine.GetRule).ToList());
            _engine.AddGroup(group);

            var violations = Fire(new[] { group }, device);

            Assert.Equal(expected == null ? new Type[0] : new[] { expected }, violations);
        }
    }
}
