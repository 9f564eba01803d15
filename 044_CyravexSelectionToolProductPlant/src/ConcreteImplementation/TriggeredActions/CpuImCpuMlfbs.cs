/*
 * Rebuilds the CPU order number list whenever a control, communication, reserve, failsafe, module
 * or signal count choice changes. If no control device type is chosen, Execute empties the option
 * and removes its DeviceType property. Otherwise it takes the CPU article group of the chosen
 * device type, keeps the CPUs that fit the failsafe choice, then keeps those whose address space
 * covers the central module rows, and stores the device type on the option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Fills the CPU order number option from the CPU article group of the selected control device,
    /// narrowed by the failsafe choice and by the address space the central modules need.
    /// </summary>
    internal class CpuImCpuMlfbs : TriggeredAction
    {
        public CpuImCpuMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        /// <summary>
        /// Any change to an option with one of these names reruns Execute.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Control";
                yield return "Communication";
                yield return "Reserve";
                yield return "Failsafe";
                yield return "Modules";
                yield return "UnitModules";
                yield return "SignalCount";
                yield return "ModuleMlfb";
            }
        }

        private void ClearAvailableValues(UserSelectionConfiguratorOptionalString mlfbOption)
        {
            SetAvailableValuesAndSelectValue(mlfbOption, ConstantLists.Empty);
            // DeviceType names the device type the list was built for, so an emptied list must not
            // keep it.
            mlfbOption.Properties.TryRemove("DeviceType");
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalString mlfbOption = StructureHelper.GetCpuMlfbOption(model);
            if (!StructureHelper.HasControlDeviceType(model))
            {
                ClearAvailableValues(mlfbOption);
                return;
            }

            string selectedDeviceType = StructureHelper.GetSelectedControlDeviceType(model);
            IEnumerable<string> failsafeFiltered = MlfbHelper.FilterByFailsafe(ServiceWrapper, GetCpuMlfbs(selectedDeviceType), StructureHelper.IsFailsafeSelected(model));
            var moduleRows = ModuleRowDataHelper.GetCentralModuleRowData(ServiceWrapper, model);
            // Only the central module rows count toward the required address space, and it is
            // computed for the selected device type.
            var requiredAddressSpace = ModuleRowDataHelper.GetAddressSpace(ServiceWrapper, moduleRows, selectedDeviceType);
            SetAvailableValuesAndSelectValue(mlfbOption, MlfbHelper.FilterByAddressSpace(ServiceWrapper, failsafeFiltered, selectedDeviceType, requiredAddressSpace));
            // Set after the values, so the property always matches the list just offered.
            mlfbOption.Properties["DeviceType"] = selectedDeviceType;
        }

        /// <summary>
        /// The software controller has no CPU of its own (CpuImSoftwareControllerMlfbs offers it), so
        /// it gives an empty list.
        /// </summary>
        private IEnumerable<string> GetCpuMlfbs(string deviceType)
        {
            // For the software controller nothing enters the filters, yet Execute still sets
            // DeviceType on the option.
            if (deviceType == "S7_1500_Software_Controller")
            {
                return Enumerable.Empty<string>();
            }

            // ToList fetches the members once, so the filters that follow do not query the service
            // again.
            return ServiceWrapper.GetArticleGroupMembers(deviceType, ArticleProperties.Values.ArticleGroup.CPU).ToList();
        }
    }
}
