/*
 * Keeps the device-type and input-voltage selections of configurator-created power supplies
 * consistent with the load current they must supply. When waits for SetDefaultValuesAutoRule's
 * passed fact, records every Network fact as a constraint and iterates all devices;
 * OnDeviceSelected only queues each device subgraph. Then visits the queued power supplies
 * directly, reaches others through their Dc24Volt networks and the queued networks, and updates
 * each power supply at most once. For each power supply it computes the required load current,
 * clears any selection no longer offered by a sufficient power supply, and finally inserts this
 * rule's passed fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
    public class UpdatePsPropertiesAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Three working fields written by UpdatePowerSupply for the current device and read by
        /// UpdateVoltageTypes and UpdateDeviceTypes; they carry state from one power supply to the
        /// next, so they must be set before either update runs.
        /// </summary>
        private List<PowerSupplyData> _allPowerSupplyDatas;
        private double _requiredLoadCurrent;
        private string _selectedDeviceType;
        private string _selectedInputVoltageType;

        /// <summary>
        /// Built once per rule instance and then reused; a default-constructed PowerSupplyData is
        /// inserted at index 0, ahead of the concrete entries.
        /// </summary>
        private List<PowerSupplyData> AllConcretePowerSupplyDatas
        {
            get
            {
                if (_allPowerSupplyDatas == null)
                {
                    _allPowerSupplyDatas = Dc24VoltUpdatePsPropertiesHelper.GetAllConcretePowerSupplyData().ToList();
                    _allPowerSupplyDatas.Insert(0, new PowerSupplyData());
                }

                return _allPowerSupplyDatas;
            }
        }

        private IDc24VoltCalculationService CalculationService
        {
            get { return CalculationServiceLocator.GetDc24VoltCalculationService(ProductService); }
        }

        /// <summary>
        /// Returns 0 when the power supply has no connected network or the adjusted consumption is
        /// flagged invalid, so an unconnected supply is checked against a zero load.
        /// </summary>
        private double GetRequiredLoadCurrent(Device powerSupplyDevice, ISolutionGraph solutionGraph)
        {
            var network = Dc24VoltNetworkHelper.GetNetworkConnectedToDevice(powerSupplyDevice, solutionGraph);
            if (null == network)
            {
                return 0d;
            }

            var adjustedCurrentConsumption = Dc24VoltNetworkHelper.GetAdjustedCurrentConsumption(CalculationService, solutionGraph, network, powerSupplyDevice);
            if (!adjustedCurrentConsumption.CurrentConsumptionValid)
            {
                return 0d;
            }

            return adjustedCurrentConsumption.CurrentConsumption;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Only records the subgraph as a constraint; all changes happen later in Then.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                // Then cannot proceed without the global solution graph, so it fails with an
                // exception instead of returning.
                throw new NullReferenceException(nameof(solutionGraph));
            }

            // Shared by all three loops, so a power supply reached both directly and through a
            // network is updated only the first time.
            var updatedDevices = new List<Device>();

            foreach (var whenResultSubGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(whenResultSubGraph);
                if (null == device)
                {
                    continue;
                }

                if (Dc24VoltNetworkHelper.IsPowerSupply(device))
                {
                    if (updatedDevices.Contains(device))
                    {
                        continue;
                    }

                    updatedDevices.Add(device);

                    // The subgraph is replaced only when a selection was actually cleared.
                    if (UpdatePowerSupply(device, solutionGraph))
                    {
                        RuleHelper.ReplaceDeviceSubGraph(whenResultSubGraph, device, this, solutionGraph, FactLocator);
                    }
                }
                else
                {
                    // A device that is not a power supply is used as an entry point: every power
                    // supply on its Dc24Volt networks is updated.
                    foreach (var network in NetworkHelper.GetNetworks(solutionGraph, device, new[] { "Dc24Volt" }))
                    {
                        foreach (var connectedDevice in NetworkHelper.GetConnectedDevices(solutionGraph, network))
                        {
                            if (null == connectedDevice || !Dc24VoltNetworkHelper.IsPowerSupply(connectedDevice) || updatedDevices.Contains(connectedDevice))
                            {
                                continue;
                            }

                            updatedDevices.Add(connectedDevice);

                            UpdatePowerSupply(connectedDevice, solutionGraph);
                        }
                    }
                }
            }

            // Networks added as constraints in When are scanned the same way, so a power supply on
            // a network with no queued device is still updated.
            foreach (var whenResultNetwork in GetWhenResultObjects<Network>())
            {
                foreach (var connectedDevice in NetworkHelper.GetConnectedDevices(solutionGraph, whenResultNetwork))
                {
                    if (null == connectedDevice || !Dc24VoltNetworkHelper.IsPowerSupply(connectedDevice) || updatedDevices.Contains(connectedDevice))
                    {
                        continue;
                    }

                    updatedDevices.Add(connectedDevice);

                    UpdatePowerSupply(connectedDevice, solutionGraph);
                }
            }

            FactLocator.Insert(new RulePassedFact<UpdatePsPropertiesAutoRule>(), this);
        }

        /// <summary>
        /// Clears a non-empty device-type selection when it is not among the distinct device types
        /// of power supplies that meet _requiredLoadCurrent with _selectedInputVoltageType. An
        /// empty or null selection is never cleared. Running after UpdateVoltageTypes means a
        /// voltage type cleared there is already null in this filter.
        /// </summary>
        private bool UpdateDeviceTypes(Device powerSupplyDevice)
        {
            if (!Dc24VoltUpdatePsPropertiesHelper
                .GetSufficientPowerSuppliesWithInputVoltageType(AllConcretePowerSupplyDatas, _requiredLoadCurrent, _selectedInputVoltageType)
                .Select(powerSupplyData => powerSupplyData.DeviceType)
                .Distinct()
                .Contains(_selectedDeviceType)
                &&
                !string.IsNullOrEmpty(_selectedDeviceType))
            {
                _selectedDeviceType = null;
                powerSupplyDevice.Properties["DeviceType"] = null;

                return true;
            }

            return false;
        }

        private bool UpdatePowerSupply(Device powerSupplyDevice, ISolutionGraph solutionGraph)
        {
            // Only devices whose CreatedByDc24VoltConfigurator flag is true are handled; a missing
            // or false flag returns false at once.
            var isFakePowerSupply = powerSupplyDevice.Properties.GetKeyValueAsBoolean("CreatedByDc24VoltConfigurator");
            if (null == isFakePowerSupply || !isFakePowerSupply.Value)
            {
                return false;
            }

            var powerSupply = DeviceHelper.GetArticles<Article>(solutionGraph, powerSupplyDevice, false).FirstOrDefault(a => Dc24VoltNetworkHelper.IsPowerSupply(a));

            // The load current is stored before the article check, so the field holds this
            // device's value even when the method returns false below.
            _requiredLoadCurrent = GetRequiredLoadCurrent(powerSupplyDevice, solutionGraph);

            if (null == powerSupply)
            {
                return false;
            }

            _selectedDeviceType = powerSupplyDevice.Properties["DeviceType"] as string;
            _selectedInputVoltageType = powerSupplyDevice.Properties["InputVoltageType"] as string;

            // Both results are stored before they are combined, so the device-type check still
            // runs when the voltage type was just cleared; a short-circuiting OR would skip it.
            var isVoltageTypeUpdated = UpdateVoltageTypes(powerSupplyDevice);
            var isDeviceTypeUpdated = UpdateDeviceTypes(powerSupplyDevice);

            return isVoltageTypeUpdated || isDeviceTypeUpdated;
        }

        private bool UpdateVoltageTypes(Device powerSupplyDevice)
        {
            // The empty string starts the allowed list, and the two AddVoltageType calls add their
            // voltage type keys based on the current load and each entry's one-phase or
            // three-phase flag.
            var allowedValues = new List<string> {string.Empty};

            Dc24VoltUpdatePsPropertiesHelper.AddVoltageType(allowedValues, AllConcretePowerSupplyDatas, _requiredLoadCurrent, "InputTension.OnePhaseAC", powerSupplyData => powerSupplyData.HasOnePhaseAc);
            Dc24VoltUpdatePsPropertiesHelper.AddVoltageType(allowedValues, AllConcretePowerSupplyDatas, _requiredLoadCurrent, "InputTension.ThreePhaseAC", powerSupplyData => powerSupplyData.HasThreePhaseAc);

            // For example, a stored "InputTension.ThreePhaseAC" that did not get into the list is
            // reset to null and the method reports a change.
            if (!allowedValues.Contains(_selectedInputVoltageType) && !string.IsNullOrEmpty(_selectedInputVoltageType))
            {
                _selectedInputVoltageType = null;
                powerSupplyDevice.Properties["InputVoltageType"] = null;

                return true;
            }

            return false;
        }

        public override bool When()
        {
            if (null == FactLocator.Resolve<IRulePassedFact<SetDefaultValuesAutoRule>>(this).FirstOrDefault())
            {
                return false;
            }

            // The base result is ignored; the decision below rests on networks and queued
            // subgraphs.
            base.When();

            var networks = FactLocator.Resolve<Network>(this).ToList();
            foreach (var network in networks)
            {
                WhenResults.Add(new RuleConstraint(network, this));
            }

            var subGraphs = GetWhenResultObjects<IEnumerable<ISolutionGraph>>().FirstOrDefault();

            if (networks.Any() || (subGraphs != null && subGraphs.Any()))
            {
                // Every device is iterated as soon as any network fact or any queued subgraph
                // exists; true is returned either way once the prerequisite fact is present.
                IterateDevices(d => true);
            }

            return true;
        }
    }
}
