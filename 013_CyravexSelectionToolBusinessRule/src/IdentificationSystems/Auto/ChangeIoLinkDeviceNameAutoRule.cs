/*
 * Renames devices that have an incoming connection of type IoLinkDevice so that the name reflects
 * the IO-Link port they are attached to. During the device pass, OnDeviceSelected records each
 * such device graph as a WhenResult. Then revisits those graphs, derives the port from the
 * connection and builds a name from an IoLink article's MLFB, or from the current name, plus the
 * port. It writes the name back through RuleHelper.ReplaceDeviceSubGraph. When limits the pass to
 * devices whose DeviceTypeId is RfidSystems.
 */
namespace Cyravex.SelectionTool.Business.Rules.IdentificationSystems.Auto
{
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Specific.IoLink;
    using Cyravex.SelectionTool.Business.Rules.Base;

    /// <summary>
    /// Changes the Name of Device if connected to IoLink Gateway
    /// </summary>
    public class ChangeIoLinkDeviceNameAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeIoLinkDeviceNameAutoRule" /> class.
        /// </summary>
        public ChangeIoLinkDeviceNameAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Called when the device was selected.
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var currentDevice = this.GetDevice(deviceGraph);
            // Only the existence of an IoLinkDevice connection matters here; the connection itself
            // is looked up again in Then.
            if (SolutionGraph.GetDirectIncomingConnections(currentDevice, conn => conn.ConnectionType == "IoLinkDevice").Any())
            {
                WhenResults.Add(new Cyravex.Rule.RuleConstraint(deviceGraph, this));
            }
        }

        /// <summary>
        /// Gets the and replaces device name
        /// </summary>
        public override void Then()
        {
            foreach (var deviceGraph in this.GetWhenResultObjects<ISolutionGraph>())
            {
                var currentDevice = this.GetDevice(deviceGraph);
                var connection = SolutionGraph.GetDirectIncomingConnections(
                    currentDevice,
                    conn => conn.ConnectionType == "IoLinkDevice").FirstOrDefault();
                // The lookup is repeated against the current SolutionGraph, and a device with no
                // IoLinkDevice connection at that point is skipped instead of renamed.
                if (connection == null)
                {
                    continue;
                }

                var port = IoLinkCommandAndRuleHelper.GetIoLinkPortFromConnection(connection);
                var accessory =
                    deviceGraph.GetArticles<Article>(currentDevice)
                        .FirstOrDefault(article => this.ProductService.IsMemberOfDeviceType(article.Mlfb, "IoLink"));

                // The name source is the MLFB of the first article that ProductService counts as
                // an IoLink device type, falling back to the device's current name; the port goes
                // in plus one, so port 0 is passed as 1.
                var deviceName = IoLinkCommandAndRuleHelper.CreateProperDeviceName(
                    accessory == null ? currentDevice.Name : accessory.Mlfb,
                    port + 1,
                    this.ProductService,
                    this.TextProvider);

                // The case-insensitive comparison skips the subgraph replacement when the new name
                // differs at most in letter case.
                if (currentDevice.Name.Equals(deviceName, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                currentDevice.Name = deviceName;

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, currentDevice, this, this.SolutionGraph, this.FactLocator);
            }

            // The rule is marked done after the loop even when no device was renamed.
            this.MarkAsDone<ChangeIoLinkDeviceNameAutoRule>();
        }

        /// <summary>
        /// Predicates this rule.
        /// </summary>
        /// <returns>
        /// True if the rule must be applied.
        /// </returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "RfidSystems" == d.DeviceTypeId);
        }
    }
}
