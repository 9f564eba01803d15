/*
 * Turns the decentral-module units of the configuration model into ET 200Pro devices. Units linked
 * to another unit through a visible, set connect-to option are skipped. Each remaining unit is
 * built unitFactor times, each copy under its own project. A copy is filled with the unit's module
 * rows, opening a fresh builder whenever one refuses a module, and then gets a panel for the
 * unit's interface module.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200ProDeviceCreator : DeviceCreator
    {
        public Et200ProDeviceCreator(ResultCalculatorBase resultCalculator,
                                     CompositionToProjectMapping compositionToProjectMapping,
                                     DeviceCollector deviceCollector)
            : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        public override void CreateDevices(IResultWorker worker)
        {
            var units = StructureHelper.GetAllUnits(Model, StructureNames.DecentralModules.NameOutside);
            foreach (var unit in units)
            {
                // Cancellation is checked per unit and per copy; returning leaves already created
                // devices in place.
                if (worker != null && worker.CancellationPending)
                    return;

                var unitToConnectToOption = StructureHelper.GetUnitToConnectToOption(Model, unit);
                if (!unitToConnectToOption.Visible || !unitToConnectToOption.HasValue)
                {
                    CreateDevicesForUnit(unit, worker);
                }
            }
        }

        private void CreateDevicesForUnit(Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement unit, IResultWorker worker)
        {
            var unitFactor = StructureHelper.GetSelectedUnitFactor(Model, unit);
            for (var unitFactorNumber = 0; unitFactorNumber < unitFactor; unitFactorNumber++)
            {
                if (worker != null && worker.CancellationPending)
                    return;

                Project parent = CreateProjectForUnit(unit, unitFactorNumber, unitFactor);
                CreateDevicesForUnit(unit, parent);

                ResetNetworkingGroupId();
            }
        }

        void CreateDevicesForUnit(Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorListElement unit, Project parent)
        {
            var rowDatas = Helper.ModuleRowDataHelper
                .GetModuleRowDataForUnit(ServiceWrapper, Model, unit).ToList();
            var builder = CreateEt200ProBuilderWithIm(unit, parent);
            foreach (var rowData in rowDatas)
            {
                // Each row contributes its MLFB ModuleCount times; a row with count 3 calls
                // AddModule three times with the same MLFB.
                foreach (var module in Enumerable.Repeat(rowData.Mlfb, rowData.ModuleCount))
                {
                    // A refused module is retried once on a newly created builder, and the earlier
                    // builder is not revisited. If the new builder also refuses the module, an
                    // exception is thrown.
                    if (!builder.AddModule(module))
                    {
                        builder = CreateEt200ProBuilderWithIm(unit, parent);
                        if (!builder.AddModule(module))
                        {
                            throw new PlantConfiguratorException(
                                "Could not add module to newly created ET 200Pro device: " + module);
                        }
                    }
                }
            }
            // First throws if the unit has no unit/IM pair; the panel is created once per copy,
            // after all modules are placed.
            var unitImPair = StructureHelper.GetUnitImPairsOutside(Model).First(pair => pair.Unit == unit);
            CreatePanel(unit, parent, unitImPair.Im);
        }
    }
}
