/*
 * Recomputes warning and error messages for 24-volt DC devices and networks in a solution graph,
 * once the redundancy module rule has finished. When gathers networks as constraints and, if it
 * finds networks or changed solution graphs, iterates devices with a predicate that accepts every
 * device. OnDeviceSelected records each selected device graph as a constraint. Then evaluates each
 * selected device, the Dc24Volt networks it belongs to, and every device on those networks, and
 * then the collected networks and their devices. Each check builds a list of (severity, message
 * key) tuples and writes it to the object only when IsErrorStatusChanged reports a difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
    public class CalculateDc24VoltErrorStatusAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Message keys stored as the second item of each status tuple; some other keys are written
        /// inline in the methods.
        /// </summary>
        private const string MissingData = "NetworkViewer.Dc24Volt.MissingData";
        private const string PowerSupplyNotConnectedWithDevice = "NetworkViewer.Dc24Volt.PowerSupplyNotConnectedWithDevice";
        private const string DeviceNotConnectedWithPowerSupply = "NetworkViewer.Dc24Volt.DeviceNotConnectedWithPowerSupply";
        private const string ConsumptionNotDefined = "NetworkViewer.Dc24Volt.ConsumptionNotDefined";
        private const string ConsumptionNotDefinedInNetwork = "NetworkViewer.Dc24Volt.ConsumptionNotDefinedInNetwork";
        private const string NetworkNotConnectedWithPowerSupply = "NetworkViewer.Dc24Volt.NetworkNotConnectedWithPowerSupply";
        private const string NetworkNotConnectedWithDevice = "NetworkViewer.Dc24Volt.NetworkNotConnectedWithDevice";

        /// <summary>
        /// Resolved again from ProductService on every access, so each check in a method makes its
        /// own locator call.
        /// </summary>
        private IDc24VoltCalculationService CalculationService
        {
            get { return CalculationServiceLocator.GetDc24VoltCalculationService(ProductService); }
        }

        /// <summary>
        /// Calculates the error status of a 24Volt device - if it is a Consumer.
        /// </summary>
        /// <param name="device">The <see cref="Device"/> the error status shall be calculated for.</param>
        /// <returns>True, if the error status has changed, otherwise False.</returns>
        private bool CalculateConsumerErrorStatus(Device device)
        {
            // Item1 is the severity ("Warning" or "Error") and Item2 is the message key.
            var statusMessages = new List<Tuple<string, string>>();

            //Is the device connected to a network
            var isConnectedToNetwork =
                NetworkHelper.GetNetworkInterfaces(SolutionGraph, device)
                    .Where(ni => ni.NetworkType.Equals("Dc24Volt")).All(
                        ni => NetworkHelper.GetLogicalConnection(SolutionGraph, ni) != null);

            // All over an empty sequence is true, so a device with no Dc24Volt interfaces starts
            // as connected; one unconnected interface out of two starts it as false.
            var powerSupplyIsConnected = isConnectedToNetwork;
            var networks = NetworkHelper.GetNetworks(SolutionGraph, device, new[] { "Dc24Volt" }).ToList();

            // With no networks this loop adds nothing, and powerSupplyIsConnected keeps the
            // interface result.
            foreach (var network in networks)
            {
                var powerSupply = Dc24VoltNetworkHelper.GetPowerSupply(network);

                // Once any network lacks a power supply this stays false for the remaining
                // networks.
                powerSupplyIsConnected = powerSupplyIsConnected && powerSupply != null;

                if (powerSupply != null)
                {
                    if (Dc24VoltNetworkHelper.IsUnspecifiedPowerSupply(powerSupply))
                    {
                        statusMessages.Add(Tuple.Create("Warning", "NetworkViewer.Dc24Volt.ChooseConcretePowerSupply"));
                    }

                    // A nullable result: null means data is missing and gives a warning, false
                    // gives an error, and true adds nothing, so at most one of the next two
                    // messages is added per network.
                    var powerSupplyIsSufficient = Dc24VoltNetworkHelper.IsPowerSupplySufficient(CalculationService, SolutionGraph, network, powerSupply);

                    if (powerSupplyIsSufficient == null)
                    {
                        statusMessages.Add(Tuple.Create("Warning", MissingData));
                    }

                    if (powerSupplyIsSufficient != null && (bool)powerSupplyIsSufficient == false)
                    {
                        statusMessages.Add(Tuple.Create("Error", "NetworkViewer.Dc24Volt.ChooseLargerPowerSupply"));
                    }
                }
            }

            //Check device is connected with power supply
            if (!powerSupplyIsConnected)
            {
                // Only one warning is added, however many networks lack a supply.
                statusMessages.Add(Tuple.Create("Warning", DeviceNotConnectedWithPowerSupply));
            }

            //Check if device has filled all necessary technical data
            if (!CalculationService.IsDataValid(device))
            {
                statusMessages.Add(Tuple.Create("Error", ConsumptionNotDefined));
            }

            // Set properties
            var isStatusChanged = Dc24VoltNetworkHelper.IsErrorStatusChanged(device, statusMessages);
            // Properties are rewritten only on a change; the return value lets Then decide whether
            // to replace the device subgraph.
            if (isStatusChanged) { Dc24VoltNetworkHelper.SetErrorProperties(device, statusMessages); }
            return isStatusChanged;
        }

        /// <summary>
        /// Calculates the error status of a Dc24 Volt network - if it is a Dc24 Volt network.
        /// </summary>
        /// <param name="productService">The product service</param>
        /// <param name="network">The <see cref="Network"/> the error status shall be calculated for.</param>
        private void CalculateDc24VoltNetworkErrorStatus(IProductService productService, Network network)
        {
            // Redundancy networks are skipped entirely, so their existing error properties stay as
            // they are.
            if (Dc24VoltNetworkHelper.IsRedundancyNetwork(SolutionGraph, productService, network))
            {
                return;
            }

            var statusMessages = new List<Tuple<string, string>>();
            var powerSupply = Dc24VoltNetworkHelper.GetPowerSupply(network);

            if (powerSupply == null)
            {
                statusMessages.Add(Tuple.Create("Warning", NetworkNotConnectedWithPowerSupply));
            }
            else
            {
                // Unlike the power supply check, sufficiency is evaluated here even for an
                // unspecified supply, so ChooseConcretePowerSupply can appear together with
                // MissingData or ChooseLargerPowerSupply.
                var powerSupplyIsSufficient = Dc24VoltNetworkHelper.IsPowerSupplySufficient(CalculationService, SolutionGraph, network, powerSupply);
                if (Dc24VoltNetworkHelper.IsUnspecifiedPowerSupply(powerSupply))
                {
                    statusMessages.Add(Tuple.Create("Warning", "NetworkViewer.Dc24Volt.ChooseConcretePowerSupply"));
                }
                if (powerSupplyIsSufficient == null)
                {
                    statusMessages.Add(Tuple.Create("Warning", MissingData));
                }

                if (powerSupplyIsSufficient != null && (bool)powerSupplyIsSufficient == false)
                {
                    statusMessages.Add(Tuple.Create("Error", "NetworkViewer.Dc24Volt.ChooseLargerPowerSupply"));
                }
            }

            // Power supplies are excluded, so a network whose only members are supplies counts as
            // having no device.
            var connectedDevices = NetworkHelper.GetConnectedDevices(SolutionGraph, network)
                .Where(d => !Dc24VoltNetworkHelper.IsPowerSupply(d)).ToList();

            // Check if there is any device connected
            if (!connectedDevices.Any())
            {
                // For an empty list the Any check below is false, so an empty network gets this
                // warning but not the consumption error.
                statusMessages.Add(Tuple.Create("Warning", NetworkNotConnectedWithDevice));
            }

            // Check if device has filled all necessary technical data
            if (connectedDevices.Any(d => !CalculationService.IsDataValid(d)))
            {
                statusMessages.Add(Tuple.Create("Error", ConsumptionNotDefinedInNetwork));
            }

            // Set properties
            if (Dc24VoltNetworkHelper.IsErrorStatusChanged(network, statusMessages)) { Dc24VoltNetworkHelper.SetErrorProperties(network, statusMessages); }
        }

        /// <summary>
        /// Calculates the error status of a Dc24Volt object - if it is a Dc24Volt power supply or consumer.
        /// </summary>
        /// <param name="device">The <see cref="Device"/> the error status shall be calculated for.</param>
        /// <returns>True, if the error status has changed, otherwise False.</returns>
        private bool CalculateDc24VoltObjectErrorStatus(Device device)
        {
            // Devices that are not power supplies are treated as consumers.
            return Dc24VoltNetworkHelper.IsPowerSupply(device) ? CalculateDc24VoltPowerSupplyErrorStatus(device) : CalculateConsumerErrorStatus(device);
        }

        /// <summary>
        /// Calculates the error status of a PowerSupply - if it is a PowerSupply.
        /// </summary>
        /// <param name="powerSupply">The <see cref="Device"/> the error status shall be calculated for.</param>
        /// <returns>True, if the error status has changed, otherwise False.</returns>
        private bool CalculateDc24VoltPowerSupplyErrorStatus(Device powerSupply)
        {
            var statusMessages = new List<Tuple<string, string>>();

            // On the supply itself an unspecified module is an Error, while consumers and networks
            // report the same key as a Warning.
            var unspecifiedModule = Dc24VoltNetworkHelper.IsUnspecifiedPowerSupply(powerSupply);
            if (unspecifiedModule)
            {
                statusMessages.Add(Tuple.Create("Error", "NetworkViewer.Dc24Volt.ChooseConcretePowerSupply"));
            }
            var network = Dc24VoltNetworkHelper.GetNetworkConnectedToDevice(powerSupply, SolutionGraph);
            // All is true for an empty device list, so the warning is added when the network has
            // no devices or only power supplies, including this one.
            if (network == null || NetworkHelper.GetConnectedDevices(SolutionGraph, network).All(Dc24VoltNetworkHelper.IsPowerSupply))
            {
                statusMessages.Add(Tuple.Create("Warning", PowerSupplyNotConnectedWithDevice));
            }

            // Sufficiency and consumer data are checked only for a concrete supply on a network,
            // so an unspecified supply never also gets MissingData or ChooseLargerPowerSupply.
            if (network != null && !unspecifiedModule)
            {
                var powerSupplyIsSufficient = Dc24VoltNetworkHelper.IsPowerSupplySufficient(CalculationService, SolutionGraph, network, powerSupply);
                if (powerSupplyIsSufficient == null)
                {
                    statusMessages.Add(Tuple.Create("Warning", MissingData));
                }

                if (powerSupplyIsSufficient != null && (bool)powerSupplyIsSufficient == false)
                {
                    statusMessages.Add(Tuple.Create("Error", "NetworkViewer.Dc24Volt.ChooseLargerPowerSupply"));
                }
                if (NetworkHelper.GetConnectedDevices(SolutionGraph, network)
                    .Where(d => !Dc24VoltNetworkHelper.IsPowerSupply(d)).Any(d => !CalculationService.IsDataValid(d)))
                {
                    statusMessages.Add(Tuple.Create("Error", ConsumptionNotDefinedInNetwork));
                }
            }

            // Set properties
            var isStatusChanged = Dc24VoltNetworkHelper.IsErrorStatusChanged(powerSupply, statusMessages);
            if (isStatusChanged) { Dc24VoltNetworkHelper.SetErrorProperties(powerSupply, statusMessages); }
            return isStatusChanged;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Then reads these back through GetWhenResultObjects<ISolutionGraph>.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            // Base processing runs before any status is recalculated.
            base.Then();

            // These lists are shared by both loops below so that each device and network is
            // evaluated at most once in this call.
            var devices = new List<Device>();
            var networks = new List<Network>();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);

                // Null devices and devices already evaluated, including ones reached through an
                // earlier network, are skipped.
                if (device == null || devices.Contains(device))
                {
                    continue;
                }

                devices.Add(device);

                // Only a status change of a directly selected device replaces its subgraph;
                // devices reached through networks below are updated without a replacement.
                if (CalculateDc24VoltObjectErrorStatus(device))
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
                }

                foreach (var network in NetworkHelper.GetNetworks(SolutionGraph, device, new[] { "Dc24Volt" }))
                {
                    if (networks.Contains(network))
                    {
                        continue;
                    }
                    networks.Add(network);
                    // A network's own status is computed before its member devices are visited.
                    CalculateDc24VoltNetworkErrorStatus(ProductService, network);

                    foreach (var dc24VoltDevice in NetworkHelper.GetConnectedDevices(SolutionGraph, network))
                    {
                        if (dc24VoltDevice == null || devices.Contains(dc24VoltDevice))
                        {
                            continue;
                        }
                        devices.Add(dc24VoltDevice);
                        // The returned change flag is ignored here.
                        CalculateDc24VoltObjectErrorStatus(dc24VoltDevice);
                    }
                }
            }

            // Networks collected in When are evaluated only if not already handled above, but
            // their devices are still visited, each skipped if already in the devices list.
            foreach (var network in GetWhenResultObjects<Network>())
            {
                if (!networks.Contains(network))
                {
                    CalculateDc24VoltNetworkErrorStatus(ProductService, network);
                    networks.Add(network);
                }

                foreach (var device in NetworkHelper.GetConnectedDevices(SolutionGraph, network))
                {
                    if (device == null || devices.Contains(device))
                    {
                        continue;
                    }
                    devices.Add(device);
                    CalculateDc24VoltObjectErrorStatus(device);
                }
            }

            // Records completion, the same way When checks ChangeRedundancyModuleAutoRule through
            // IsDone.
            MarkAsDone<CalculateDc24VoltErrorStatusAutoRule>();
        }

        public override bool When()
        {
            // Start rule after module movement rule is done -> so all possible module movements are evaluated
            if (!IsDone<ChangeRedundancyModuleAutoRule>())
            {
                // Returning before base.When means no constraints are collected until the
                // redundancy rule is done.
                return false;
            }

            base.When();

            // Networks resolved for this rule become constraints that Then reads back through
            // GetWhenResultObjects<Network>.
            var surgeProtectionModules = FactLocator.Resolve<Network>(this).ToList();

            foreach (var surgeProtectionModule in surgeProtectionModules)
            {
                WhenResults.Add(new RuleConstraint(surgeProtectionModule, this));
            }

            // Takes the first collection of solution graphs among the constraints; it is null when
            // there is none.
            var changedSolutionGraphs = GetWhenResultObjects<IEnumerable<ISolutionGraph>>().FirstOrDefault();

            if (surgeProtectionModules.Any() || (changedSolutionGraphs != null && changedSolutionGraphs.Any()))
            {
                // The predicate accepts every device.
                IterateDevices(d => { return true; });
            }

            // True is returned whenever the redundancy rule is done, even if nothing was
            // collected; Then then only runs base.Then and marks the rule done.
            return true;
        }
    }
}
