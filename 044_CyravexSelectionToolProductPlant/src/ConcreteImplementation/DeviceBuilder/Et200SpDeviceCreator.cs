/*
 * Builds ET 200SP devices for each unit/IM pair inside the model, one project per copy of the unit
 * factor. When the model holds both ET 200SP and ET 200AL units and this unit has connected units,
 * it also builds the connected ET 200AL devices. For each copy, CreateEt200SpAndEt200Al fills SP
 * devices with a BaSend module, AS-i masters and modules, starting a new device whenever one is
 * full. It records every SP device in a list. The ET 200AL step then consumes that list, hosting
 * connected units' modules in those SP devices and falling back to standalone AL devices with
 * their own IM once the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200SpDeviceCreator : DeviceCreator
    {
        public Et200SpDeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector)
            : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        /// <summary>
        /// Places masters from the top of the stack until one is rejected, popping only those that
        /// fit, so the rest wait for the next device. Each placed master's non-empty accessory
        /// order numbers follow it.
        /// </summary>
        private static void AddAsiMasters(Stack<KeyValuePair<string, List<string>>> masters, Et200SpBuilder builder)
        {
            if (masters.Count == 0)
            {
                return;
            }
            var initialCount = masters.Count;
            while (masters.Count > 0)
            {
                // Peeked, not popped: a master leaves the stack only after it and its accessories
                // are in the device.
                var master = masters.Peek();
                var masterMlfb = master.Key;
                if (!builder.AddAsiMaster(masterMlfb))
                {
                    break;
                }
                foreach (var accessory in master.Value.Where(accessory => !string.IsNullOrEmpty(accessory)))
                {
                    builder.AddAccessory(accessory);
                }
                masters.Pop();
            }
            // With 3 masters and the first rejected, the count stays 3 and this throws; if 2 fit,
            // the count is 1 and the method returns. The throw is what ends the leftover-master
            // loop in CreateEt200SpAndEt200Al.
            if (initialCount == masters.Count)
            {
                throw new PlantConfiguratorException("Could not add any AS-i Masters.");
            }
        }

        //---------------------------------------------------------------------
        public override void CreateDevices(IResultWorker worker)
        {
            foreach (var unitImPair in StructureHelper.GetUnitImPairsInside(Model))
            {
                if (!(worker == null) && worker.CancellationPending)
                {
                    return;
                }
                CreateDevicesForUnit(unitImPair, worker);
            }
        }

        private void CreateDevicesForUnit(UnitImPair unitImPair, IResultWorker worker)
        {
            var selectedUnitFactor = StructureHelper.GetSelectedUnitFactor(Model, unitImPair.Unit);
            for (var i = 0; i < selectedUnitFactor; i++)
            {
                if (!(worker == null) && worker.CancellationPending)
                {
                    return;
                }
                var project = CreateProjectForUnit(unitImPair.Unit, i, selectedUnitFactor);
                CreateEt200SpAndEt200Al(unitImPair, worker, i, project);
                ResetNetworkingGroupId();
            }
        }

        /// <summary>
        /// Takes the first remaining SP device out of the list, so each SP device hosts at most one
        /// AL builder. With none left, a standalone AL device with its own IM is built instead.
        /// </summary>
        private Et200AlBuilder CreateEt200AlBuilderInEt200SpIfPossible(UserSelectionConfiguratorListElement unit, ICollection<Cyravex.Business.SelectionTool.Model.Device> et200SpDevices, Cyravex.Business.SelectionTool.Model.Project parent)
        {
            if (!et200SpDevices.Any())
            {
                return CreateEt200AlBuilderWithIm(unit, parent);
            }
            var device = et200SpDevices.First();
            et200SpDevices.Remove(device);
            var moduleDistanceOption = StructureHelper.GetUnitModuleDistanceOption(Model, unit);
            return CreateEt200AlInEt200SpBuilder(moduleDistanceOption.Value, device);                
        }

        private void CreateEt200AlDevicesConnectedToEt200Sp(UserSelectionConfiguratorListElement et200SpUnit, IResultWorker worker, int copyNumberEt200Sp, ICollection<Cyravex.Business.SelectionTool.Model.Device> et200SpDevices, Cyravex.Business.SelectionTool.Model.Project parent)
        {
            var connectedUnits = UnitConnectionHelper.GetConnectedUnits(Model, et200SpUnit);
            foreach (var unit in connectedUnits)
            {
                // Each connected unit is mapped to this SP unit's copy number and project before
                // its devices are built.
                AddCompositionToProjectMapping(unit, copyNumberEt200Sp, parent);
                if (!(worker == null) && worker.CancellationPending)
                {
                    return;
                }
                // The SP device list is shared across connected units, so a later unit only gets
                // the SP devices earlier units left unused.
                CreateEt200AlDevicesInEt200SpIfPossible(unit, et200SpDevices, parent);
            }
        }

        private void CreateEt200AlDevicesInEt200SpIfPossible(UserSelectionConfiguratorListElement unit, ICollection<Cyravex.Business.SelectionTool.Model.Device> et200SpDevices, Cyravex.Business.SelectionTool.Model.Project parent)
        {
            var moduleRowData = GetModuleRowData(unit);
            var builder = CreateEt200AlBuilderInEt200SpIfPossible(unit, et200SpDevices, parent);
            foreach (var moduleRow in moduleRowData)
            {
                foreach (var mlfb in Enumerable.Repeat(moduleRow.Mlfb, moduleRow.ModuleCount))
                {
                    if (!builder.AddModule(mlfb))
                    {
                        // When the current builder is full, the remaining SP devices are tried one
                        // by one. Each is removed from the list whether or not it accepts the
                        // module.
                        var foundCapacity = false;
                        while (et200SpDevices.Any())
                        {
                            builder = CreateEt200AlBuilderInEt200SpIfPossible(unit, et200SpDevices, parent);
                            if (builder.AddModule(mlfb))
                            {
                                foundCapacity = true;
                                break;
                            }
                        }
                        // Here the list is empty, so the next builder is a standalone AL device
                        // with an IM. A module it rejects can never be placed.
                        if (!foundCapacity)
                        {
                            builder = CreateEt200AlBuilderInEt200SpIfPossible(unit, et200SpDevices, parent);
                            if (!builder.AddModule(mlfb))
                            {
                                throw new PlantConfiguratorException("Could not add module to newly created ET 200AL device or rack: " + mlfb);
                            }
                        }
                    }
                }
            }
            CreatePanel(unit, parent, unit);
        }
        
        private void CreateEt200SpAndEt200Al(UnitImPair unitImPair, IResultWorker worker, int copyNumberEt200Sp, Cyravex.Business.SelectionTool.Model.Project parent)
        {
            // Communication processor rows come first, so they are placed before other modules.
            var moduleRowData = GetModuleRowData(unitImPair.Unit);
            var builder = CreateEt200SpBuilderFromUnitImPair(unitImPair, parent);
            var et200SpDevices = new List<Cyravex.Business.SelectionTool.Model.Device>{ builder.Device };

            // Defaults to 1 when the "DecentralModules" option has no value.
            var minLoadGroups = StructureHelper.GetMinLoadGroupsOption(Model, "DecentralModules").GetValueOrDefault(1);
            var needBaSend = NeedBaSend(unitImPair);
            if (needBaSend)
            {
                // Every SP device gets its BaSend module first, then AS-i masters, then modules;
                // new devices below repeat this order.
                builder.AddBaSendModule();
            }
            // Reversed so the first master yielded ends on top of the stack. For A, B, C, the
            // pushes are C, B, A, and A is placed first.
            var asiMasters = new Stack<KeyValuePair<string, List<string>>>(GetAsiMasters(unitImPair.Unit).Reverse());
            AddAsiMasters(asiMasters, builder);

            foreach (var moduleRow in moduleRowData)
            {
                // Row properties must be set before AddModuleWithBaseUnit, and again on each new
                // builder.
                builder.SetCurrentModuleProperties(moduleRow);
                foreach (var mlfb in Enumerable.Repeat(moduleRow.Mlfb, moduleRow.ModuleCount))
                {
                    if (!(worker == null) && worker.CancellationPending)
                    {
                        return;
                    }
                    // A full device is closed with InsertAdditionalLoadGroups before the
                    // replacement gets the same setup and the module is retried; a rejection on
                    // the fresh device throws.
                    if (!builder.AddModuleWithBaseUnit())
                    {
                        builder.InsertAdditionalLoadGroups(minLoadGroups);
                        builder = CreateEt200SpBuilderFromUnitImPair(unitImPair, parent);                        
                        et200SpDevices.Add(builder.Device);
                        if (needBaSend)
                        {
                            builder.AddBaSendModule();
                        }
                        AddAsiMasters(asiMasters, builder);
                        builder.SetCurrentModuleProperties(moduleRow);
                        if (!builder.AddModuleWithBaseUnit())
                        {
                            throw new PlantConfiguratorException("Could not add module to newly created ET 200SP device: " + mlfb);
                        }
                    }
                }
            }

            // Masters left after all modules get further SP devices. Each pass places at least one
            // master or throws, so the loop ends.
            while (asiMasters.Count > 0)
            {
                builder.InsertAdditionalLoadGroups(minLoadGroups);
                builder = CreateEt200SpBuilderFromUnitImPair(unitImPair, parent);
                et200SpDevices.Add(builder.Device);
                if (needBaSend)
                {
                    builder.AddBaSendModule();
                }
                AddAsiMasters(asiMasters, builder);
            }

            // Closes the last device; every SP device created here gets InsertAdditionalLoadGroups
            // once, when the next one replaces it or here.
            builder.InsertAdditionalLoadGroups(minLoadGroups);

            if (needBaSend)
            {
                // Only with BaSend are connected AL units built, and they receive every SP device
                // of this copy as possible hosts.
                CreateEt200AlDevicesConnectedToEt200Sp(unitImPair.Unit, worker, copyNumberEt200Sp, et200SpDevices, parent);
            }

            // The panel for this copy is tied to the IM of the pair rather than to the unit.
            CreatePanel(unitImPair.Unit, parent, unitImPair.Im);
        }

        private Et200SpBuilder CreateEt200SpBuilderFromUnitImPair(UnitImPair unitImPair, Cyravex.Business.SelectionTool.Model.Project parent)
        {
            // Width defaults to 200 when the unit's option has no value.
            var maxDeviceWidth = StructureHelper.GetUnitMaxWidthOption(Model, unitImPair.Unit).GetValueOrDefault(200);
            // The IM's order number becomes the base module of every SP device of this pair.
            var baseModuleMlfb = StructureHelper.GetImMlfbOption(Model, unitImPair.Im).Value;
            var deviceName = CreateDeviceName(parent, "ET200_SP");
            return CreateEt200SpBuilder(deviceName, baseModuleMlfb, maxDeviceWidth, parent, unitImPair);
        }

        private IEnumerable<KeyValuePair<string, List<string>>> GetAsiMasters(UserSelectionConfiguratorListElement et200SpUnit)
        {
            var asInterfaceOption = StructureHelper.GetAsInterfaceOption(Model);
            // Yields nothing unless the AS-i option is visible and set to true.
            if (!asInterfaceOption.Visible || !asInterfaceOption.ValueIsEqualTo(true))
            {
                yield break;
            }
            var asiUnits = StructureHelper.GetAllAsiUnits(Model);
            foreach (var asiUnit in asiUnits)
            {
                var compositionToConnectToOption = StructureHelper.GetAsiCompositionToConnectToOption(Model, asiUnit);
                var compositionToConnectTo = UnitConnectionHelper.GetSelectedCompositionToConnectTo(Model, compositionToConnectToOption);
                var asimPowerSupplyOption = AsiStructureHelper.GetAsiPowerSupplyMlfbOption(Model, asiUnit);
                // A missing power supply or decoupling order number becomes an empty string, which
                // AddAsiMasters filters out.
                var powerSupplyMlfb = asimPowerSupplyOption.HasValue ? asimPowerSupplyOption.Value : string.Empty;
                var decouplingOption = AsiStructureHelper.GetAsiDecouplingMlfbOption(Model, asiUnit);
                var decouplingMlfb = decouplingOption.HasValue ? decouplingOption.Value : string.Empty;
                var mlfbs = new List<string> { powerSupplyMlfb, decouplingMlfb };                
                // Only AS-i units whose selected composition is this SP unit contribute masters.
                if (compositionToConnectTo != et200SpUnit)
                {
                    continue;
                }
                var asiMasterMlfbOption = AsiStructureHelper.GetAsiMasterMlfbOption(Model, asiUnit);
                // An AS-i unit for this composition without a master order number is skipped, and
                // later AS-i units are still looked at.
                if (!asiMasterMlfbOption.HasValue)
                {
                    continue;
                }
                yield return new KeyValuePair<string, List<string>>(asiMasterMlfbOption.Value, mlfbs);
            }
        }

        private IEnumerable<ModuleRowData> GetModuleRowData(UserSelectionConfiguratorListElement unit)
        {            
            var sendModuleRows = new List<ModuleRowData>();
            var otherModuleRows = new List<ModuleRowData>();            
            // Rows whose order number is a communication processor are gathered first, each group
            // keeping its order. For example, X, CP1, Y, CP2 become CP1, CP2, X, Y.
            foreach (var moduleRowData in ModuleRowDataHelper.GetModuleRowDataForUnit(ServiceWrapper, Model, unit))
            {
                if (ServiceWrapper.IsCommunicationProcessor(moduleRowData.Mlfb))
                {
                    sendModuleRows.Add(moduleRowData);
                }
                else
                {
                    otherModuleRows.Add(moduleRowData);
                }
            }
            return sendModuleRows.Concat(otherModuleRows);
        }

        private bool NeedBaSend(UnitImPair unitImPair)
        {
            // True only if the model holds both ET 200SP and ET 200AL units and this unit has at
            // least one connected unit.
            return UnitConnectionHelper.HasEt200SpAndAl(Model) && UnitConnectionHelper.GetConnectedUnits(Model, unitImPair.Unit).Any();
        }
    }
}
