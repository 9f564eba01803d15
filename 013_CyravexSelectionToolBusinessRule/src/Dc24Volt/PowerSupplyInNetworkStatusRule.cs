/*
 * Acts as a warning rule that runs once the error-status calculation rule has passed. It takes the
 * first network fact and reports a constraint violation for each connected power supply whose
 * "Dc24VoltNetworkErrorStatus" is anything but "Ok", attaching the helper's error text. Only one
 * network is examined even when several are resolved.
 */
namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto;
    using System.Linq;

    public class PowerSupplyInNetworkStatusRule : BaseRule
    {
        public PowerSupplyInNetworkStatusRule()
        {
            RuleType = "Warning";
        }

        public override void Then()
        {
            base.Then();

            var graph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (graph == null)
            {
                throw new RuleException(this, "missing solution graph");
            }

            // When adds exactly one constraint, the first network, so First() picks that network
            // here.
            var network = GetWhenResultObjects<Network>().First();

            foreach (var powerSupply in NetworkHelper.GetConnectedDevices(graph, network).Where(Dc24VoltNetworkHelper.IsPowerSupply).Where(IsNotOk))
            {
                var errorText = Dc24VoltNetworkHelper.GetDc24VoltNetworkErrorText(powerSupply);
                var violation = new RuleConstraintViolation { Object = powerSupply, Rule = this, InvolvedObjects = new object[] { errorText } };
                ConstraintViolations.Add(violation);
            }
        }

        /// <summary>
        /// A missing or non-string status counts as not OK, because the cast yields null and the
        /// comparison with "Ok" then fails.
        /// </summary>
        private static bool IsNotOk(Device powerSupply)
        {
            return !string.Equals(powerSupply.GetProperty("Dc24VoltNetworkErrorStatus") as string, "Ok");
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // A passed-fact for the calculation rule is required before any status is read.
            var calculated = FactLocator.Resolve<RulePassedFact<CalculateDc24VoltErrorStatusAutoRule>>(this).Any();
            if (!calculated)
            {
                return false;
            }

            var networks = FactLocator.Resolve<Network>(this).ToList();

            if (!networks.Any())
            {
                return false;
            }

            WhenResults.Add(new RuleConstraint(networks.First(), this));
            return true;
        }
    }
}
