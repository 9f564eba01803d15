/*
 * Creates an S7-1500 control device and moves modules into ET200MP stations once the central rack
 * is full. Central module rows are paired with a front connector accessory and sorted, so that
 * modules not assignable to ET200_MP come first. Each module goes to the current builder. When a
 * module does not fit, a new ET200MP builder replaces the current one, and a module that does not
 * fit even there ends creation with an error. Each module's accessories go to the builder that
 * took it, and the panel is created at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Builder;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Project = Cyravex.Business.SelectionTool.Model.Project;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class S71500DeviceCreator : DeviceCreator
    {
        public S71500DeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping,
            DeviceCollector deviceCollector) : base(resultCalculator, compositionToProjectMapping, deviceCollector) { }

        /// <summary>
        /// Used as the sort key. False sorts before true, so modules that cannot go into an ET200MP
        /// are placed centrally while central slots remain.
        /// </summary>
        private bool CanBePluggedIntoEt200Mp(ModuleWithAccessories moduleWithAccessories)
        {
            return ServiceWrapper.IsAssignedToDeviceType(moduleWithAccessories.ModuleMlfb, "ET200_MP");
        }        

        public override void CreateDevices(IResultWorker worker)
        {
            var cpuImAmount = StructureHelper.GetSystemMaxWidth(Model);
            var projectForControl = GetProjectForControl();
            var pageCentralModules = UserSelectionStructureHelper.GetPage(Model, "CentralModules");
            var builder = CreateS71500Builder(cpuImAmount, StructureHelper.GetCpuMlfbOption(Model).Value, projectForControl);
            // The IM is resolved before any module is placed, so the exception for a missing IM is
            // raised even when no expansion station turns out to be needed.
            var imMlfbET200Mp = GetEt200MpImMlfb();
            
            foreach (var moduleRow in GetS71500Modules(Model))
            {
                if (worker != null && worker.CancellationPending)
                {
                    return;
                }

                // On failure the builder variable is replaced, so all later modules go to the new
                // ET200MP. Each time that station fills, another one is created.
                if (!builder.AddModule(moduleRow.ModuleMlfb))
                {
                    var deviceName = CreateDeviceName(projectForControl, "ET200_MP");

                    builder = CreateEt200MpBuilder(deviceName, imMlfbET200Mp, cpuImAmount, projectForControl);

                    // Failing in a freshly created, empty ET200MP means the module cannot be
                    // placed anywhere, so creation ends without a panel.
                    if (!builder.AddModule(moduleRow.ModuleMlfb))
                    {
                        AddErrorMessage("PlantConfigurator.ErrorMessage.NoSlotForModuleS71200");

                        return;
                    }
                }

                // Accessories follow their module into whichever builder placed it; the
                // AddAccessory result is not checked.
                foreach (var accessory in moduleRow.AccessoryMlfbs)
                {
                    builder.AddAccessory(accessory);
                }
            }

            var pageCpuIm = UserSelectionStructureHelper.GetPage(Model, "CpuIm");

            CreatePanel(pageCentralModules, projectForControl, pageCpuIm);
        }

        private string GetEt200MpImMlfb()
        {
            var networkType = StructureHelper.GetSelectedNetworkType(Model);
            var allIms = MlfbHelper.GetAvailableIms(Model, ServiceWrapper, "ET200_MP", networkType).ToList();

            // An empty IM list throws PlantConfiguratorException, which aborts CreateDevices.
            if (!allIms.Any())
            {
                throw new PlantConfiguratorException("Could not find a suitable Im.");
            }

            // An IM from the HighFeature group is preferred; otherwise the first available one is
            // used, which exists because the list is non-empty.
            return allIms.FirstOrDefault(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb, "HighFeature")) ?? allIms.FirstOrDefault();
        }

        private IEnumerable<ModuleWithAccessories> GetS71500Modules(IGraph model)
        {
            var selectedArticleGroup = StructureHelper.GetSelectedCentralModulesFrontPlugArticleGroup(model);
            var moduleRows = ModuleRowDataHelper.GetCentralModuleRowData(ServiceWrapper, model);
            var modulesWithAccessories = CreateModulesWithOneAccessory(moduleRows, selectedArticleGroup, "FrontConnector");

            // OrderBy is a stable sort, so modules keep their original row order within each of
            // the two groups.
            return modulesWithAccessories.OrderBy(CanBePluggedIntoEt200Mp);
        }
    }
}
