/*
 * Tests the rule violation component. An update for some facts stores every given violation but
 * raises only those that belong to the facts. The check state of an element is its most severe
 * unacknowledged violation, and acknowledgements are stored on the solution. An update for other
 * facts replaces only the violations of those facts.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Base.Tests
{
    public class ViolationTests
    {
        private const string Prefix = "Cyravex.SelectionTool.Business.Rules.";

        private static RuleConstraintViolation Violation(string ruleType, string name, object obj, object parent = null)
        {
            // Builds a violation of a rule whose name carries the shared prefix. The parent ties a
            // violation on an unrelated object to an element.
            return new RuleConstraintViolation(obj, new Rule.Rule { Name = Prefix + name, RuleType = ruleType }) { Parent = parent };
        }

        [Fact]
        public void AnUpdateReportsTheViolationsOfItsFacts_AndTheStateIsTheMostSevereUnacknowledgedOne()
        {
            // The type is registered as a single instance, so every lookup in the container
            // returns this same graph.
            Env.Container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager(), new InjectionConstructor());
            var graph = Env.Locator.GetInstance<ISolutionGraph>();
            var solution = SolutionFactory.CreateSolution("S");
            graph.Add(solution);
            graph.Add(solution, SolutionFactory.CreateProject("P"));
            var project = graph.GetProjects(solution).Single();
            var device = graph.CreateDevice(project, "D1", "S7_300");
            var other = graph.CreateDevice(project, "D2", "S7_300");
            var module = graph.CreateModule(device, "6ES7 1");
            // The warning is on a module of the first device, the info is on a loose object with
            // that device as parent, and the error is on the second device.
            var warning = Violation("Warning", "W", module);
            var info = Violation("Info", "I", new object(), device);
            var error = Violation("Error", "E", other);
            var receiver = new RuleConstraintViolationAppComponent();
            var raised = new List<string>();
            receiver.RuleConstraintViolationsRaised += violations => raised.Add("all:" + string.Join(",", violations.Select(v => v.Rule.RuleType)));
            receiver.WarningRaised += violations => raised.Add("warnings:" + violations.Count());
            receiver.ErrorRaised += violations => raised.Add("errors:" + violations.Count());

            receiver.UpdateRuleConstraintViolations(new[] { device }, new[] { warning, info, error }, new RuleConformity[0]);

            // Only the warning and the info belong to the device, so the all-event lists those two
            // and a warnings event follows. No errors event is raised.
            Assert.Equal(new[] { "all:Warning,Info", "warnings:1" }, raised);
            Assert.Equal(new[] { warning, info }, receiver.GetRuleConstraintViolations(device));
            // The list passed here narrows the result by rule name. The entry named "I" matches
            // the info violation even though its rule type differs.
            Assert.Equal(new[] { info }, receiver.GetRuleConstraintViolations(device, new List<RuleConstraintViolation> { Violation("Error", "I", null) }));
            Assert.Equal("Warning", receiver.GetIdentifiableCheckState(device));
            // The error was stored by the update even though it was not raised, so the second
            // device already reports Error. A device without violations has no state at all.
            Assert.Equal("Error", receiver.GetIdentifiableCheckState(other));
            Assert.Null(receiver.GetIdentifiableCheckState(graph.CreateDevice(project, "D3", "S7_300")));

            // An acknowledged rule no longer counts for the state; without facts every violation is reported.
            solution.SetProperty(GraphProperties.Identifiable.AcknowledgedKey, new ScalarTypeList<object> { warning.Rule.Name.Substring(32) }, true);
            Assert.True(receiver.IsRuleAcknowledged(device, warning));
            Assert.Equal("Info", receiver.GetIdentifiableCheckState(device));
            raised.Clear();
            // With null facts every stored violation is raised, and the errors event comes before
            // the warnings event.
            receiver.RaiseRuleConstraintViolationsChanged(null);
            Assert.Equal(new[] { "all:Warning,Info,Error", "errors:1", "warnings:1" }, raised);

            // An update for other facts keeps the violations of the device and replaces those of the others.
            receiver.UpdateRuleConstraintViolations(new[] { other }, new RuleConstraintViolation[0], new RuleConformity[0]);
            Assert.Equal(new[] { warning, info }, receiver.GetRuleConstraintViolations(device));
            Assert.Null(receiver.GetIdentifiableCheckState(other));

            // Clear removes every stored violation.
            receiver.Clear();
            Assert.Empty(receiver.RuleConstraintViolations);
        }
    }
}
