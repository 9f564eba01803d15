/*
 * Builds ET 200MP devices for each unit/interface-module pair found inside the model.
 * CreateDevices walks the pairs. For each pair, the selected unit factor sets how many projects
 * are created. A project can hold several devices, because a new builder is started whenever the
 * current one rejects a module. The module rows and their front-connector accessories are computed
 * once per pair and reused for every copy. After each copy's modules are added, a panel is created
 * and the networking group id is reset.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    /// <summary>
    /// Device creator for ET200-MP devices.
    /// </summary>
    internal class Et200MpDeviceCreator : DeviceCreator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Et200MpDeviceCreator"/> class.
        /// </summary>
        /// <param name="resultCalculator">The result calculator.</param>
        /// <param name="compositionToProjectMapping">The mapping of the composition data.</param>
        /// <param name="deviceCollector">The device collector.</param>
        public Et200MpDeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector)
            : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        /// <summary>
        /// Adds the peripheral memory card only when the model's option both has a value and is
        /// visible; otherwise the device gets no card.
        /// </summary>
        private void AddMemoryCardIfNecessary(UnitImPair unitImPair, BuilderBase builder)
        {
            var optionalMemoryCardMlfb = StructureHelper.GetPeripheryMemoryCardMlfbOption(Model, unitImPair.Im);
            if (optionalMemoryCardMlfb.HasValue && optionalMemoryCardMlfb.Visible)
            {
                builder.AddAccessory(optionalMemoryCardMlfb.Value);
            }
        }

        public override void CreateDevices(IResultWorker worker)
        {
            var pairs = StructureHelper.GetUnitImPairsInside(Model);
            foreach (var unitImPair in pairs)
            {
                // Cancellation is checked between pairs; returning keeps the devices already built
                // and skips the remaining pairs.
                if (worker != null && worker.CancellationPending)
                {
                    return;
                }

                CreateDevicesForEt200MpUnit(unitImPair, worker);
            }
        }

        private void CreateDevicesForEt200MpUnit(UnitImPair unitImPair, IResultWorker worker)
        {
            var unitFactor = StructureHelper.GetSelectedUnitFactor(Model, unitImPair.Unit);
            // ToList evaluates the rows once, so every copy in the loop below reuses the same
            // list.
            var moduleRows = GetEt200MpUnitModules(Model, unitImPair.Unit).ToList();
            // One project per unit factor step: a factor of 3 gives indices 0, 1 and 2, each with
            // its own project and devices.
            for (var index = 0; index < unitFactor; index++)
            {
                var project = CreateProjectForUnit(unitImPair.Unit, index, unitFactor);

                var builder = CreateEt200MpBuilder(unitImPair, project);

                foreach (var moduleWithAccessory in moduleRows)
                {
                    // Returning here also skips CreatePanel and ResetNetworkingGroupId for the
                    // copy in progress.
                    if (worker != null && worker.CancellationPending)
                    {
                        return;
                    }

                    // When the current builder rejects the module, a fresh device is started in
                    // the same project and the module is retried once. A rejection by that new
                    // device throws.
                    if (!builder.AddModule(moduleWithAccessory.ModuleMlfb))
                    {
                        builder = CreateEt200MpBuilder(unitImPair, project);
                        if (!builder.AddModule(moduleWithAccessory.ModuleMlfb))
                        {
                            throw new PlantConfiguratorException(
                                $"Could not add module to newly created ET 200MP device: {moduleWithAccessory.ModuleMlfb}");
                        }
                    }

                    // Accessories go to whichever builder accepted the module, so they follow it
                    // into a newly started device.
                    foreach (var accessoryMlfb in moduleWithAccessory.AccessoryMlfbs)
                    {
                        builder.AddAccessory(accessoryMlfb);
                    }
                }

                CreatePanel(unitImPair.Unit, project, unitImPair.Im);

                ResetNetworkingGroupId();
            }
        }


        /// <summary>
        /// Each device is named from its parent project, given the unit's maximum width and the
        /// selected interface module's article. The memory card is added here, so every device
        /// split from a unit gets one when the option applies.
        /// </summary>
        private BuilderBase CreateEt200MpBuilder(UnitImPair unitImPair, Project parent)
        {
            var name = CreateDeviceName(parent, "ET200_MP");

            var maxWidth = StructureHelper.GetUnitMaxWidthOption(Model, unitImPair.Unit).Value;

            var imMlfb = StructureHelper.GetImMlfbOption(Model, unitImPair.Im).Value;

            var builder = CreateEt200MpBuilder(name, imMlfb, maxWidth, parent);

            AddMemoryCardIfNecessary(unitImPair, builder);

            return builder;
        }

        private IEnumerable<ModuleWithAccessories> GetEt200MpUnitModules(IGraph model, UserSelectionConfiguratorListElement unit)
        {
            var frontPlugAccessoryGroup = StructureHelper.GetSelectedDentralModulesFrontPlugArticleGroup(model);

            var moduleRows = ModuleRowDataHelper.GetModuleRowDataForUnit(ServiceWrapper, model, unit);

            // Each module row is paired with one accessory from the selected front-plug article
            // group, tagged as a front connector.
            return CreateModulesWithOneAccessory(moduleRows, frontPlugAccessoryGroup, "FrontConnector");
        }
    }
}
