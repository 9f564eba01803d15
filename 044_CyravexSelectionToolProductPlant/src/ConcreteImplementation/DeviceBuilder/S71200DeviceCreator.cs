/*
 * Turns the user's selection model into an S7-1200 control device. CreateDevices creates the
 * builder and adds a communication module when neither the CPU nor any selected module supports
 * the chosen network type. It then adds every central module row as many times as its count, and
 * after that the ASi masters whose units connect to CentralModules. Last, it creates the panel. If
 * any module finds no slot, an error message is recorded and the method returns before the panel
 * is created. Cancellation is checked once per module row.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.Builder;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using UserSelectionModel = Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Project = Cyravex.Business.SelectionTool.Model.Project;

// ReSharper disable PossibleMultipleEnumeration

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class S71200DeviceCreator : DeviceCreator
    {
        public S71200DeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector) 
            : base(resultCalculator, compositionToProjectMapping, deviceCollector) { }

        /// <summary>
        /// Returns true when the unit has no decoupling Mlfb, so a missing option never counts as a
        /// failure.
        /// </summary>
        private bool AddAsiDecouplingModule(BuilderBase builder, UserSelectionModel.UserSelectionConfiguratorListElement asiUnit)
        {
            var asiDecouplingMlfbOption = AsiStructureHelper.GetAsiDecouplingMlfbOption(Model, asiUnit);

            if (!asiDecouplingMlfbOption.HasValue)
            {
                return true;
            }

            var decouplingMlfb = asiDecouplingMlfbOption.Value;

            // The Mlfb is tried as a module first; AddAccessory runs only when that fails, and a
            // non-null result counts as success.
            return builder.AddModule(decouplingMlfb) || null != builder.AddAccessory(decouplingMlfb);
        }

        private void AddAsiMasters(BuilderBase builder)
        {
            var asiSetting = StructureHelper.GetAsInterfaceOption(Model);

            // ASi masters are added only when the option is both visible and set to true.
            if (!asiSetting.Visible || !asiSetting.ValueIsEqualTo(true))
            {
                return;
            }

            foreach (var asiUnit in StructureHelper.GetAllAsiUnits(Model))
            {
                var asiCompositionPlugTo = StructureHelper.GetAsiCompositionToConnectToOption(Model, asiUnit);
                var compositionToPlugTo = UnitConnectionHelper.GetSelectedCompositionToConnectTo(Model, asiCompositionPlugTo);

                // Units connected to any composition other than CentralModules are skipped here.
                if (compositionToPlugTo.Name != "CentralModules")
                {
                    continue;
                }

                var asiMasterMlfb = AsiStructureHelper.GetAsiMasterMlfbOption(Model, asiUnit).Value;
                var addedModule = builder.AddModule(asiMasterMlfb);

                // The power supply accessory is added only when the master itself was placed.
                if (addedModule)
                {
                    AddPowerSupplyAccessory(builder, asiUnit);
                }

                // The decoupling module is attempted even when the master failed; either failure
                // then ends the loop.
                var addedDecoupling = AddAsiDecouplingModule(builder, asiUnit);

                // Returning here stops at the first failing unit, so later ASi units are not
                // processed, while modules already added stay in place.
                if (!addedModule || !addedDecoupling)
                {
                    AddErrorMessage("PlantConfigurator.ErrorMessage.NoSlotForAsiMasterS71200");

                    return;
                }
            }
        }

        private void AddPowerSupplyAccessory(BuilderBase builder, UserSelectionModel.UserSelectionConfiguratorListElement asiUnit)
        {
            var asiPowerSupplyMlfbOption = AsiStructureHelper.GetAsiPowerSupplyMlfbOption(Model, asiUnit);

            if (!asiPowerSupplyMlfbOption.HasValue)
            {
                return;
            }

            var powerSupplyMlfb = asiPowerSupplyMlfbOption.Value;

            builder.AddAccessory(powerSupplyMlfb);
        }


        public override void CreateDevices(IResultWorker worker)
        {
            // The system maximum width is passed to the builder as the CPU/IM amount.
            var cpuImAmount = StructureHelper.GetSystemMaxWidth(Model);
            var cpuMlfb = StructureHelper.GetCpuMlfbOption(Model).Value;

            var projectForControl = GetProjectForControl();
            var pageCentralModules = UserSelectionStructureHelper.GetPage(Model, "CentralModules");

            var builder = CreateS71200Builder(
                cpuImAmount,
                cpuMlfb,
                projectForControl);

            // ToList makes the rows a list, so SupportsNetworkType and the loop below read the
            // same rows.
            var moduleRows = ModuleRowDataHelper.GetCentralModuleRowData(ServiceWrapper, Model).ToList();
            var networkTypeString = StructureHelper.GetSelectedNetworkType(Model);

            // The communication module is added before any central module, so it is placed before
            // the rows take their slots.
            if (!SupportsNetworkType(cpuMlfb, moduleRows, networkTypeString))
            {
                builder.AddModule(GetS71200CommunicationModule(networkTypeString));
            }

            foreach (var row in moduleRows)
            {
                // Cancelling returns without adding ASi masters or creating the panel.
                if (worker != null && worker.CancellationPending)
                {
                    return;
                }

                // Each row adds its Mlfb ModuleCount times. A row with count 3 makes three
                // AddModule calls, and the first false ends the whole creation.
                for (var i = 0; i < row.ModuleCount; i++)
                {
                    if (!builder.AddModule(row.Mlfb))
                    {
                        AddErrorMessage("PlantConfigurator.ErrorMessage.NoSlotForModuleS71200");

                        return;
                    }
                }
            }

            AddAsiMasters(builder);

            var pageCpuIm = UserSelectionStructureHelper.GetPage(Model, "CpuIm");

            CreatePanel(pageCentralModules, projectForControl, pageCpuIm);
        }

        /// <summary>
        /// Profibus is matched on Profibus-master support, and every other type on plain network
        /// support. First throws InvalidOperationException if no member of the group matches.
        /// </summary>
        private string GetS71200CommunicationModule(string networkType)
        {
            var membersOfCommunicationModuleArticleGroup = ServiceWrapper.GetArticleGroupMembers("S7_1200", "CommunicationModule");

            if (networkType == "Profibus")
            {
                return membersOfCommunicationModuleArticleGroup.First(mlfb => ServiceWrapper.SupportsProfibusMaster(mlfb, "S7_1200"));
            }

            return membersOfCommunicationModuleArticleGroup.First(mlfb => ServiceWrapper.SupportsNetworkType(mlfb, networkType));
        }

        /// <summary>
        /// True if the CPU or at least one selected module row supports the network type; Any stops
        /// at the first supporting row.
        /// </summary>
        private bool SupportsNetworkType(string cpuMlfb, IEnumerable<ModuleRowData> moduleRows, string networkType)
        {
            var cpuSuppliesNetwork = ServiceWrapper.SupportsNetworkType(cpuMlfb, networkType);
            var anyModuleSuppliesNetwork = moduleRows.Any(row => ServiceWrapper.SupportsNetworkType(row.Mlfb, networkType));

            return cpuSuppliesNetwork || anyModuleSuppliesNetwork;
        }
    }
}
