/*
 * Fills in blank 24 V DC settings on power-supply devices once
 * CreateDc24VoltNetworkInterfaceAutoRule has recorded its passed fact. For each power supply
 * handed to OnDeviceSelected, empty concurrency factor, load current reserve and auto-redundancy
 * properties get fixed defaults. The device subgraph is written back only if something changed.
 * Then records this rule's own passed fact, which UpdatePsPropertiesAutoRule waits for.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
    public class SetDefaultValuesAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Without the global solution graph the subgraph replacement below cannot run, so no
            // defaults are set.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                return;
            }

            bool isDeviceChanged = false;
            // Invariant culture keeps these strings independent of locale: they become "50", "0"
            // and "False".
            string concurrencyFactorDefaultValue = 50.ToString(CultureInfo.InvariantCulture);
            string loadCurrentReserveDefaultValue = 0.ToString(CultureInfo.InvariantCulture);
            string hasAutoRedundancyDefaultValue = false.ToString(CultureInfo.InvariantCulture);

            // The as-string cast makes a missing value, whitespace or any non-string value count
            // as blank, so any of these is replaced; a value of " " becomes "50".
            if (string.IsNullOrWhiteSpace(device.Properties["Dc24VoltConcurrencyFactor"] as string))
            {
                device.Properties["Dc24VoltConcurrencyFactor"] = concurrencyFactorDefaultValue;
                isDeviceChanged = true;
            }

            if (string.IsNullOrWhiteSpace(device.Properties["LoadCurrentReserve"] as string))
            {
                device.Properties["LoadCurrentReserve"] = loadCurrentReserveDefaultValue;
                isDeviceChanged = true;
            }

            if (string.IsNullOrWhiteSpace(device.Properties["HasAutoRedundancy"] as string))
            {
                device.Properties["HasAutoRedundancy"] = hasAutoRedundancyDefaultValue;
                isDeviceChanged = true;
            }

            // Only a device that had at least one blank property is written back, so a device with
            // all three values set is left untouched.
            if (isDeviceChanged)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetDefaultValuesAutoRule>(), this);
        }

        public override bool When()
        {
            // Returns false, and no device is visited, until the network-interface rule's passed
            // fact exists.
            if (null == FactLocator.Resolve<IRulePassedFact<CreateDc24VoltNetworkInterfaceAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            var deviceTypes = DeviceTypes.PowerSupplies.GetAll();

            if (base.When())
            {
                IterateDevices(d => deviceTypes.Contains(d.DeviceTypeId));
            }

            return true;
        }
    }
}
