/*
 * Creates the devices for a software controller selection, reading the chosen options from the
 * model. An IPC is added only when its option is visible and set and a default MLFB is found for
 * it. A display panel is added when its option is set, and the software controller device is
 * always created last. All devices go into the one project returned for the control.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class S71500SoftwareControllerDeviceCreator : DeviceCreator
    {
        public S71500SoftwareControllerDeviceCreator(ResultCalculatorBase resultCalculator, CompositionToProjectMapping compositionToProjectMapping, DeviceCollector deviceCollector)
            : base(resultCalculator, compositionToProjectMapping, deviceCollector)
        {
        }

        public override void CreateDevices(IResultWorker worker)
        {
            var softwareControllerMlfb = StructureHelper.GetSoftwareControllerMlfbOption(Model).Value;
            var devicePartOfProject = GetProjectForControl();

            var ipcOption = StructureHelper.GetIpcOption(Model);
            // A hidden option or one without a value adds no IPC.
            if (ipcOption.Visible && ipcOption.HasValue)
            {
                var ipcDeviceType = ipcOption.Value;
                var ipcMlfb = GetIpcMlfb(ipcDeviceType);
                if (!string.IsNullOrEmpty(ipcMlfb))
                {
                    CreateIpc(ipcDeviceType, ipcMlfb, devicePartOfProject);
                }
            }

            var displayOption = StructureHelper.GetPcSystemDisplayPanelOption(Model);
            if (displayOption.Visible && displayOption.HasValue)
            {
                // The thin client connection selects the thin client device type; any other
                // connection selects the wide flat panel type.
                var deviceType = StructureHelper.GetPcSystemDisplayConnectionOption(Model).Value ==
                    "PlantConfigurator.CpuIm.PcSystemDisplay.Connection.ThinClient"
                    ? "IndustrialThinClients"
                    : "IndustrialFlatPanelWide";
                CreateIpc(deviceType, displayOption.Value, devicePartOfProject);
            }

            // Runs whether or not an IPC or a display was created.
            CreateS71500SoftwareControllerDevice("S7_1500_Software_Controller", softwareControllerMlfb,
                devicePartOfProject);
        }

        private string GetIpcMlfb(string ipcDeviceType)
        {
            var communicationOption = StructureHelper.GetCommunicationOption(Model);
            if (communicationOption.HasValue)
            {
                var communication = communicationOption.Value;
                // Profibus and Profinet each read their own default MLFB property of the IPC type.
                if (communication == "PlantConfigurator.System.Profibus" ||
                communication == "PlantConfigurator.System.Profinet")
                {
                return
                    ServiceWrapper.ProductService.GetPropertyValueById(ipcDeviceType, communication == "PlantConfigurator.System.Profibus" ? "DefaultMlfbForPcSystemProfibus" : "DefaultMlfbForPcSystemProfinet")
                    .AsString();
                }
            }
            // Reached when there is no communication option or it is neither Profibus nor
            // Profinet, so CreateDevices fails for a visible IPC in that case.
            throw new PlantConfiguratorException("communicationOption not found");
        }
    }
}
