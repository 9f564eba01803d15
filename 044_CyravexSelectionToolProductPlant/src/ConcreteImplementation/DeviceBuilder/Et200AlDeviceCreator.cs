/*
 * Builds ET 200AL devices for the units found under "DecentralModulesOutside", skipping any unit
 * whose connect-to option is both visible and set. Each remaining unit is built once per copy of
 * its selected unit factor, and each copy gets its own project. Within a copy, modules are poured
 * into a builder that starts with an IM, and a fresh builder is started whenever a module no
 * longer fits. A panel ends each copy, and the networking group id is reset before the next copy.
 */
using System.Linq;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200AlDeviceCreator : DeviceCreator
    {
        public Et200AlDeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector)
            : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        //---------------------------------------------------------------------
        public override void CreateDevices(IResultWorker worker)
        {
            foreach (var unit in StructureHelper.GetAllUnits(Model, "DecentralModulesOutside"))
            {
                // Cancellation is checked before each unit; a null worker means the loop runs to
                // the end.
                if (!(worker == null) && worker.CancellationPending)
                {
                    return;
                }
                var unitToConnectToOption = StructureHelper.GetUnitToConnectToOption(Model, unit);
                //ET200AL devices which are connected to CPU, IM or CP will be created while creating ET200SP devices so we want to skip them here.
                if (!(unitToConnectToOption.Visible && unitToConnectToOption.HasValue))
                {
                    CreateDevicesForUnit(unit, worker);
                }
            }
        }

        private void CreateDevicesForUnit(UserSelectionConfiguratorListElement unit, IResultWorker worker)
        {
            var selectedUnitFactor = StructureHelper.GetSelectedUnitFactor(Model, unit);
            // A factor of 0 or less creates nothing; a factor of 2 builds copies 0 and 1, each
            // passing the factor on to CreateProjectForUnit.
            for (var i = 0; i < selectedUnitFactor; i++)
            {
                if (!(worker == null) && worker.CancellationPending)
                {
                    return;
                }
                var project = CreateProjectForUnit(unit, i, selectedUnitFactor);
                CreateDevicesForUnit(unit, project);
                // Runs once per copy, after that copy's devices and panel have been built.
                ResetNetworkingGroupId();
            }
        }

        private void CreateDevicesForUnit(UserSelectionConfiguratorListElement unit, Cyravex.Business.SelectionTool.Model.Project parent)
        {
            var moduleRowData = ModuleRowDataHelper.GetModuleRowDataForUnit(ServiceWrapper, Model, unit).ToList();
            var builder = CreateEt200AlBuilderWithIm(unit, parent);
            foreach (var moduleRow in moduleRowData)
            {
                // Each row expands into ModuleCount placements of the same order number, so a row
                // with count 3 calls AddModule three times, and a count of 0 adds nothing.
                foreach (var mlfb in Enumerable.Repeat(moduleRow.Mlfb, moduleRow.ModuleCount))
                {
                    // A false result means the current device is full, so a new ET 200AL with its
                    // own IM takes over; if even the empty new device rejects the module, it can
                    // never be placed and the build stops.
                    if (!builder.AddModule(mlfb))
                    {
                        builder = CreateEt200AlBuilderWithIm(unit, parent);
                        if (!builder.AddModule(mlfb))
                        {
                            throw new PlantConfiguratorException("Could not add module to newly created ET 200AL device: " + mlfb);
                        }
                    }
                }
            }
            CreatePanel(unit, parent, unit);
        }
    }
}
