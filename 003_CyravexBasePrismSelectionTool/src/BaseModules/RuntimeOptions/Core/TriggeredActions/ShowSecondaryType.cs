/*
 * Decides, on the "RuntimeOptions" trigger, which type selector the current device shows and fills
 * its choices. The device type id given to the constructor picks the branch. "RuntimeOptionsCPU"
 * shows the control device type option, hides and clears the panel article option, and offers the
 * distinct product types of all "RuntimeOptions" group articles. "RuntimeOptions" shows the panel
 * type option, hides and clears the CPU article option, and offers the distinct product types of
 * panels that have the "RuntimeOptions" module. Any other id hides both type options and changes
 * nothing else.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.ServiceLocation;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.TriggeredActions
{
    internal class ShowSecondaryType : TriggeredActionBase
    {
        private readonly Device _device;

        public ShowSecondaryType(Device device)
        {
            _device = device;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                return EnumerableExtensions.Yield("RuntimeOptions");
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString panelTypeOption = StructureHelper.GetPanelTypeOption(model);
            UserSelectionConfiguratorOptionalString controlDeviceTypeOption = StructureHelper.GetControlDeviceTypeOption(model);
            UserSelectionConfiguratorOptionalString panelMlfbOption = StructureHelper.GetPanelMlfbOption(model);
            UserSelectionConfiguratorOptionalString cpuMlfbOption = StructureHelper.GetCpuMlfbOption(model);
            // Visibility of both type options is assigned on every run, so one of them, or neither
            // for an unknown id, ends up visible.
            controlDeviceTypeOption.Visible = _device.DeviceTypeId == "RuntimeOptionsCPU";
            panelTypeOption.Visible = _device.DeviceTypeId == "RuntimeOptions";
            if (_device.DeviceTypeId == "RuntimeOptions")
            {
                RuntimeOptionPanelType(cpuMlfbOption, panelTypeOption);
            }
            if (_device.DeviceTypeId == "RuntimeOptionsCPU")
            {
                RuntimeOptionCpuType(panelMlfbOption, controlDeviceTypeOption);
            }
        }

        protected override bool IsPrefered(string id)
        {
            return false;
        }

        private void RuntimeOptionCpuType(UserSelectionConfiguratorOptionalString panelMlfbOption, UserSelectionConfiguratorOptionalString controlDeviceTypeOption)
        {
            // Cleared before hiding, so no leftover panel article value remains while a CPU type
            // is chosen.
            panelMlfbOption.ClearValue();
            panelMlfbOption.Visible = false;
            List<string> runtimes = ServiceLocator.Current.GetInstance<IGroupService>().GetGroupMembers("RuntimeOptions").ToList();
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
            // Every device type of each article counts here, not only the first as in
            // ShowArticlesOfSelectedType. DistinctBy keeps the first entry per product type, so
            // types X, Y, X from two articles give X, Y.
            IEnumerable<string> cpuTypes = runtimes
                .SelectMany(cpu => productService.GetDeviceTypesForArticle(cpu))
                .DistinctBy(x => x.ProductType)
                .Select(deviceType => deviceType.ProductType);
            SetAvailableValuesAndTrySelectValue(controlDeviceTypeOption, cpuTypes);
        }

        private void RuntimeOptionPanelType(UserSelectionConfiguratorOptionalString cpuMlfbOption, UserSelectionConfiguratorOptionalString panelTypeOption)
        {
            cpuMlfbOption.Visible = false;
            cpuMlfbOption.ClearValue();
            List<string> panels = ServiceLocator.Current.GetInstance<IGroupService>().GetGroupMembers("Panel").ToList();
            // Same module filter as ShowArticlesOfSelectedType uses, so the offered panel types
            // correspond to panels that the later article filter can find.
            List<string> runtimePanels = panels
                .Where(panel => ServiceLocator.Current.GetInstance<IProductApplicationService>().GetModules(panel, false).Contains("RuntimeOptions")).ToList();
            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
            IEnumerable<string> cpuTypes = runtimePanels
                .SelectMany(panel => productService.GetDeviceTypesForArticle(panel))
                .DistinctBy(x => x.ProductType)
                .Select(panelDeviceType => panelDeviceType.ProductType);
            // The resulting product types become the choices of the panel type option.
            SetAvailableValuesAndTrySelectValue(panelTypeOption, cpuTypes);
        }
    }
}
