/*
 * A triggered action fired by the "RuntimeOptions" trigger that prepares the main page. It hides
 * the panel type, control device type, panel article and CPU article options. Then, when it was
 * constructed with a device article number, it writes that number into the panel article option.
 * Hiding happens first, so a preset panel value stays hidden until another action makes the option
 * visible.
 */
using System.Collections.Generic;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core.TriggeredActions
{
    internal class PopulateRootModel : TriggeredActionBase
    {
        /// <summary>
        /// May be null. A null value skips direct device configuration and leaves the panel article
        /// option's value untouched.
        /// </summary>
        private readonly string _currentDeviceMlfb;

        public PopulateRootModel(string currentDeviceMlfb)
        {
            _currentDeviceMlfb = currentDeviceMlfb;
        }

        public override IEnumerable<string> Triggers
        {
            get { return EnumerableExtensions.Yield("RuntimeOptions"); }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString panelMlfb = StructureHelper.GetPanelMlfbOption(model);
            SetVisibility(panelMlfb, model);
            if (_currentDeviceMlfb != null)
            {
                StartDirectDeviceConfiguration(panelMlfb);
            }
        }

        /// <summary>
        /// Only the four options become hidden; their values are not cleared here.
        /// </summary>
        private void SetVisibility(UserSelectionConfiguratorOptionalString panelMlfb, IGraph model)
        {
            UserSelectionConfiguratorOptionalString panelTypeOption = StructureHelper.GetPanelTypeOption(model);
            UserSelectionConfiguratorOptionalString controlDeviceTypeOption = StructureHelper.GetControlDeviceTypeOption(model);
            UserSelectionConfiguratorOptionalString cpuOption = StructureHelper.GetCpuMlfbOption(model);
            panelTypeOption.Visible = false;
            controlDeviceTypeOption.Visible = false;
            panelMlfb.Visible = false;
            cpuOption.Visible = false;
        }

        private void StartDirectDeviceConfiguration(UserSelectionConfiguratorOptionalString panelMlfb)
        {
            panelMlfb.Value = _currentDeviceMlfb;
        }

        /// <summary>
        /// Reports no id as preferred.
        /// </summary>
        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}
